namespace Briraria.Delo96.Api.Entities {
    using System;
    using System.Collections.Generic;
    using Briraria.Delo.Common;
    using Briraria.Delo.Utils;
    using Briraria.Platform.Storage;
    
    
    /// <summary>
    /// Typed key for a case file, built from ISN_DOSSIER.
    /// </summary>
    [System.Serializable()]
	public class DOSSIER_Ref : EntityLongRef<DOSSIER_Entity> 
	{
		public DOSSIER_Ref(long ISN_DOSSIER) : 
				base(ISN_DOSSIER)
		{
		}
		
		/// <summary>
		///ISN_DOSSIER
		/// </summary>
		public long ISN_DOSSIER
		{
			get { return Value; }
		}
	}
    
    /// <summary>
    /// Case file entity: a top-level record with child lists of documents, access entries, journal
    /// entries and rubrics.
    /// </summary>
    [System.Serializable()]
    public class DOSSIER_Entity : EntityBase
    {
        #region EntityBase
        
        public override EntityBaseRef Ref { get { return new DOSSIER_Ref(ISN_DOSSIER); } }        

        #region Ссылки на cвязанные объекты
        /// <summary>
        /// Returns the same key as Ref, typed as DOSSIER_Ref.
        /// </summary>
        public DOSSIER_Ref DOS_Ref
        {
            get
            {
                return new DOSSIER_Ref(ISN_DOSSIER);
            }
        }

        /// <summary>
		/// Статус дела (из классификатора [DOS_STATUS_CL])
		/// </summary>
		public DOS_STATUS_CL_Ref DOS_STATUS_CL_Ref
		{
			get
			{
					// Comparing a long? to null is the same as checking !HasValue; .Value is read
					// only when a value is present.
					return (ISN_DOS_STATUS == null ? null : new DOS_STATUS_CL_Ref(ISN_DOS_STATUS.Value));
            }
		}
        
		/// <summary>
		/// Links the inserting employee code to the user classifier; when INS_WHO is null, the
		/// result is null.
		/// </summary>
		public USER_CL_Ref USER_CL_INS_WHO_Ref
        {
			get
			{
					return (INS_WHO == null ? null : new USER_CL_Ref(INS_WHO.Value));
            }
		}

		public DEPARTMENT_Ref DOS_OWNER_Ref
        {
			get
			{
					// DUE_OWNER is declared NOT NULL but still checked, so an unset owner gives
					// null.
					return (DUE_OWNER == null ? null : new DEPARTMENT_Ref(DUE_OWNER));
            }
		}

		public DEPARTMENT_Ref DOS_DEP_Ref
        {
			get
			{
					return (DUE_DEP == null ? null : new DEPARTMENT_Ref(DUE_DEP));
            }
		}
        #endregion
        #endregion //EntityBase

        #region IParametrized
        /// <summary>
        /// A case file has no owning entity.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        
        #endregion //IParametrized

        #region Поля
        
		/// <summary>
		///ISN_DOSSIER
		///Системный код дела
		///LONG / NOT NULL
		/// </summary>
		public long ISN_DOSSIER		
        { 
			get { return (long)_values[(int)Fld.ISN_DOSSIER]; }
			set { SetVal((int)Fld.ISN_DOSSIER, value); }
        }

		/// <summary>
		///FREE_NUM_SEARCH
		///Нормализованный номер для поиска по делам (без \ - / и , . ! ? / пробелов, в верхнем регистре)
		///VARCHAR(32) / NOT NULL
		/// </summary>
		public string FREE_NUM_SEARCH		
        { 
			get { return (string)_values[(int)Fld.FREE_NUM_SEARCH]; }
			set { SetVal((int)Fld.FREE_NUM_SEARCH, value); }
        }

		/// <summary>
		///FREE_NUM
		///Произвольный номер дела в произвольном формате
		///VARCHAR(32) / NULL
		/// </summary>
		public string FREE_NUM		
        { 
			get { return (string)_values[(int)Fld.FREE_NUM]; }
			set { SetVal((int)Fld.FREE_NUM, value); }
        }

		/// <summary>
		///ORDER_NUM
		///Числовая часть номера дела
		///INT / NOT NULL
		/// </summary>
		public int ORDER_NUM		
        { 
			get { return (int)_values[(int)Fld.ORDER_NUM]; }
			set { SetVal((int)Fld.ORDER_NUM, value); }
        }

