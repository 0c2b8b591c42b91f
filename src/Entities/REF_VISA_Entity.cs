/*
 * Defines a visa record on a document, along with its reference wrapper keyed by ISN_REF_VISA.
 * Properties read and write numbered slots of the inherited _values store through the private Fld
 * enum. The document key ISN_DOC_OUT produces DOC_Ref, which is also the owner, and DUE_PERSON
 * produces a department reference.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

    /// <summary>
    /// A reference by one long key; ISN_REF_VISA returns the wrapped Value.
    /// </summary>
    [Serializable]
    public class REF_VISA_Ref : EntityLongRef<REF_VISA_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
        /// <param name="ISN_REF_VISA">Идентификатор в базе данных</param>
        public REF_VISA_Ref(long ISN_REF_VISA) : base(ISN_REF_VISA)
		{
		}

        /// <summary>
        /// ISN
        /// </summary>
        public long ISN_REF_VISA
        {
            get { return Value; }
        }
	}
	#endregion

	#region Основной класс

    [Serializable]
    public class REF_VISA_Entity : EntityBase
    {
		/// <summary>
		/// Ссылка на данный объект.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
                return new REF_VISA_Ref(this.ISN_REF_VISA);
			}
		}

        /// <summary>
        /// Built from ISN_DOC_OUT and never null, since that key is non-nullable. OwnerRef returns
        /// this same reference.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get
            {
                return new DOC_RC_Ref(this.ISN_DOC_OUT);
            }
        }

        /// <summary>
        /// The person is addressed as a DEPARTMENT_Ref built from the DUE_PERSON string, and the
        /// result is null when that string is null.
        /// </summary>
        public DEPARTMENT_Ref PERSON_Ref
        {
            get
            {
                if (this.DUE_PERSON != null)
                    return new DEPARTMENT_Ref(this.DUE_PERSON);
                else
                    return null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return this.DOC_Ref; }
        }

        #region Поля.

        public long ISN_REF_VISA
        {
            get { return (long)_values[(int)Fld.ISN_REF_VISA]; }
            set { SetVal((int)Fld.ISN_REF_VISA, value); }
        }

        public long ISN_DOC_OUT
        {
            get { return (long)_values[(int)Fld.ISN_DOC_OUT]; }
            set { SetVal((int)Fld.ISN_DOC_OUT, value); }
        }

        public string DUE_PERSON
        {
            get { return (string)_values[(int)Fld.DUE_PERSON]; }
            set { SetVal((int)Fld.DUE_PERSON, value); }
        }

        /// <summary>
        /// VISA_DATE is nullable, so a visa record can exist without a date.
        /// </summary>
        public DateTime? VISA_DATE
        {
            get { return (DateTime?)_values[(int)Fld.VISA_DATE]; }
            set { SetVal((int)Fld.VISA_DATE, value); }
        }

        public string NOTE
        {
            get { return (string)_values[(int)Fld.NOTE]; }
            set { SetVal((int)Fld.NOTE, value); }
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
        /// Slots run from 2 to 11, and each property must use its own entry here.
        /// </summary>
        private enum Fld : int
        {
            ISN_REF_VISA = 2,
            ISN_DOC_OUT = 3,
            DUE_PERSON = 4,
            VISA_DATE = 5,
            NOTE = 6,
            ORDERNUM = 7,
            INS_DATE = 8,
            UPD_DATE = 9,
            INS_WHO = 10,
            UPD_WHO = 11,
        }
    }
    #endregion
    }
