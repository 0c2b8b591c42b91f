using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Typed key for a journal entry; ISN_JOURNAL is the wrapped long.
    /// </summary>
    [Serializable]
    public class JOURNAL_Ref : EntityLongRef<JOURNAL_Entity>
    {
        public JOURNAL_Ref(long ISN_JOURNAL) : base(ISN_JOURNAL)
        {
        }

        public long ISN_JOURNAL => this.Value;
    }

    /// <summary>
    /// Dispatch journal entry for a document, with copy, register and volume details.
    /// </summary>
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

        /// <summary>
        /// Unlike FORWARD_Entity, ISN_DOC is non-nullable, so this always returns a reference, even
        /// when the id is 0.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get
            {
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

        /// <summary>
        /// Owner is the document, so a journal entry is always placed under one.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get
            {
                return (EntityBaseRef)this.DOC_Ref;
            }
        }

        public long ISN_JOURNAL
        {
            get => (long)this._values[2];
            set => this.SetVal(2, value);
        }

        public long ISN_DOC
        {
            get => (long)this._values[3];
            set => this.SetVal(3, value);
        }

        public KIND_DOC KIND_DOC
        {
            get => (KIND_DOC)this._values[4];
            set => this.SetVal(4, value);
        }

        public int REC_TYPE
        {
            get => (int)this._values[5];
            set => this.SetVal(5, value);
        }

        public string DUE_CORRESP
        {
            get => (string)this._values[6];
            set => this.SetVal(6, value);
        }

        public long? ISN_CABINET
        {
            get => (long?)this._values[7];
            set => this.SetVal(7, value);
        }

        public string DUE_ADRESAT
        {
            get => (string)this._values[8];
            set => this.SetVal(8, value);
        }

        public int? ORIGINAL_NUM
        {
            get => (int?)this._values[9];
            set => this.SetVal(9, value);
        }

        public string COPY_NAME
        {
            get => (string)this._values[10];
            set => this.SetVal(10, value);
        }

        public int OWNER_FLAG
        {
            get => (int)this._values[11];
            set => this.SetVal(11, value);
        }

        public DateTime? SEND_DATE
        {
            get => (DateTime?)this._values[12];
            set => this.SetVal(12, value);
        }

        public DateTime? REESTR_DATE
        {
            get => (DateTime?)this._values[13];
            set => this.SetVal(13, value);
        }

        public DateTime? EXPORT_DATE
        {
            get => (DateTime?)this._values[14];
            set => this.SetVal(14, value);
        }

        public int REESTR_NUM
        {
            get => (int)this._values[15];
            set => this.SetVal(15, value);
        }

        public long ISN_NOMENC
        {
            get => (long)this._values[16];
            set => this.SetVal(16, value);
        }

        public string NOTES
        {
            get => (string)this._values[17];
            set => this.SetVal(17, value);
        }

        public int ORIG_FLAG
        {
            get => (int)this._values[18];
            set => this.SetVal(18, value);
        }

        public int? VOL_NUM
        {
            get => (int?)this._values[19];
            set => this.SetVal(19, value);
        }

        public int? VOL_STR
        {
            get => (int?)this._values[20];
            set => this.SetVal(20, value);
        }

        public int? STR_DOC
        {
            get => (int?)this._values[21];
            set => this.SetVal(21, value);
        }

        /// <summary>
        /// INS_DATE, UPD_DATE, INS_WHO and UPD_WHO are read-only here; their values come only from
        /// what is loaded into slots 22 to 25.
        /// </summary>
        public DateTime? INS_DATE => (DateTime?)this._values[22];

        public DateTime? UPD_DATE => (DateTime?)this._values[23];

        public long? INS_WHO => (long?)this._values[24];

        public long? UPD_WHO => (long?)this._values[25];

        /// <summary>
        /// ISN_NOMENC is a plain long, so 0 stands for "no nomenclature item" and gives no
        /// reference.
        /// </summary>
        public NOMENKL_CL_Ref NOMENC_Ref
        {
            get
            {
                if (this.ISN_NOMENC != 0L)
                {
                    return new NOMENKL_CL_Ref(this.ISN_NOMENC);
                }
                return null;
            }
        }

        /// <summary>
        /// Slot order runs 2 to 25 with no gaps; keep the property indexes identical.
        /// </summary>
        private enum Fld
        {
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
