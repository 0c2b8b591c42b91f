// Replacement for the framework library Briraria.Delo.XSD (not served by any registry): a task
// (resolution) of a passport with its executors and control.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Briraria.Delo.XSD
{
    /// <summary>A task; Parent names its document and its parent task in the passport.</summary>
    public class Task : DeloEntity
    {
        [XmlAttribute]
        public string TaskID { get; set; }

        [XmlAttribute]
        public bool IsProject { get; set; }

        [XmlAttribute]
        public bool Privacy { get; set; }

        public Parent Parent { get; set; }

        public TaskType? Type { get; set; }

        public string Number { get; set; }

        public ResolutionAuthor Author { get; set; }

        public string Text { get; set; }

        public string Note { get; set; }

        public Category Category { get; set; }

        [XmlElement("File")]
        public List<DeloFile> File { get; set; } = new List<DeloFile>();

        [XmlElement("Executor")]
        public List<Executor> Executor { get; set; } = new List<Executor>();

        public Control Control { get; set; }
    }

    /// <summary>Kind of a task (KIND_RESOLUTION).</summary>
    public enum TaskType
    {
        Resolution = 1,
        Item = 2,
    }

    public class Parent
    {
        [XmlAttribute]
        public string DocumentID { get; set; }

        [XmlAttribute]
        public string TaskID { get; set; }
    }

    public class ResolutionAuthor
    {
        public Contact Contact { get; set; }

        public DateTime? SignDate { get; set; }
    }

    /// <summary>An executor of a task with the report and its files.</summary>
    public class Executor : DeloEntity
    {
        [XmlAttribute]
        public bool Responsible { get; set; }

        public Contact Contact { get; set; }

        public ExecutionStatus Status { get; set; }

        public string Text { get; set; }

        public DateTime? Date { get; set; }

        [XmlElement("File")]
        public List<DeloFile> File { get; set; } = new List<DeloFile>();
    }

    /// <summary>Status of a report (STATUS_REPLY_CL).</summary>
    public class ExecutionStatus : DeloEntity
    {
        [XmlAttribute]
        public string Text { get; set; }
    }

    /// <summary>Category of a task (RESOLUTION_CATEGORY_CL).</summary>
    public class Category : DeloEntity
    {
        [XmlAttribute]
        public string Text { get; set; }
    }

    /// <summary>Control of a task.</summary>
    public class Control
    {
        public Contact Contact { get; set; }

        public DateTime? Deadline { get; set; }

        public ControlState? State { get; set; }

        public string Summary { get; set; }

        public DateTime? FactDate { get; set; }

        public string Resume { get; set; }
    }
}
