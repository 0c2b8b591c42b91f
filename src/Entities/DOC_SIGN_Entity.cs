namespace Briraria.Delo96.Api.Entities {
    using System;
    using Briraria.Delo.Common;
    using Briraria.Delo.Utils;
    using Briraria.Platform.Storage;
    
    
    /// <summary>
    /// Typed key for a signer row, built from ISN_DOC_SIGN.
    /// </summary>
    [System.Serializable()]
	public class DOC_SIGN_Ref : EntityLongRef<DOC_SIGN_Entity> 
	{
		public DOC_SIGN_Ref(long ISN_DOC_SIGN) : 
				base(ISN_DOC_SIGN)
		{
		}
		
		/// <summary>
		///ISN_DOC_SIGN
		/// </summary>
		public long ISN_DOC_SIGN
		{
			get { return Value; }
		}
	}
    
    /// <summary>
    /// Signer row of a registration card, owned by the card through ISN_DOC.
    /// </summary>
    [System.Serializable()]
    public class DOC_SIGN_Entity : EntityBase
    {
        #region EntityBase
        
        public override EntityBaseRef Ref { get { return new DOC_SIGN_Ref(ISN_DOC_SIGN); } }        

        #region Ссылки на cвязанные объекты
        /// <summary>
        /// Регистрационная карточка, к которой относится объект
        /// </summary>
        public DOC_RC_Ref DOC_Ref
		{
			get
			{
				return new DOC_RC_Ref(ISN_DOC);
			}
		}

        /// <summary>
		/// Персона, подписавшая документ
		/// </summary>
		public DEPARTMENT_Ref PERSON_Ref
		{
			get
			{
					// DUE_PERSON is declared NOT NULL but is still checked, so an unset value
					// gives null rather than a reference to nothing.
					return (DUE_PERSON == null ? null : new DEPARTMENT_Ref(DUE_PERSON));
            }
		}
        #endregion
        #endregion //EntityBase

        #region IParametrized
        /// <summary>
        /// The owner is the parent card, which ties this row to its document.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return DOC_Ref; } }

        
        #endregion //IParametrized

        #region Поля
        
		/// <summary>
		///ISN_DOC_SIGN
		///Системный код объекта
		///LONG / NOT NULL
		/// </summary>
		public long ISN_DOC_SIGN		
        { 
			get { return (long)_values[(int)Fld.ISN_DOC_SIGN]; }
			set { SetVal((int)Fld.ISN_DOC_SIGN, value); }
        }

		/// <summary>
		///ISN_DOC
		///(Таблица DOC_RC) Регистрационная карточка, к которой относится объект
		///INT / NOT NULL
		/// </summary>
		public long ISN_DOC		
        { 
			get { return (long)_values[(int)Fld.ISN_DOC]; }
			set { SetVal((int)Fld.ISN_DOC, value); }
        }

		/// <summary>
		///KIND_DOC
		///Состояние регистрационной карточки для принадлежащего ей сведения
		///INT / NOT NULL
		/// </summary>
		public KIND_DOC KIND_DOC		
        { 
			get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; }
			set { SetVal((int)Fld.KIND_DOC, value); }
        }

		/// <summary>
		///ORDERNUM
		///Порядковый номер в списке
		///INT / NOT NULL
		/// </summary>
		public int ORDERNUM		
        { 
			// ORDERNUM is the position in the signer list; keep it consistent with the other rows
			// of the same card when reordering.
			get { return (int)_values[(int)Fld.ORDERNUM]; }
			set { SetVal((int)Fld.ORDERNUM, value); }
        }

		/// <summary>
		///DUE_PERSON
		///Персона, подписавшая документ
		///CHAR(8) / NOT NULL
		/// </summary>
		public string DUE_PERSON		
        { 
			get { return (string)_values[(int)Fld.DUE_PERSON]; }
			set { SetVal((int)Fld.DUE_PERSON, value); }
        }

		/// <summary>
		///SIGN_NUM
		///Регистрационный номер заверенного регистратором варианта документа
		///CHAR(64) / NULL
		/// </summary>
		public string SIGN_NUM		
        { 
			get { return (string)_values[(int)Fld.SIGN_NUM]; }
			set { SetVal((int)Fld.SIGN_NUM, value); }
        }

		/// <summary>
		///SIGN_DATE
		///Дата подписания
		///DATE / NULL
		/// </summary>
		public DateTime? SIGN_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.SIGN_DATE]; }
			set { SetVal((int)Fld.SIGN_DATE, value); }
        }

		/// <summary>
		///INS_DATE
		///Дата внесения записи
		///DATE / NULL
		/// </summary>
		public DateTime? INS_DATE		
        { 
			// Audit fields from here on are read-only in this class.
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

		/// <summary>
		///UPD_DATE
		///Дата редактирования записи
		///DATE / NULL
		/// </summary>
		public DateTime? UPD_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

		/// <summary>
		///INS_WHO
		///Код сотрудника, внесшего запись
		///INT / NULL
		/// </summary>
		public long? INS_WHO		
        { 
			get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

		/// <summary>
		///UPD_WHO
		///Код сотрудника, последнего редактировавшего запись
		///INT / NULL
		/// </summary>
		public long? UPD_WHO		
        { 
			get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

        #endregion
		
		/// <summary>
		/// Slot positions, starting at 2, in the same order as the properties above.
		/// </summary>
		private enum Fld
        {
            ISN_DOC_SIGN = 2,
			ISN_DOC = 3,
			KIND_DOC = 4,
			ORDERNUM = 5,
			DUE_PERSON = 6,
			SIGN_NUM = 7,
			SIGN_DATE = 8,
			INS_DATE = 9,
			UPD_DATE = 10,
			INS_WHO = 11,
			UPD_WHO = 12,
		}
	}
}
