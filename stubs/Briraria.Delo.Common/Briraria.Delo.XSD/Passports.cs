// Replacement for the framework library Briraria.Delo.XSD (not served by any registry): the
// passport of an export, as classes that System.Xml.Serialization writes to and reads from XML.
// A passport (ExportInfo, ReportInfo, DocumentInfo) holds a header with the list of resources
// (UID 0 is the passport file itself, the others are file contents and signatures written beside
// it), the documents and the tasks (resolutions) of the export.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Briraria.Delo.XSD
{
    /// <summary>The parts every passport has.</summary>
    public abstract class PassportInfo
    {
        public Header Header { get; set; } = new Header();

        public DocumentList DocumentList { get; set; } = new DocumentList();

        public TaskList TaskList { get; set; } = new TaskList();
    }

    /// <summary>Passport of an export of documents, tasks and projects.</summary>
    [XmlRoot("ExportInfo")]
    public class ExportInfo : PassportInfo
    {
    }

    /// <summary>Passport of a report.</summary>
    [XmlRoot("ReportInfo")]
    public class ReportInfo : PassportInfo
    {
    }

    /// <summary>Passport of one document.</summary>
    [XmlRoot("DocumentInfo")]
    public class DocumentInfo : PassportInfo
    {
    }

    public class Header
    {
        [XmlAttribute]
        public int ResourceID { get; set; }

        [XmlAttribute]
        public DateTime Time { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        public Sender Sender { get; set; }

        public ResourceList ResourceList { get; set; } = new ResourceList();
    }

    /// <summary>Who made the passport: the system and its owner.</summary>
    public class Sender
    {
        public EDMS EDMS { get; set; }

        public Contact Contact { get; set; }
    }

    /// <summary>The document-management system that made the passport.</summary>
    public class EDMS
    {
        [XmlAttribute]
        public string UID { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }

    public class ResourceList
    {
        [XmlElement("Resource")]
        public List<ResourceInfo> Resource { get; set; } = new List<ResourceInfo>();
    }

    /// <summary>A file of the export folder, by its number in the passport.</summary>
    public class ResourceInfo
    {
        [XmlAttribute]
        public int UID { get; set; }

        [XmlAttribute]
        public string UniqueName { get; set; }
    }

    public class DocumentList
    {
        [XmlElement("Document")]
        public List<Document> Document { get; set; } = new List<Document>();
    }

    public class TaskList
    {
        [XmlElement("Task")]
        public List<Task> Task { get; set; } = new List<Task>();
    }

    /// <summary>An object of the exporting system: its global (UID) and local (LID) identifiers.</summary>
    public abstract class DeloEntity
    {
        [XmlAttribute]
        public string UID { get; set; }

        [XmlAttribute]
        public string LID { get; set; }
    }
}
