/*
 * Defines the REF_SOISP record, which ties a document to an organization and an optional contact,
 * along with its reference wrapper keyed by ISN_REF_SOISP. Properties read and write numbered
 * slots of the inherited _values store through the private Fld enum. The document key is held in
 * ISN_DOC_OUT rather than a field named ISN_REF_DOC. That document is reported as owner, so the
 * record belongs to it.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

    /// <summary>
    /// A reference by one long key; ISN_REF_SOISP returns the wrapped Value.
    /// </summary>
    [Serializable]
    public class REF_SOISP_Ref : EntityLongRef<REF_SOISP_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
        /// <param name="ISN_REF_SOISP">Идентификатор в базе данных</param>
        public REF_SOISP_Ref(long ISN_REF_SOISP) : base(ISN_REF_SOISP)
		{
		}

        /// <summary>
        /// ISN
        /// </summary>
        public long ISN_REF_SOISP
        {
            get { return Value; }
        }
	}
	#endregion

	#region Основной класс

    [Serializable]
    public class REF_SOISP_Entity : EntityBase
    {
		/// <summary>
		/// Ссылка на данный объект.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
                return new REF_SOISP_Ref(this.ISN_REF_SOISP);
			}
		}

        /// <summary>
        /// Returns null when DUE_ORGANIZ is null; otherwise a new ORGANIZ_CL_Ref is built on every
        /// read.
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref
        {
            get
            {
                if (this.DUE_ORGANIZ != null)
                    return new ORGANIZ_CL_Ref(this.DUE_ORGANIZ);
                else
                    return null;
            }
        }

        /// <summary>
        /// Built from ISN_DOC_OUT and never null, since that key is a non-nullable long. OwnerRef
        /// returns this same reference.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get
            {
                return new DOC_RC_Ref(this.ISN_DOC_OUT);
            }
        }

        /// <summary>
        /// Uses HasValue, so an unset ISN_CONTACT gives null rather than a reference built from a
        /// default number.
        /// </summary>
        public CONTACT_Ref CONTACT_Ref
        {
            get
            {
                if (this.ISN_CONTACT.HasValue)
                    return new CONTACT_Ref(this.ISN_CONTACT.Value);
                else
                    return null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return this.DOC_Ref; }
        }

        #region Поля.

        public long ISN_REF_SOISP
        {
            get { return (long)_values[(int)Fld.ISN_REF_SOISP]; }
            set { SetVal((int)Fld.ISN_REF_SOISP, value); }
        }

        /// <summary>
        /// The cast to long fails on a null slot, so ISN_DOC_OUT must be filled before DOC_Ref or
        /// OwnerRef is read.
        /// </summary>
        public long ISN_DOC_OUT
        {
            get { return (long)_values[(int)Fld.ISN_DOC_OUT]; }
            set { SetVal((int)Fld.ISN_DOC_OUT, value); }
        }

        public string DUE_ORGANIZ
        {
            get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        /// <summary>
        /// SOISP_NUM, SOISP_DATE and SOISP_PERSON are plain values; no reference is built from
        /// them.
        /// </summary>
        public string SOISP_NUM
        {
            get { return (string)_values[(int)Fld.SOISP_NUM]; }
            set { SetVal((int)Fld.SOISP_NUM, value); }
        }

        public DateTime? SOISP_DATE
        {
            get { return (DateTime?)_values[(int)Fld.SOISP_DATE]; }
            set { SetVal((int)Fld.SOISP_DATE, value); }
        }

        public string SOISP_PERSON
        {
            get { return (string)_values[(int)Fld.SOISP_PERSON]; }
            set { SetVal((int)Fld.SOISP_PERSON, value); }
        }

        public long? ISN_CONTACT
        {
            get { return (long?)_values[(int)Fld.ISN_CONTACT]; }
            set { SetVal((int)Fld.ISN_CONTACT, value); }
        }

        public Int32? ORDERNUM
        {
            get { return (Int32?)_values[(int)Fld.ORDERNUM]; }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }

        /// <summary>
        /// The audit fields have getters only, so code using this class cannot assign them through
        /// these properties.
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

        #endregion

        /// <summary>
        /// Slots run from 2 to 13, and each property must use its own entry here.
        /// </summary>
        private enum Fld : int
        {
            ISN_REF_SOISP = 2,
            ISN_DOC_OUT = 3,
            DUE_ORGANIZ = 4,
            SOISP_NUM = 5,
            SOISP_DATE = 6,
            SOISP_PERSON = 7,
            ISN_CONTACT = 8,
            ORDERNUM = 9,
            INS_DATE = 10,
            UPD_DATE = 11,
            INS_WHO = 12,
            UPD_WHO = 13,
        }
    }
    #endregion
    }
