/*
 * Defines the journal record reference and entity, whose properties map to slots 2 through 25 of
 * the base value array via Fld; getters unbox and setters call SetVal. Reference properties
 * convert stored keys into typed refs, each with its own rule for absence. Nullable keys are
 * checked with HasValue, string keys with a null check, and ISN_NOMENC treats 0 as missing, while
 * ISN_DOC has no absence rule. OwnerRef delegates to DOC_Ref, so the owning document always comes
 * from ISN_DOC. The four audit fields at the end have getters only.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class JOURNAL_Ref : EntityLongRef<JOURNAL_Entity>
    {
        public JOURNAL_Ref(long ISN_JOURNAL) : base(ISN_JOURNAL)
        {
        }

        public long ISN_JOURNAL => this.Value;
    }

    [Serializable]
    public class JOURNAL_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new JOURNAL_Ref(this.ISN_JOURNAL);
            }
        }

        public DOC_RC_Ref DOC_Ref
        {
            get
            {
                // ISN_DOC is non-nullable, so this always returns a reference and never null,
                // unlike FORWARD_Entity's DOC_Ref; a null slot makes the ISN_DOC getter throw
                // instead.
                return new DOC_RC_Ref(this.ISN_DOC);
            }
        }

        public DEPARTMENT_Ref CORRESP_Ref
        {
            get
            {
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
                // Never null as long as ISN_DOC can be read, since DOC_Ref always returns a new
                // reference.
                return this.DOC_Ref;
            }
        }

        public long ISN_JOURNAL
        {
            get => (long)this._values[(int)Fld.ISN_JOURNAL];
            set => this.SetVal((int)Fld.ISN_JOURNAL, value);
        }

        /// <summary>
        /// Unlike the forwarding record, the document key here is required: a null slot throws on
        /// the unboxing cast.
        /// </summary>
        public long ISN_DOC
        {
            get => (long)this._values[(int)Fld.ISN_DOC];
            set => this.SetVal((int)Fld.ISN_DOC, value);
        }

        public KIND_DOC KIND_DOC
        {
            get => (KIND_DOC)this._values[(int)Fld.KIND_DOC];
            set => this.SetVal((int)Fld.KIND_DOC, value);
        }

        public int REC_TYPE
        {
            get => (int)this._values[(int)Fld.REC_TYPE];
            set => this.SetVal((int)Fld.REC_TYPE, value);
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

        /// <summary>
        /// Nullable, unlike REESTR_NUM and the two flag fields, which read as plain ints and throw
        /// on a null slot.
        /// </summary>
        public int? ORIGINAL_NUM
        {
            get => (int?)this._values[(int)Fld.ORIGINAL_NUM];
            set => this.SetVal((int)Fld.ORIGINAL_NUM, value);
        }

        public string COPY_NAME
        {
            get => (string)this._values[(int)Fld.COPY_NAME];
            set => this.SetVal((int)Fld.COPY_NAME, value);
        }

        public int OWNER_FLAG
        {
            get => (int)this._values[(int)Fld.OWNER_FLAG];
            set => this.SetVal((int)Fld.OWNER_FLAG, value);
        }

        public DateTime? SEND_DATE
        {
            get => (DateTime?)this._values[(int)Fld.SEND_DATE];
            set => this.SetVal((int)Fld.SEND_DATE, value);
        }

        public DateTime? REESTR_DATE
        {
            get => (DateTime?)this._values[(int)Fld.REESTR_DATE];
            set => this.SetVal((int)Fld.REESTR_DATE, value);
        }

        public DateTime? EXPORT_DATE
        {
            get => (DateTime?)this._values[(int)Fld.EXPORT_DATE];
            set => this.SetVal((int)Fld.EXPORT_DATE, value);
        }

        public int REESTR_NUM
        {
            get => (int)this._values[(int)Fld.REESTR_NUM];
            set => this.SetVal((int)Fld.REESTR_NUM, value);
        }

        /// <summary>
        /// Non-nullable, so absence is encoded as 0 rather than null, which is the value NOMENC_Ref
        /// checks for.
        /// </summary>
        public long ISN_NOMENC
        {
            get => (long)this._values[(int)Fld.ISN_NOMENC];
            set => this.SetVal((int)Fld.ISN_NOMENC, value);
        }

        public string NOTES
        {
            get => (string)this._values[(int)Fld.NOTES];
            set => this.SetVal((int)Fld.NOTES, value);
        }

        public int ORIG_FLAG
        {
            get => (int)this._values[(int)Fld.ORIG_FLAG];
            set => this.SetVal((int)Fld.ORIG_FLAG, value);
        }

        public int? VOL_NUM
        {
            get => (int?)this._values[(int)Fld.VOL_NUM];
            set => this.SetVal((int)Fld.VOL_NUM, value);
        }

        public int? VOL_STR
        {
            get => (int?)this._values[(int)Fld.VOL_STR];
            set => this.SetVal((int)Fld.VOL_STR, value);
        }

        public int? STR_DOC
        {
            get => (int?)this._values[(int)Fld.STR_DOC];
            set => this.SetVal((int)Fld.STR_DOC, value);
        }

        /// <summary>
        /// The audit fields INS_DATE through UPD_WHO have no setters, so they cannot be changed
        /// through this class and only report what their slots already hold.
        /// </summary>
        public DateTime? INS_DATE => (DateTime?)this._values[(int)Fld.INS_DATE];

        public DateTime? UPD_DATE => (DateTime?)this._values[(int)Fld.UPD_DATE];

        public long? INS_WHO => (long?)this._values[(int)Fld.INS_WHO];

        public long? UPD_WHO => (long?)this._values[(int)Fld.UPD_WHO];

        public NOMENKL_CL_Ref NOMENC_Ref
        {
            get
            {
                // 0 means no nomenclature: ISN_NOMENC = 0 returns null, while ISN_NOMENC = 42
                // returns a NOMENKL_CL_Ref for key 42.
                if (this.ISN_NOMENC != 0L)
                {
                    return new NOMENKL_CL_Ref(this.ISN_NOMENC);
                }
                return null;
            }
        }

        private enum Fld
        {
            /// <summary>
            /// Fld covers slots 2 to 25 in one contiguous run; NOMENC_Ref is declared after the
            /// audit properties but reads slot 16 through ISN_NOMENC.
            /// </summary>
            ISN_JOURNAL = 2,
            ISN_DOC = 3,
            KIND_DOC = 4,
            REC_TYPE = 5,
            DUE_CORRESP = 6,
            ISN_CABINET = 7,
            DUE_ADRESAT = 8,
            ORIGINAL_NUM = 9,
            COPY_NAME = 10,
            OWNER_FLAG = 11,
            SEND_DATE = 12,
            REESTR_DATE = 13,
            EXPORT_DATE = 14,
            REESTR_NUM = 15,
            ISN_NOMENC = 16,
            NOTES = 17,
            ORIG_FLAG = 18,
            VOL_NUM = 19,
            VOL_STR = 20,
            STR_DOC = 21,
            INS_DATE = 22,
            UPD_DATE = 23,
            INS_WHO = 24,
            UPD_WHO = 25,
        }
    }
}
