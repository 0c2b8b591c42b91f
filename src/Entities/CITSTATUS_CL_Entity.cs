/*
 * Defines a citizen status node in a classifier tree keyed by a DUE string, with a code and
 * read-only audit fields. Ref wraps the node's DUE, and ParentRef wraps its PARENT_DUE.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CITSTATUS_CL_Ref : EntityDueRef<CITSTATUS_CL_Entity>
    {
        public CITSTATUS_CL_Ref(string DUE) : base(DUE)
        {
        }

        public string DUE => base.Value;
    }

    [Serializable]
    public class CITSTATUS_CL_Entity : ClassifTree
    {
        public override EntityBaseRef Ref => new CITSTATUS_CL_Ref(DUE);
        /// <summary>
        /// A null PARENT_DUE gives a null parent reference, so a node without a parent DUE has no
        /// parent.
        /// </summary>
        public override EntityBaseRef ParentRef => PARENT_DUE == null ? null : new CITSTATUS_CL_Ref(PARENT_DUE);
        public override EntityBaseRef OwnerRef => null;

        public string CODE { get => (string)_values[(int)Fld.CODE]; set => SetVal((int)Fld.CODE, value); }
        public DateTime? INS_DATE => (DateTime?)_values[(int)Fld.INS_DATE];
        public DateTime? UPD_DATE => (DateTime?)_values[(int)Fld.UPD_DATE];
        public long? INS_WHO => (long?)_values[(int)Fld.INS_WHO];
        public long? UPD_WHO => (long?)_values[(int)Fld.UPD_WHO];

        /// <summary>
        /// Indexes start at 13, so the slots below belong to members not addressed here; DUE and
        /// PARENT_DUE are not declared in this class and come from the base.
        /// </summary>
        private enum Fld
        {
            CODE = 13,
            INS_DATE = 14,
            UPD_DATE = 15,
            INS_WHO = 16,
            UPD_WHO = 17,
        }
    }
}
