/*
 * Maps one acquaintance row to a typed entity whose properties read and write slots of the
 * inherited _values array by Fld index, with setters going through SetVal. ACQUAINTANCE_Ref wraps
 * the 64-bit ISN_ACQUAINTANCE key, and the entity exposes that key as Ref. It points to its owning
 * document through DOC_Ref and OwnerRef, and to a department through ADRESAT_Ref when DUE_ADRESAT
 * is present. The insert and update time and user fields have getters only.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность ACQUAINTANCE
    /// </summary>
    [Serializable]
    public class ACQUAINTANCE_Ref : EntityLongRef<ACQUAINTANCE_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_ACQUAINTANCE"></param>
        public ACQUAINTANCE_Ref(Int64 ISN_ACQUAINTANCE)
            : base(ISN_ACQUAINTANCE)
        {
        }
        /// <summary>
        /// UID
        /// </summary>
        public Int64 ISN_ACQUAINTANCE { get { return Value; } }
    }
    /// <summary>
    /// Данные о видах адресатов документа
    /// </summary>
    [Serializable]
    public class ACQUAINTANCE_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность ACQUAINTANCE
        /// </summary>
        public override EntityBaseRef Ref => new ACQUAINTANCE_Ref(ISN_ACQUAINTANCE);
        /// <summary>
        /// Ссылка на сущность DOC
        /// </summary>
        public DOC_RC_Ref DOC_Ref => new DOC_RC_Ref(ISN_DOC);
        /// <summary>
        /// Ссылка на сущность DEPARTMENT
        /// </summary>
        public DEPARTMENT_Ref ADRESAT_Ref => DUE_ADRESAT == null ? null : new DEPARTMENT_Ref(DUE_ADRESAT);
        /// <summary>
        /// The owner is the document whose key is ISN_DOC, so each row belongs to one document, and
        /// the reference is built afresh on every read.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => DOC_Ref;

        /// <summary>
        /// Each member is the index of its value in _values. Numbering starts at 2, so ISN_DOC is
        /// 3, NOTE is 7 and UPD_WHO is 12; inserting or reordering members shifts every later
        /// index.
        /// </summary>
        private enum Fld
        {
            ISN_ACQUAINTANCE = 2,
            ISN_DOC,
            KIND_DOC,
            DUE_ADRESAT,
            SEND_DATE,
            NOTE,
            ORDERNUM,
            INS_DATE,
            UPD_DATE,
            INS_WHO,
            UPD_WHO,
        }

        #region Properties

        /// <summary>
        /// The getter unboxes to the non-nullable Int64, so the slot must hold a boxed long; a null
        /// slot throws on read.
        /// </summary>
        public Int64 ISN_ACQUAINTANCE { get { return (Int64)_values[(int)Fld.ISN_ACQUAINTANCE]; } set { SetVal((int)Fld.ISN_ACQUAINTANCE, value); } }
        public Int64 ISN_DOC { get { return (Int64)_values[(int)Fld.ISN_DOC]; } set { SetVal((int)Fld.ISN_DOC, value); } }
        public KIND_DOC KIND_DOC { get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; } set { SetVal((int)Fld.KIND_DOC, value); } }
        public String DUE_ADRESAT { get { return (String)_values[(int)Fld.DUE_ADRESAT]; } set { SetVal((int)Fld.DUE_ADRESAT, value); } }
        public DateTime? SEND_DATE { get { return (DateTime?)_values[(int)Fld.SEND_DATE]; } set { SetVal((int)Fld.SEND_DATE, value); } }
        public String NOTE { get { return (String)_values[(int)Fld.NOTE]; } set { SetVal((int)Fld.NOTE, value); } }
        public Int32? ORDERNUM { get { return (Int32?)_values[(int)Fld.ORDERNUM]; } set { SetVal((int)Fld.ORDERNUM, value); } }
        /// <summary>
        /// These four properties have no setter, so users of this class can read them but not
        /// assign them.
        /// </summary>
        public DateTime? INS_DATE { get { return (DateTime?)_values[(int)Fld.INS_DATE]; } }
        public DateTime? UPD_DATE { get { return (DateTime?)_values[(int)Fld.UPD_DATE]; } }
        public Int64? INS_WHO { get { return (Int64?)_values[(int)Fld.INS_WHO]; } }
        public Int64? UPD_WHO { get { return (Int64?)_values[(int)Fld.UPD_WHO]; } }

        /// <summary>
        /// Ссылка на сущность DOC
        /// </summary>
        public DOC_RC_Ref DOC_REF => new DOC_RC_Ref(ISN_DOC);
        /// <summary>
        /// Ссылка на сущность DEPARTMENT
        /// </summary>
        public DEPARTMENT_Ref ADRESAT_REF => new DEPARTMENT_Ref(DUE_ADRESAT);
        #endregion
    }
}
