// Replacement for the framework library Briraria.Delo.XSD (not served by any registry): contacts
// of a passport (organization, department, official person) and private persons.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Briraria.Delo.XSD
{
    public class Contact
    {
        public Organization Organization { get; set; }

        public Department Department { get; set; }

        public OfficialPerson OfficialPerson { get; set; }

        [XmlElement("Address")]
        public List<Address> Address { get; set; } = new List<Address>();

        [XmlElement("Econtact")]
        public List<Econtact> Econtact { get; set; } = new List<Econtact>();
    }

    public class Organization : DeloEntity
    {
        [XmlAttribute]
        public string ShortName { get; set; }

        [XmlAttribute]
        public string FullName { get; set; }

        [XmlAttribute]
        public string INN { get; set; }

        [XmlAttribute]
        public string OKPO { get; set; }
    }

    public class Department : DeloEntity
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Index { get; set; }
    }

    public class OfficialPerson : DeloEntity
    {
        [XmlAttribute]
        public string FIO { get; set; }

        [XmlAttribute]
        public string Post { get; set; }

        [XmlAttribute]
        public string Index { get; set; }
    }

    /// <summary>An electronic address; Type "e" is e-mail.</summary>
    public class Econtact
    {
        [XmlAttribute]
        public string Type { get; set; }

        [XmlText]
        public string Address { get; set; }
    }

    public class Address
    {
        [XmlAttribute]
        public string ZipCode { get; set; }

        public Region Region { get; set; }

        public string Settlement { get; set; }

        public string Text { get; set; }
    }

    public class Region : DeloEntity
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    public class PrivatePerson : DeloEntity
    {
        [XmlAttribute]
        public string FIO { get; set; }

        public Sex? Sex { get; set; }

        [XmlAttribute]
        public string INN { get; set; }

        [XmlAttribute]
        public string SNILS { get; set; }

        public Passport Passport { get; set; }

        [XmlElement("Address")]
        public List<Address> Address { get; set; } = new List<Address>();

        [XmlElement("Econtact")]
        public List<Econtact> Econtact { get; set; } = new List<Econtact>();
    }

    public enum Sex
    {
        Male,
        Female,
    }

    /// <summary>Identity document of a private person.</summary>
    public class Passport
    {
        [XmlAttribute]
        public string Series { get; set; }

        [XmlAttribute]
        public string Number { get; set; }

        [XmlAttribute]
        public string GivenBy { get; set; }
    }
}
