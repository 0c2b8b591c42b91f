/*
 * Wraps one forwarding record as a typed view over the base class's value array. Each scalar
 * property reads its slot by unboxing _values at the index given by the private Fld enum, and
 * writes through SetVal. The *_Ref properties turn stored keys into reference objects and return
 * null when the key is absent. OwnerRef reuses DOC_Ref, so the owning document is whatever ISN_DOC
 * currently holds. Ref builds a FORWARD_Ref from ISN_FORWARD, using a reference type that is not
 * declared in this file.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class FORWARD_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                // Built fresh on every read from the current ISN_FORWARD, so changing that
                // property changes the reference returned afterwards.
                return new FORWARD_Ref(this.ISN_FORWARD);
            }
        }

        public DOC_RC_Ref DOC_Ref
        {
            get
            {
                // ISN_DOC is nullable, so an unset document gives a null reference rather than a
                // reference to key 0.
                if (this.ISN_DOC.HasValue)
                {
                    return new DOC_RC_Ref(this.ISN_DOC.Value);
                }
                return null;
            }
        }

        public USER_CL_Ref USER_Ref
        {
            get
            {
                if (this.ISN_USER.HasValue)
                {
                    return new USER_CL_Ref(this.ISN_USER.Value);
                }
                return null;
            }
        }

        public DEPARTMENT_Ref CORRESP_Ref
        {
            get
            {
                // Only null counts as absent here; any non-null string, empty included, still
                // produces a DEPARTMENT_Ref.
                if (this.DUE_CORRESP != null)
                {
                    return new DEPARTMENT_Ref(this.DUE_CORRESP);
                }
                return null;
            }
        }

        public CABINET_Ref CABINET_Ref
        {
            get
            {
                if (this.ISN_CABINET.HasValue)
                {
                    return new CABINET_Ref(this.ISN_CABINET.Value);
                }
                return null;
            }
        }

        public DEPARTMENT_Ref ADRESAT_Ref
        {
            get
            {
                if (this.DUE_ADRESAT != null)
                {
                    return new DEPARTMENT_Ref(this.DUE_ADRESAT);
                }
                return null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                // Null whenever ISN_DOC is unset, so code walking owners must handle a forwarding
                // record with no owner.
                return this.DOC_Ref;
            }
        }

        public long ISN_FORWARD
        {
            // The cast unboxes to long, so the slot must hold a boxed long; a null slot makes this
            // getter throw, unlike the nullable properties below.
            get => (long)this._values[(int)Fld.ISN_FORWARD];
            set => this.SetVal((int)Fld.ISN_FORWARD, value);
        }

        public long? ISN_DOC
        {
            get => (long?)this._values[(int)Fld.ISN_DOC];
            set => this.SetVal((int)Fld.ISN_DOC, value);
        }

        public KIND_DOC KIND_DOC
        {
            get => (KIND_DOC)this._values[(int)Fld.KIND_DOC];
            set => this.SetVal((int)Fld.KIND_DOC, value);
        }

        public long? ISN_USER
        {
            get => (long?)this._values[(int)Fld.ISN_USER];
            set => this.SetVal((int)Fld.ISN_USER, value);
        }

        public string DUE_CORRESP
        {
            get => (string)this._values[(int)Fld.DUE_CORRESP];
            set => this.SetVal((int)Fld.DUE_CORRESP, value);
        }

        public long? ISN_CABINET
        {
            get => (long?)this._values[(int)Fld.ISN_CABINET];
            set => this.SetVal((int)Fld.ISN_CABINET, value);
        }

        public string DUE_ADRESAT
        {
            get => (string)this._values[(int)Fld.DUE_ADRESAT];
            set => this.SetVal((int)Fld.DUE_ADRESAT, value);
        }

        public DateTime? SEND_DATE
        {
            get => (DateTime?)this._values[(int)Fld.SEND_DATE];
            set => this.SetVal((int)Fld.SEND_DATE, value);
        }

        public int SEND_CARD_ONLY
        {
            get => (int)this._values[(int)Fld.SEND_CARD_ONLY];
            set => this.SetVal((int)Fld.SEND_CARD_ONLY, value);
        }

        private enum Fld
        {
            /// <summary>
            /// Slot indices begin at 2; changing a number here moves the property to a different
            /// slot in _values for both its getter and its setter.
            /// </summary>
            ISN_FORWARD = 2,
            ISN_DOC = 3,
            KIND_DOC = 4,
            ISN_USER = 5,
            DUE_CORRESP = 6,
            ISN_CABINET = 7,
            DUE_ADRESAT = 8,
            SEND_DATE = 9,
            SEND_CARD_ONLY = 10,
        }
    }
}
