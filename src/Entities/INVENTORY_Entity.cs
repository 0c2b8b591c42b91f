/*
 * Defines a long-keyed reference type for inventory records, and the entity that exposes an
 * inventory record's fields as typed properties over the base value array. Properties are read by
 * unboxing the slot named in Fld and written through SetVal. The entity reports no owner, and only
 * DUE is turned into a reference; ISN_DOC_RC stays a plain number.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class INVENTORY_Ref : EntityLongRef<INVENTORY_Entity>
    {
        public INVENTORY_Ref(long ISN_INVENTORY) : base(ISN_INVENTORY)
        {
        }

        public long ISN_INVENTORY => this.Value;
    }

    [Serializable]
    public class INVENTORY_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new INVENTORY_Ref(this.ISN_INVENTORY);
            }
        }

        public DEPARTMENT_Ref DUE_Ref
        {
            get
            {
                // A null DUE means no department; any non-null string, empty included, produces a
                // reference.
                if (this.DUE != null)
                {
                    return new DEPARTMENT_Ref(this.DUE);
                }
                return null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                // Always null, so no owner is reported for inventory records whatever their fields
                // hold.
                return null;
            }
        }

        public long ISN_INVENTORY
        {
            get => (long)this._values[(int)Fld.ISN_INVENTORY];
            set => this.SetVal((int)Fld.ISN_INVENTORY, value);
        }

        public string DUE
        {
            get => (string)this._values[(int)Fld.DUE];
            set => this.SetVal((int)Fld.DUE, value);
        }

        public long ISN_DOC_RC
        {
            get => (long)this._values[(int)Fld.ISN_DOC_RC];
            set => this.SetVal((int)Fld.ISN_DOC_RC, value);
        }

        public KIND_DOC KIND_DOC
        {
            get => (KIND_DOC)this._values[(int)Fld.KIND_DOC];
            set => this.SetVal((int)Fld.KIND_DOC, value);
        }

        public string NOTE
        {
            get => (string)this._values[(int)Fld.NOTE];
            set => this.SetVal((int)Fld.NOTE, value);
        }

        public bool DATA_SENT
        {
            // Non-nullable bool cast: a null slot throws here, while DATE_DATA_SENT below reads
            // back as null.
            get => (bool)this._values[(int)Fld.DATA_SENT];
            set => this.SetVal((int)Fld.DATA_SENT, value);
        }

        public DateTime? DATE_DATA_SENT
        {
            get => (DateTime?)this._values[(int)Fld.DATE_DATA_SENT];
            set => this.SetVal((int)Fld.DATE_DATA_SENT, value);
        }

        public string ID_INVENTORY_EXTERNAL
        {
            get => (string)this._values[(int)Fld.ID_INVENTORY_EXTERNAL];
            set => this.SetVal((int)Fld.ID_INVENTORY_EXTERNAL, value);
        }

        private enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 9 without gaps.
            /// </summary>
            ISN_INVENTORY = 2,
            DUE = 3,
            ISN_DOC_RC = 4,
            KIND_DOC = 5,
            NOTE = 6,
            DATA_SENT = 7,
            DATE_DATA_SENT = 8,
            ID_INVENTORY_EXTERNAL = 9,
        }
    }
}
