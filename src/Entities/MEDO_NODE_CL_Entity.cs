/*
 * Defines the node classifier reference and entity on top of ClassifEntity, with its own fields
 * starting at slot 8. CLASSIF_NAME is mapped onto NAME, so the base class's generic name and this
 * class's NAME share slot 8. PASSWORD and the audit fields have getters only.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class MEDO_NODE_CL_Ref : EntityLongRef<MEDO_NODE_CL_Entity>
    {
        public MEDO_NODE_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF => this.Value;
    }

    [Serializable]
    public class MEDO_NODE_CL_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new MEDO_NODE_CL_Ref(this.ISN_LCLASSIF);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        public string NAME
        {
            get => (string)this._values[(int)Fld.NAME];
            set => this.SetVal((int)Fld.NAME, value);
        }

        public string DIRECTORY
        {
            get => (string)this._values[(int)Fld.DIRECTORY];
            set => this.SetVal((int)Fld.DIRECTORY, value);
        }

        /// <summary>
        /// No setter: the value can be read but not changed through this class, and the same holds
        /// for the nullable audit fields that follow.
        /// </summary>
        public string PASSWORD
        {
            get => (string)this._values[(int)Fld.PASSWORD];
        }

        public DateTime? INS_DATE
        {
            get => (DateTime?)this._values[(int)Fld.INS_DATE];
        }

        public DateTime? UPD_DATE
        {
            get => (DateTime?)this._values[(int)Fld.UPD_DATE];
        }

        public long? INS_WHO
        {
            get => (long?)this._values[(int)Fld.INS_WHO];
        }

        public long? UPD_WHO
        {
            get => (long?)this._values[(int)Fld.UPD_WHO];
        }

        public override string CLASSIF_NAME
        {
            get => this.NAME;
            // Writing CLASSIF_NAME goes through the NAME setter, so it lands in slot 8 via SetVal.
            set => this.NAME = value;
        }

        private enum Fld
        {
            /// <summary>
            /// This class addresses slots 8 to 14.
            /// </summary>
            NAME = 8,
            DIRECTORY = 9,
            PASSWORD = 10,
            INS_DATE = 11,
            UPD_DATE = 12,
            INS_WHO = 13,
            UPD_WHO = 14,
        }
    }
}
