// Replacement for the framework library Briraria.Delo.XSD (not served by any registry): a
// document of a passport (registration card or project) with its parts.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Briraria.Delo.XSD
{
    /// <summary>
    /// A document of the passport. DocumentID is the key other entries (links, tasks) use; a main
    /// document carries all its data, a linked one only its registration, authors and group.
    /// </summary>
    public class Document : DeloEntity
    {
        [XmlAttribute]
        public string DocumentID { get; set; }

        /// <summary>Global identifier of this version of a project.</summary>
        [XmlAttribute]
        public string VersionUID { get; set; }

        [XmlAttribute]
        public DocumentType Type { get; set; }

        [XmlAttribute]
        public bool MainDocument { get; set; }

        /// <summary>Stage of a project.</summary>
        public Status? Status { get; set; }

        /// <summary>Version of a project.</summary>
        public int? Version { get; set; }

        public RegistrationInfo RegistrationInfo { get; set; }

        [XmlElement("Author")]
        public List<DocumentAuthor> Author { get; set; } = new List<DocumentAuthor>();

        public Group Group { get; set; }

        public Access Access { get; set; }

        public string Consists { get; set; }

        public string Annotation { get; set; }

        public string Note { get; set; }

        public bool? Collective { get; set; }

        [XmlElement("Rubric")]
        public List<Rubric> Rubric { get; set; } = new List<Rubric>();

        [XmlElement("File")]
        public List<DeloFile> File { get; set; } = new List<DeloFile>();

        [XmlElement("Visa")]
        public List<Visa> Visa { get; set; } = new List<Visa>();

        [XmlElement("Approval")]
        public List<Approval> Approval { get; set; } = new List<Approval>();

        [XmlElement("Addressee")]
        public List<Addressee> Addressee { get; set; } = new List<Addressee>();

        [XmlElement("Writer")]
        public List<Writer> Writer { get; set; } = new List<Writer>();

        [XmlElement("AdditionalField")]
        public List<AdditionalField> AdditionalField { get; set; } = new List<AdditionalField>();

        [XmlElement("Link")]
        public List<Link> Link { get; set; } = new List<Link>();

        public DocumentControl Control { get; set; }
    }

    public enum DocumentType
    {
        Incoming,
        Outgoing,
        Project,
    }

    /// <summary>Stage of a project (PRJ_STAGE 1..9).</summary>
    public enum Status
    {
        New = 1,
        Stage2 = 2,
        Stage3 = 3,
        Stage4 = 4,
        Stage5 = 5,
        Stage6 = 6,
        ToReg = 7,
        Registering = 8,
        Registered = 9,
    }

    public class RegistrationInfo
    {
        [XmlAttribute]
        public string Number { get; set; }

        [XmlAttribute]
        public DateTime Date { get; set; }
    }

    /// <summary>An author of a document: an organization or department contact, or a private person.</summary>
    public class DocumentAuthor
    {
        public Contact Contact { get; set; }

        public PrivatePerson PrivatePerson { get; set; }

        public RegistrationInfo RegistrationInfo { get; set; }
    }

    /// <summary>Document group (DOCGROUP_CL).</summary>
    public class Group : DeloEntity
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>Access level (SECURITY_CL).</summary>
    public class Access : DeloEntity
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>Rubric (RUBRIC_CL).</summary>
    public class Rubric : DeloEntity
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// An attached file. ResourceID is the resource its content was written to (0 while it is
    /// not written).
    /// </summary>
    public class DeloFile : DeloEntity
    {
        [XmlAttribute]
        public int ResourceID { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Extension { get; set; }

        /// <summary>Size in KB.</summary>
        public int? Size { get; set; }

        [XmlElement("EDS")]
        public List<EDS> EDS { get; set; } = new List<EDS>();
    }

    /// <summary>A signature of a file; ResourceID is the resource its body was written to.</summary>
    public class EDS
    {
        [XmlAttribute]
        public string LID { get; set; }

        [XmlAttribute]
        public int ResourceID { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>Kind of signature (SIGN_KIND_CL).</summary>
        public EDSKind? KindID { get; set; }

        public string Certificate { get; set; }

        public string Type { get; set; }
    }

    /// <summary>Kind of signature (ISN_SIGN_KIND).</summary>
    public enum EDSKind
    {
        None = 0,
        Executor = 1,
        Visa = 2,
        Sign = 3,
    }

    public class Visa
    {
        public Contact Contact { get; set; }

        public DateTime? SignDate { get; set; }

        public string VisaInfo { get; set; }
    }

    /// <summary>A visa or signature of a project, with the files of the approver.</summary>
    public class Approval : DeloEntity
    {
        [XmlAttribute]
        public ApprovalKind Kind { get; set; }

        public Contact Contact { get; set; }

        /// <summary>Who sent the project to this approver.</summary>
        public Contact ParentContact { get; set; }

        public DateTime? SignDate { get; set; }

        public string MainInfo { get; set; }

        public string AddInfo { get; set; }

        [XmlElement("File")]
        public List<DeloFile> File { get; set; } = new List<DeloFile>();
    }

    /// <summary>Kind of an approval (PRJ_VISA_SIGN.KIND).</summary>
    public enum ApprovalKind
    {
        Sign = 1,
        Visa = 2,
    }

    public class Addressee
    {
        public Contact Contact { get; set; }

        public PrivatePerson PrivatePerson { get; set; }
    }

    /// <summary>An executor (writer) of an outgoing document or project.</summary>
    public class Writer
    {
        public Contact Contact { get; set; }

        public string AddInfo { get; set; }
    }

    /// <summary>A value of an additional attribute of the document group.</summary>
    public class AdditionalField
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public AdditionalFieldType Type { get; set; }

        public object Value { get; set; }
    }

    public enum AdditionalFieldType
    {
        Text,
        Date,
        Decimal,
        Flag,
    }

    /// <summary>A link to another document; DocumentID names the linked entry of the passport.</summary>
    public class Link
    {
        [XmlAttribute]
        public string LID { get; set; }

        [XmlAttribute]
        public string DocumentID { get; set; }

        public string Description { get; set; }

        public string URLString { get; set; }

        public LinkType LinkType { get; set; }
    }

    /// <summary>Kind of link (LINK_CL).</summary>
    public class LinkType : DeloEntity
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>Control of a project.</summary>
    public class DocumentControl
    {
        [XmlAttribute]
        public ControlState State { get; set; }

        public DateTime? Deadline { get; set; }
    }

    /// <summary>Control state (CONTROL_STATE): off control, on control, taken off control.</summary>
    public enum ControlState
    {
        NotControlled = 0,
        Controlled = 1,
        Removed = 2,
    }
}
