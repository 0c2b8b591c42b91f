// Replacement for the framework library Briraria.Delo.Abstractions (not served by any
// registry): the records of the external (extended) audit protocol. A record names the object
// (kind and ISN), its parent, the operation and descriptions; a writer (IExtProt) keeps them.
using System;
using System.Collections.Generic;

namespace Briraria.Delo.Abstractions.ExtProt
{
    /// <summary>Operations of the audit protocol; the numbers are those of the older protocol
    /// (1 login, 3 view, 4 update, 5 create, 6 delete, 7 print, 8 search, 9 execute).</summary>
    public enum ExtProtOperation
    {
        Login = 1,
        View = 3,
        Update = 4,
        Create = 5,
        Delete = 6,
        Print = 7,
        Search = 8,
        Execute = 9,
        /// <summary>Access to an object was granted (e.g. through a link from another card).</summary>
        GrantAccess = 10,
    }

    /// <summary>One record of the audit protocol.</summary>
    public class ExtProtInfo
    {
        public int kind;
        public long? isn;
        public int? parentKind;
        public long? parentIsn;
        /// <summary>Description of the object.</summary>
        public string objDesc;
        /// <summary>Description of the parent object.</summary>
        public string parentObjDesc;
        /// <summary>Description of the operation.</summary>
        public string operDesc;
        /// <summary>Comment of the record (an error text for a failed operation).</summary>
        public string comment;

        public ExtProtOperation Oper { get; set; }

        public ExtProtInfo()
        {
        }

        public ExtProtInfo(int kind, long? isn, int? parentKind, long? parentIsn, string comment = null)
        {
            this.kind = kind;
            this.isn = isn;
            this.parentKind = parentKind;
            this.parentIsn = parentIsn;
            this.comment = comment;
        }

        public override string ToString() => $"{Oper} {kind}:{isn} ({parentKind}:{parentIsn}) {objDesc}";
    }

    /// <summary>The audit protocol a request writes to (RequestContextBase.ExtProt); null when the
    /// application server keeps none.</summary>
    public interface IExtProt
    {
        /// <summary>Writes one record: a success, or a failure with its error text.</summary>
        void Write(ExtProtInfo info, bool success, string comment);
    }
}