		/// <summary>
		///DOSSIER_DATE
		///Дата создания
		///DATE / NOT NULL
		/// </summary>
		public DateTime DOSSIER_DATE		
        { 
			get { return (DateTime)_values[(int)Fld.DOSSIER_DATE]; }
			set { SetVal((int)Fld.DOSSIER_DATE, value); }
        }

		/// <summary>
		///TITLE
		///Заголовок
		///VARCHAR(512) / NULL
		/// </summary>
		public string TITLE		
        { 
			get { return (string)_values[(int)Fld.TITLE]; }
			set { SetVal((int)Fld.TITLE, value); }
        }

		/// <summary>
		///DUE_OWNER
		///Владелец дела
		///CHAR(8) / NOT NULL
		/// </summary>
		public string DUE_OWNER		
        { 
			get { return (string)_values[(int)Fld.DUE_OWNER]; }
			set { SetVal((int)Fld.DUE_OWNER, value); }
        }

		/// <summary>
		///ISN_DOS_STATUS
		///Статус дела (из классификатора [DOS_STATUS_CL])
		///LONG / NULL
		/// </summary>
		public long? ISN_DOS_STATUS		
        { 
			get { return (long?)_values[(int)Fld.ISN_DOS_STATUS]; }
			set { SetVal((int)Fld.ISN_DOS_STATUS, value); }
        }

		/// <summary>
		///SHELF_LIFE
		///Срок хранения
		///VARCHAR(128) / NULL
		/// </summary>
		public string SHELF_LIFE		
        { 
			get { return (string)_values[(int)Fld.SHELF_LIFE]; }
			set { SetVal((int)Fld.SHELF_LIFE, value); }
        }

		/// <summary>
		///DUE_DEP
		///Организация, которой принадлежит дело
		///CHAR(8) / NULL
		/// </summary>
		public string DUE_DEP		
        { 
			get { return (string)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
        }

		/// <summary>
		///DEPARTMENT_NAME
		///Наименование организации ( Как ключевое поле используется владельцем дела [DUE_OWNER])
		///VARCHAR(100) / NULL
		/// </summary>
		public string DEPARTMENT_NAME		
        { 
			get { return (string)_values[(int)Fld.DEPARTMENT_NAME]; }
			set { SetVal((int)Fld.DEPARTMENT_NAME, value); }
        }

		/// <summary>
		///NOTE
		///Примечание
		///VARCHAR(255) / NULL
		/// </summary>
		public string NOTE		
        { 
			get { return (string)_values[(int)Fld.NOTE]; }
			set { SetVal((int)Fld.NOTE, value); }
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

        /// <summary>
        /// Child lists are looked up by string key; the key must equal the property name.
        /// </summary>
        public List<DOS_DOC_Entity> DOS_DOC_List
        {
            get { return (List<DOS_DOC_Entity>)this["DOS_DOC_List"]; }
        }

        public List<DOS_ACL_Entity> DOS_ACL_List
        {
            get { return (List<DOS_ACL_Entity>)this["DOS_ACL_List"]; }
        }

        public List<DOS_JOURNAL_Entity> DOS_JOURNAL_List
        {
            get { return (List<DOS_JOURNAL_Entity>)this["DOS_JOURNAL_List"]; }
        }

        public List<DOS_RUBRIC_Entity> DOS_RUBRIC_List
        {
            get { return (List<DOS_RUBRIC_Entity>)this["DOS_RUBRIC_List"]; }
        }
        #endregion
        #region OWNER
        /// <summary>
        /// Alias of DOS_OWNER_Ref; both return a reference built from DUE_OWNER.
        /// </summary>
        public DEPARTMENT_Ref OWNER_Ref
        {
            get
            {
                return DOS_OWNER_Ref;
            }
        }
        #endregion // OWNER
		
		/// <summary>
		/// Slot positions start at 2. The list entries follow the scalar fields.
		/// </summary>
		private enum Fld
        {
            ISN_DOSSIER = 2,
			FREE_NUM_SEARCH = 3,
			FREE_NUM = 4,
			ORDER_NUM = 5,
			DOSSIER_DATE = 6,
			TITLE = 7,
			DUE_OWNER = 8,
			ISN_DOS_STATUS = 9,
			SHELF_LIFE = 10,
			DUE_DEP = 11,
			DEPARTMENT_NAME = 12,
			NOTE = 13,
			INS_DATE = 14,
			UPD_DATE = 15,
			INS_WHO = 16,
			UPD_WHO = 17,
			DOS_DOC_List = 18,
			DOS_ACL_List = 19,
			DOS_JOURNAL_List = 20,
			DOS_RUBRIC_List = 21,
		}
	}
}
