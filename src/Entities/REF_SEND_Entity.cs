/*
 * Defines the record of a document being sent to an addressee, along with its reference wrapper
 * keyed by ISN_REF_SEND. Scalar properties map onto numbered slots of the inherited _values store
 * through the private Fld enum. The document given by ISN_REF_DOC is reported as owner. Several
 * optional keys each become a typed reference to a citizen, organization, department, delivery,
 * user or contact, and each returns null when its key is unset. ADDRESSEE_Ref merges three of
 * those keys into one reference by a fixed priority.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

    /// <summary>
    /// A reference by one long key; ISN_REF_SEND returns the wrapped Value.
    /// </summary>
    [Serializable]
    public class REF_SEND_Ref : EntityLongRef<REF_SEND_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
        /// <param name="ISN_REF_SEND">Идентификатор в базе данных</param>
        public REF_SEND_Ref(long ISN_REF_SEND) : base(ISN_REF_SEND)
		{
		}

        /// <summary>
        /// ISN
        /// </summary>
        public long ISN_REF_SEND
        {
            get { return Value; }
        }
	}
	#endregion

	#region Основной класс

    [Serializable]
    public class REF_SEND_Entity : EntityBase
    {
		/// <summary>
		/// Ссылка на данный объект.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
                return new REF_SEND_Ref(this.ISN_REF_SEND);
			}
		}

        /// <summary>
        /// Always builds a reference because ISN_REF_DOC is non-nullable; OwnerRef returns this
        /// same value, so the send record belongs to that document.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get
            {
                return new DOC_RC_Ref(this.ISN_REF_DOC);
            }
        }

        /// <summary>
        /// The organization is keyed by a DUE string, so the null check is on the string itself. A
        /// new ORGANIZ_CL_Ref is created on each read.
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
        /// Nullable numeric keys are tested with HasValue, so an unset ISN_CITIZEN gives null
        /// rather than a reference built from a default number.
        /// </summary>
        public CITIZEN_Ref CITIZEN_Ref
        {
            get
            {
                if (this.ISN_CITIZEN.HasValue)
                    return new CITIZEN_Ref(this.ISN_CITIZEN.Value);
                else
                    return null;
            }
        }

        /// <summary>
        /// DEP_Ref and SENDING_DEP_Ref both yield DEPARTMENT_Ref, but from different fields:
        /// DUE_DEP here and DUE_SENDING_DEP further down.
        /// </summary>
        public DEPARTMENT_Ref DEP_Ref
        {
            get
            {
                if (this.DUE_DEP != null)
                    return new DEPARTMENT_Ref(this.DUE_DEP);
                else
                    return null;
            }
        }

        /// <summary>
        /// Built from ISN_DELIVERY only when it has a value; otherwise null.
        /// </summary>
        public DELIVERY_CL_Ref DELIVERY_Ref
        {
            get
            {
                if (this.ISN_DELIVERY.HasValue)
                    return new DELIVERY_CL_Ref(this.ISN_DELIVERY.Value);
                else
                    return null;
            }
        }
        /// <summary>
        /// Wraps ISN_SENDUSER as a USER_CL_Ref; null when that key is unset.
        /// </summary>
        public USER_CL_Ref SENDUSER_Ref
        {
            get
            {
                if (this.ISN_SENDUSER.HasValue)
                    return new USER_CL_Ref(this.ISN_SENDUSER.Value);
                else
                    return null;
            }
        }

        /// <summary>
        /// Built from ISN_CONTACT only when it has a value; otherwise null.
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

        /// <summary>
        /// Uses DUE_SENDING_DEP, not DUE_DEP, and returns null when it is null.
        /// </summary>
        public DEPARTMENT_Ref SENDING_DEP_Ref
        {
            get
            {
                if (this.DUE_SENDING_DEP != null)
                    return new DEPARTMENT_Ref(this.DUE_SENDING_DEP);
                else
                    return null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return this.DOC_Ref; }
        }

        #region Поля.

        /// <summary>
        /// Non-nullable getters cast the slot straight to long, Int32 or the enum, so the cast
        /// fails when the slot is null. The nullable getters return null in that case instead.
        /// </summary>
        public long ISN_REF_SEND
        {
            get { return (long)_values[(int)Fld.ISN_REF_SEND]; }
            set { SetVal((int)Fld.ISN_REF_SEND, value); }
        }

        public long ISN_REF_DOC
        {
            get { return (long)_values[(int)Fld.ISN_REF_DOC]; }
            set { SetVal((int)Fld.ISN_REF_DOC, value); }
        }

        public KIND_DOC KIND_DOC
        {
            get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; }
            set { SetVal((int)Fld.KIND_DOC, value); }
        }

        public string DUE_ORGANIZ
        {
            get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        public long? ISN_CITIZEN
        {
            get { return (long?)_values[(int)Fld.ISN_CITIZEN]; }
            set { SetVal((int)Fld.ISN_CITIZEN, value); }
        }

        public string DUE_DEP
        {
            get { return (string)_values[(int)Fld.DUE_DEP]; }
            set { SetVal((int)Fld.DUE_DEP, value); }
        }

        /// <summary>
        /// Unlike the other foreign keys here, ISN_REESTR is a required long and no reference
        /// property is built from it in this class.
        /// </summary>
        public long ISN_REESTR
        {
            get { return (long)_values[(int)Fld.ISN_REESTR]; }
            set { SetVal((int)Fld.ISN_REESTR, value); }
        }

        public string SEND_PERSON
        {
            get { return (string)_values[(int)Fld.SEND_PERSON]; }
            set { SetVal((int)Fld.SEND_PERSON, value); }
        }

        public long? ISN_DELIVERY
        {
            get { return (long?)_values[(int)Fld.ISN_DELIVERY]; }
            set { SetVal((int)Fld.ISN_DELIVERY, value); }
        }

        public string BLANK_NUM
        {
            get { return (string)_values[(int)Fld.BLANK_NUM]; }
            set { SetVal((int)Fld.BLANK_NUM, value); }
        }

        public string CONSISTS
        {
            get { return (string)_values[(int)Fld.CONSISTS]; }
            set { SetVal((int)Fld.CONSISTS, value); }
        }

        public string NOTE
        {
            get { return (string)_values[(int)Fld.NOTE]; }
            set { SetVal((int)Fld.NOTE, value); }
        }

        public DateTime? SEND_DATE
        {
            get { return (DateTime?)_values[(int)Fld.SEND_DATE]; }
            set { SetVal((int)Fld.SEND_DATE, value); }
        }

        /// <summary>
        /// ANSWER is a required Int32, while ANSWER_DATE further down is nullable, so the two need
        /// not be set together.
        /// </summary>
        public Int32 ANSWER
        {
            get { return (Int32)_values[(int)Fld.ANSWER]; }
            set { SetVal((int)Fld.ANSWER, value); }
        }

        public Int32? SENDING_TYPE
        {
            get { return (Int32?)_values[(int)Fld.SENDING_TYPE]; }
            set { SetVal((int)Fld.SENDING_TYPE, value); }
        }

        public Int32? FLAG_ORIGINAL
        {
            get { return (Int32?)_values[(int)Fld.FLAG_ORIGINAL]; }
            set { SetVal((int)Fld.FLAG_ORIGINAL, value); }
        }

        public long? ISN_CONTACT
        {
            get { return (long?)_values[(int)Fld.ISN_CONTACT]; }
            set { SetVal((int)Fld.ISN_CONTACT, value); }
        }

        public long? ISN_SENDUSER
        {
            get { return (long?)_values[(int)Fld.ISN_SENDUSER]; }
            set { SetVal((int)Fld.ISN_SENDUSER, value); }
        }

        public Int32? ORDERNUM
        {
            get { return (Int32?)_values[(int)Fld.ORDERNUM]; }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }

        public string REG_N
        {
            get { return (string)_values[(int)Fld.REG_N]; }
            set { SetVal((int)Fld.REG_N, value); }
        }

        public DateTime? REG_DATE
        {
            get { return (DateTime?)_values[(int)Fld.REG_DATE]; }
            set { SetVal((int)Fld.REG_DATE, value); }
        }

        public long? ISN_MESSAGE
        {
            get { return (long?)_values[(int)Fld.ISN_MESSAGE]; }
            set { SetVal((int)Fld.ISN_MESSAGE, value); }
        }

        public long? ISN_ADDRESS
        {
            get { return (long?)_values[(int)Fld.ISN_ADDRESS]; }
            set { SetVal((int)Fld.ISN_ADDRESS, value); }
        }

        public string DUE_SENDING_DEP
        {
            get { return (string)_values[(int)Fld.DUE_SENDING_DEP]; }
            set { SetVal((int)Fld.DUE_SENDING_DEP, value); }
        }

        public string E_ADDRESS
        {
            get { return (string)_values[(int)Fld.E_ADDRESS]; }
            set { SetVal((int)Fld.E_ADDRESS, value); }
        }

        public DateTime? ANSWER_DATE
        {
            get { return (DateTime?)_values[(int)Fld.ANSWER_DATE]; }
            set { SetVal((int)Fld.ANSWER_DATE, value); }
        }

        /// <summary>
        /// The audit fields have getters only, so code using this class cannot assign them through
        /// these properties.
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

        #region Custom properties.

        /// <summary>
        /// Picks a single addressee by priority: a citizen key wins, then an organization DUE, then
        /// the department. For example, ISN_CITIZEN = 7 with DUE_ORGANIZ also set gives
        /// CITIZEN_Ref(7). With ISN_CITIZEN empty and DUE_ORGANIZ set, the result is an
        /// ORGANIZ_CL_Ref. The last branch has no null check, so it builds DEPARTMENT_Ref from
        /// DUE_DEP even when that field is null, and this property never returns null.
        /// </summary>
        public EntityBaseRef ADDRESSEE_Ref
        {
            get
            {
                if (ISN_CITIZEN.HasValue)
                {
                    return new CITIZEN_Ref(ISN_CITIZEN.Value);
                }
                else if (this.DUE_ORGANIZ != null)
                {
                    return new ORGANIZ_CL_Ref(this.DUE_ORGANIZ);
                }
                else
                {
                    return new DEPARTMENT_Ref(this.DUE_DEP);
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Slots run from 2 to 31 without gaps, and each property must use its own entry here.
        /// </summary>
        private enum Fld : int
        {
            ISN_REF_SEND = 2,
            ISN_REF_DOC = 3,
            KIND_DOC = 4,
            DUE_ORGANIZ = 5,
            ISN_CITIZEN = 6,
            DUE_DEP = 7,
            ISN_REESTR = 8,
            SEND_PERSON = 9,
            ISN_DELIVERY = 10,
            BLANK_NUM = 11,
            CONSISTS = 12,
            NOTE = 13,
            SEND_DATE = 14,
            ANSWER = 15,
            SENDING_TYPE = 16,
            FLAG_ORIGINAL = 17,
            ISN_CONTACT = 18,
            ISN_SENDUSER = 19,
            ORDERNUM = 20,
            REG_N = 21,
            REG_DATE = 22,
            ISN_MESSAGE = 23,
            ISN_ADDRESS = 24,
            DUE_SENDING_DEP = 25,
            E_ADDRESS = 26,
            ANSWER_DATE = 27,
            INS_DATE = 28,
            INS_WHO = 29,
            UPD_DATE = 30,
            UPD_WHO = 31,
        }
    }
    #endregion
    }
