/*
 * Represent the link between an incoming document card and a citizen's letter, reading columns
 * from _values slots indexed by Fld and writing them through SetVal. The owner is the incoming
 * document, and the insert and update audit fields are read-only here.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Связь между карточкой входящего документа и письмом
    /// </summary>
    [Serializable]
    public class REF_LETTER_Ref : EntityLongRef<REF_LETTER_Entity>
    {
        public REF_LETTER_Ref(long ISN_REF_LETTER)
            : base(ISN_REF_LETTER)
        { }
        public long ISN_REF_LETTER { get { return Value; } }
    }

    /// <summary>
    /// Связь между карточкой входящего документа и письмом
    /// </summary>
    [Serializable]
    public class REF_LETTER_Entity : EntityBase
    {
        /// <summary>
        /// Slot numbers start at 2 in declaration order, so ISN_DOC_INP is 3 and ISN_CITIZEN is 4.
        /// </summary>
        enum Fld { ISN_REF_LETTER = 2, ISN_DOC_INP, ISN_CITIZEN, TEL_NUM, NEEDANSWER, ORDERNUM, INS_DATE, INS_WHO, UPD_DATE, UPD_WHO };
        public override EntityBaseRef Ref { get { return new REF_LETTER_Ref(ISN_REF_LETTER); } }

		/// <summary>
		/// Both ids are non-nullable, so these references are built whenever the ids are present; a
		/// null slot throws when the id is unboxed instead of yielding null.
		/// </summary>
		public CITIZEN_Ref CITIZEN_Ref { get { return new CITIZEN_Ref(ISN_CITIZEN); } }
        public DOC_RC_Ref DOC_Ref { get { return new DOC_RC_Ref(ISN_DOC_INP); } }
        /// <summary>
        /// The owner is the document card from ISN_DOC_INP, with no check of any document kind.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return DOC_Ref; } }
        public long ISN_REF_LETTER { get { return (long)this._values[(int)Fld.ISN_REF_LETTER]; } set { this.SetVal((int)Fld.ISN_REF_LETTER, value); } }
        public long ISN_DOC_INP { get { return (long)this._values[(int)Fld.ISN_DOC_INP]; } set { this.SetVal((int)Fld.ISN_DOC_INP, value); } }
        public long ISN_CITIZEN { get { return (long)this._values[(int)Fld.ISN_CITIZEN]; } set { this.SetVal((int)Fld.ISN_CITIZEN, value); } }
        public string TEL_NUM { get { return (string)this._values[(int)Fld.TEL_NUM]; } set { this.SetVal((int)Fld.TEL_NUM, value); } }
        public int? NEEDANSWER { get { return (int?)this._values[(int)Fld.NEEDANSWER]; } set { this.SetVal((int)Fld.NEEDANSWER, value); } }
        public int? ORDERNUM { get { return (int?)this._values[(int)Fld.ORDERNUM]; } set { this.SetVal((int)Fld.ORDERNUM, value); } }
        public DateTime? INS_DATE { get { return (DateTime?)this._values[(int)Fld.INS_DATE]; } }
        public long? INS_WHO { get { return (long?)this._values[(int)Fld.INS_WHO]; } }
        public DateTime? UPD_DATE { get { return (DateTime?)this._values[(int)Fld.UPD_DATE]; } }
        public long? UPD_WHO { get { return (long?)this._values[(int)Fld.UPD_WHO]; } }
    }
}
