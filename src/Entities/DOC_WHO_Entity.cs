namespace Briraria.Delo96.Api.Entities {
    using System;
    using Briraria.Delo.Common;
    using Briraria.Delo.Utils;
    using Briraria.Platform.Storage;
    
    
    /// <summary>
    /// Typed key for an author row, built from ISN_DOC_WHO.
    /// </summary>
    [System.Serializable()]
	public class DOC_WHO_Ref : EntityLongRef<DOC_WHO_Entity> 
	{
		public DOC_WHO_Ref(long ISN_DOC_WHO) : 
				base(ISN_DOC_WHO)
		{
		}
		
		/// <summary>
		///ISN_DOC_WHO
		/// </summary>
		public long ISN_DOC_WHO
		{
			get { return Value; }
		}
	}
    
    /// <summary>
    /// Author row of a registration card, with the same layout as the signer row but without the
    /// sign number and date.
    /// </summary>
    [System.Serializable()]
    public partial class DOC_WHO_Entity : EntityBase
    {
        #region EntityBase
        
        public override EntityBaseRef Ref { get { return new DOC_WHO_Ref(ISN_DOC_WHO); } }        

        #region Ссылки на cвязанные объекты
        /// <summary>
        /// Регистрационная карточка, к которой относятся авторы
        /// </summary>
        public DOC_RC_Ref DOC_Ref
		{
			get
			{
				return new DOC_RC_Ref(ISN_DOC);
			}
		}

        /// <summary>
		/// Автор документа
		/// </summary>
		public DEPARTMENT_Ref PERSON_Ref
		{
			get
			{
					// A null author code gives a null reference.
					return (DUE_PERSON == null ? null : new DEPARTMENT_Ref(DUE_PERSON));
            }
		}
        #endregion
        #endregion //EntityBase

        #region IParametrized
        /// <summary>
        /// Owned by the parent card, so OwnerRef matches DOC_Ref.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return DOC_Ref; } }

        
        #endregion //IParametrized

        #region Поля
        
		/// <summary>
		///ISN_DOC_WHO
		///Системный код объекта
		///LONG / NOT NULL
		/// </summary>
		public long ISN_DOC_WHO		
        { 
			get { return (long)_values[(int)Fld.ISN_DOC_WHO]; }
			set { SetVal((int)Fld.ISN_DOC_WHO, value); }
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
			get { return (int)_values[(int)Fld.ORDERNUM]; }
			set { SetVal((int)Fld.ORDERNUM, value); }
        }

		/// <summary>
		///DUE_PERSON
		///Автор документа
		///CHAR(8) / NOT NULL
		/// </summary>
		public string DUE_PERSON		
        { 
			get { return (string)_values[(int)Fld.DUE_PERSON]; }
			set { SetVal((int)Fld.DUE_PERSON, value); }
        }

		/// <summary>
		///INS_DATE
		///Дата внесения записи
		///DATE / NULL
		/// </summary>
		public DateTime? INS_DATE		
        { 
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
		/// Slot positions start at 2. They differ from DOC_SIGN from INS_DATE onward, because this
		/// row has no sign fields.
		/// </summary>
		private enum Fld
        {
            ISN_DOC_WHO = 2,
			ISN_DOC = 3,
			KIND_DOC = 4,
			ORDERNUM = 5,
			DUE_PERSON = 6,
			INS_DATE = 7,
			UPD_DATE = 8,
			INS_WHO = 9,
			UPD_WHO = 10,
		}
	}
}
