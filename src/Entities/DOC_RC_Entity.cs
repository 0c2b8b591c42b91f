namespace Briraria.Delo96.Api.Entities {
    using System;
    using System.Collections.Generic;
    using Briraria.Delo.Common;
    using Briraria.Delo.Utils;
    using Briraria.Platform.Storage;
    
    
    /// <summary>
    /// Typed key for a registration card, built from its ISN_DOC value; serializable so it can
    /// travel with the entity.
    /// </summary>
    [System.Serializable()]
	public class DOC_RC_Ref : EntityLongRef<DOC_RC_Entity> 
	{
		public DOC_RC_Ref(long ISN_DOC) : 
				base(ISN_DOC)
		{
		}
		
		/// <summary>
		///ISN_DOC
		/// </summary>
		public long ISN_DOC
		{
			get { return Value; }
		}
	}
    
    /// <summary>
    /// Registration card entity. Scalar fields and child lists are read from _values by the
    /// positions in Fld, so each property and its Fld entry must change together.
    /// </summary>
    [System.Serializable()]
    public class DOC_RC_Entity : EntityBase
    {
        #region EntityBase
        
        /// <summary>
        /// A fresh key is built on each read from the current ISN_DOC, so after ISN_DOC changes the
        /// key follows the new value.
        /// </summary>
        public override EntityBaseRef Ref { get { return new DOC_RC_Ref(ISN_DOC); } }        

        #region Ссылки на cвязанные объекты
        /// <summary>
        /// Группа регистрируемых документов
        /// </summary>
        public DOCGROUP_CL_Ref DOCGROUP_Ref
		{
			get
			{
					// DUE_DOCGROUP may be null (CHAR(8) NULL), and then no reference is returned
					// rather than a reference to a null code.
					return (DUE_DOCGROUP == null ? null : new DOCGROUP_CL_Ref(DUE_DOCGROUP));
            }
		}

		/// <summary>
		/// Картотека регистрируемого документа
		/// </summary>
        public CABINET_Ref CABINET_REG_Ref
        {
			get
			{
					// The nullable key is unwrapped only when it has a value; without one, callers
					// get null.
					return (!ISN_CABINET_REG.HasValue ? null : new CABINET_Ref(ISN_CABINET_REG.Value));
            }
		}

        /// <summary>
        /// Номенклатура для регистрируемого документа
        /// </summary>
        public NOMENKL_CL_Ref NOMENC_Ref
        {
			get
			{
					return (!ISN_NOMENC.HasValue ? null : new NOMENKL_CL_Ref(ISN_NOMENC.Value));
				}
		}

		/// <summary>
		/// Уровень секретности 
		/// </summary>
		public SECURITY_CL_Ref SECURITY_CL_Ref
		{
			get
			{
				// SECURLEVEL is NOT NULL, so this reference is always built, with no null check.
				return new SECURITY_CL_Ref(SECURLEVEL);
			}
		}

		/// <summary>
		/// Способ доставки для регистрируемого документа
		/// </summary>
		public DELIVERY_CL_Ref DELIVERY_Ref
		{
			get
			{
					return (!ISN_DELIVERY.HasValue ? null : new DELIVERY_CL_Ref(ISN_DELIVERY.Value));
            }
		}

		/// <summary>
		/// Исполнитель на контроле
		/// </summary>
		public DEPARTMENT_Ref PERSON_EXE_Ref
		{
			get
			{
					return (DUE_PERSON_EXE == null ? null : new DEPARTMENT_Ref(DUE_PERSON_EXE));
            }
		}

        /// <summary>
		/// Регистрационная карточка документа
		/// </summary>
		public DOC_RC_Ref RC_Ref
		{
			get
			{
				// This returns the same key as Ref, typed as DOC_RC_Ref instead of the base
				// reference type.
				return new DOC_RC_Ref(ISN_DOC);
			}
		}

		/// <summary>
		/// Вид регистрируемого документа
		/// </summary>
		public DOCVID_CL_Ref DOCVID_Ref
		{
			get
			{
				// ISN_DOCVID is NOT NULL, so a document kind reference is always returned.
				return new DOCVID_CL_Ref(ISN_DOCVID);
			}
		}
        #endregion
        #endregion //EntityBase

        #region IParametrized
        /// <summary>
        /// A registration card is top-level, with no owning entity, unlike its child rows, which
        /// return their card.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        
        #endregion //IParametrized

        #region Поля
        
		/// <summary>
		///ISN_DOC
		///Системный код документа
		///LONG / NOT NULL
		/// </summary>
		public long ISN_DOC		
        { 
			// The direct cast unboxes the stored object, so the slot must hold a boxed long; a
			// boxed int or a null here throws InvalidCastException.
			get { return (long)_values[(int)Fld.ISN_DOC]; }
			set { SetVal((int)Fld.ISN_DOC, value); }
        }

		/// <summary>
		///KIND_DOC
		///Состояние документа: черновик, проект, зарегистрированный  документ, журнал регистрации документа
		///INT / NOT NULL
		/// </summary>
		public KIND_DOC KIND_DOC		
        { 
			get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; }
			set { SetVal((int)Fld.KIND_DOC, value); }
        }

		/// <summary>
		///DUE_DOCGROUP
		///Код группы регистрируемых документов
		///CHAR(8) / NULL
		/// </summary>
		public string DUE_DOCGROUP		
        { 
			get { return (string)_values[(int)Fld.DUE_DOCGROUP]; }
			set { SetVal((int)Fld.DUE_DOCGROUP, value); }
        }

		/// <summary>
		///DOC_DATE
		///Дата создания документа
		///DATE / NOT NULL
		/// </summary>
		public DateTime DOC_DATE		
        { 
			get { return (DateTime)_values[(int)Fld.DOC_DATE]; }
			set { SetVal((int)Fld.DOC_DATE, value); }
        }

		/// <summary>
		///DOC_YEAR
		///Год регистрации документа
		///LONG / NOT NULL
		/// </summary>
		public int DOC_YEAR		
        { 
			// Read-only, with no setter, so it is never assigned through this class.
			get { return (int)_values[(int)Fld.DOC_YEAR]; }
        }

		/// <summary>
		///SECURLEVEL
		///Степень секретности документа
		///INT / NOT NULL
		/// </summary>
		public long SECURLEVEL		
        { 
			get { return (long)_values[(int)Fld.SECURLEVEL]; }
			set { SetVal((int)Fld.SECURLEVEL, value); }
        }

		/// <summary>
		///ISN_CARD_REG
		///Регистрационная карточка документа
		///INT / NOT NULL
		/// </summary>
		public long ISN_CARD_REG		
        { 
			// Read-only here; this class never writes the registration card code.
			get { return (long)_values[(int)Fld.ISN_CARD_REG]; }
        }

		/// <summary>
		///ISN_CABINET_REG
		///Картотека регистрируемого документа
		///INT / NULL
		/// </summary>
		public long? ISN_CABINET_REG		
        { 
			get { return (long?)_values[(int)Fld.ISN_CABINET_REG]; }
			set { SetVal((int)Fld.ISN_CABINET_REG, value); }
        }

		/// <summary>
		///ISN_NOMENC
		///Номенклатура
		///INT / NULL
		/// </summary>
		public long? ISN_NOMENC		
        { 
			get { return (long?)_values[(int)Fld.ISN_NOMENC]; }
			set { SetVal((int)Fld.ISN_NOMENC, value); }
        }

		/// <summary>
		///ADRESS_FLAG
		///Признак того, что выставлен адресный признак
		///INT / NOT NULL
		/// </summary>
		public int ADRESS_FLAG		
        { 
			get { return (int)_values[(int)Fld.ADRESS_FLAG]; }
			set { SetVal((int)Fld.ADRESS_FLAG, value); }
        }

		/// <summary>
		///CONSISTS
		///Состав документа
		///VARCHAR(128) / NULL
		/// </summary>
		public string CONSISTS		
        { 
			get { return (string)_values[(int)Fld.CONSISTS]; }
			set { SetVal((int)Fld.CONSISTS, value); }
        }

		/// <summary>
		///SPECIMEN
		///Экземпляр
		///CHAR(16) / NULL
		/// </summary>
		public string SPECIMEN		
        { 
			get { return (string)_values[(int)Fld.SPECIMEN]; }
			set { SetVal((int)Fld.SPECIMEN, value); }
        }

		/// <summary>
		///NOTE
		///Примечание
		///CHAR(128) / NULL
		/// </summary>
		public string NOTE		
        { 
			get { return (string)_values[(int)Fld.NOTE]; }
			set { SetVal((int)Fld.NOTE, value); }
        }

		/// <summary>
		///ANNOTAT
		///Краткое содержание
		///CHAR(256) / NULL
		/// </summary>
		public string ANNOTAT		
        { 
			get { return (string)_values[(int)Fld.ANNOTAT]; }
			set { SetVal((int)Fld.ANNOTAT, value); }
        }

		/// <summary>
		///PLAN_DATE
		///Плановая дата исполнения
		///DATE / NULL
		/// </summary>
		public DateTime? PLAN_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.PLAN_DATE]; }
			set { SetVal((int)Fld.PLAN_DATE, value); }
        }

		/// <summary>
		///FACT_DATE
		///Фактическая дата исполнения
		///DATE / NULL
		/// </summary>
		public DateTime? FACT_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.FACT_DATE]; }
			set { SetVal((int)Fld.FACT_DATE, value); }
        }

		/// <summary>
		///DELTA_DATE
		///Задержка в днях
		///INT / NULL
		/// </summary>
		public int? DELTA_DATE		
        { 
			// Read-only delay value; a null slot gives null through the nullable cast.
			get { return (int?)_values[(int)Fld.DELTA_DATE]; }
        }

		/// <summary>
		///ISCOLLECTIVE
		///Признак коллективного исполнения
		///INT / NULL
		/// </summary>
		public int? ISCOLLECTIVE		
        { 
			get { return (int?)_values[(int)Fld.ISCOLLECTIVE]; }
			set { SetVal((int)Fld.ISCOLLECTIVE, value); }
        }

		/// <summary>
		///ISN_DELIVERY
		///Способ доставки
		///INT / NULL
		/// </summary>
		public long? ISN_DELIVERY		
        { 
			get { return (long?)_values[(int)Fld.ISN_DELIVERY]; }
			set { SetVal((int)Fld.ISN_DELIVERY, value); }
        }

		/// <summary>
		///INS_DATE
		///Дата внесения записи
		///DATE / NULL
		/// </summary>
		public DateTime? INS_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
			// The private setter is empty, so a value assigned to it is discarded and the slot
			// keeps what was loaded.
			private set { }
        }

		/// <summary>
		///FILE_COUNT
		///Количество файлов
		///INT / NOT NULL
		/// </summary>
		public int FILE_COUNT		
        { 
			// Read-only total; FILE_COUNT_VISIBLE is the separate, writable count after rights
			// filtering.
			get { return (int)_values[(int)Fld.FILE_COUNT]; }
        }

		/// <summary>
		///INS_WHO
		///Код сотрудника, внесшего запись
		///INT / NULL
		/// </summary>
		public long? INS_WHO		
        { 
			get { return (long?)_values[(int)Fld.INS_WHO]; }
			// As with INS_DATE, the empty private setter leaves the stored value untouched.
			private set { }
        }

		/// <summary>
		///DUE_PERSON_EXE
		///Исполнитель документа на контроле
		///CHAR(8) / NULL
		/// </summary>
		public string DUE_PERSON_EXE		
        { 
			get { return (string)_values[(int)Fld.DUE_PERSON_EXE]; }
			set { SetVal((int)Fld.DUE_PERSON_EXE, value); }
        }

		/// <summary>
		///CONTROL_STATE
		///Состояние объекта на контроле
		///INT / NULL
		/// </summary>
		public int? CONTROL_STATE		
        { 
			get { return (int?)_values[(int)Fld.CONTROL_STATE]; }
			set { SetVal((int)Fld.CONTROL_STATE, value); }
        }

		/// <summary>
		///ANONIM
		///Признак того, что анонимный документ
		///INT / NULL
		/// </summary>
		public int? ANONIM		
        { 
			get { return (int?)_values[(int)Fld.ANONIM]; }
			set { SetVal((int)Fld.ANONIM, value); }
        }

		/// <summary>
		///TEL_NUM
		///Телефон корреспондента документа
		///CHAR(64) / NULL
		/// </summary>
		public string TEL_NUM		
        { 
			get { return (string)_values[(int)Fld.TEL_NUM]; }
			set { SetVal((int)Fld.TEL_NUM, value); }
        }

		/// <summary>
		///CITO
		///Признак срочности исполнения документа (длительность исполнения)
		///INT / NOT NULL
		/// </summary>
		public int CITO		
        { 
			get { return (int)_values[(int)Fld.CITO]; }
			set { SetVal((int)Fld.CITO, value); }
        }

		/// <summary>
		///FILE_COUNT_VISIBLE
		///Количество файлов с учтом фильтрации прав
		///INT / NOT NULL
		/// </summary>
		public int FILE_COUNT_VISIBLE		
        { 
			get { return (int)_values[(int)Fld.FILE_COUNT_VISIBLE]; }
			set { SetVal((int)Fld.FILE_COUNT_VISIBLE, value); }
        }

		/// <summary>
		///NOTHARDCOPY
		///Признак того, что без бумажного варианта
		///INT / NOT NULL
		/// </summary>
		public int NOTHARDCOPY		
        { 
			get { return (int)_values[(int)Fld.NOTHARDCOPY]; }
			set { SetVal((int)Fld.NOTHARDCOPY, value); }
        }

		/// <summary>
		///FREE_NUM_SEARCH
		///Нормализованный входной номер для поиска по документам (без \ - / и , . ! ? / пробелов, в верхнем регистре)
		///VARCHAR(32) / NOT NULL
		/// </summary>
		public string FREE_NUM_SEARCH		
        { 
			get { return (string)_values[(int)Fld.FREE_NUM_SEARCH]; }
			set { SetVal((int)Fld.FREE_NUM_SEARCH, value); }
        }

		/// <summary>
		///FREE_NUM
		///Произвольный входящий номер документа в произвольном формате
		///VARCHAR(32) / NULL
		/// </summary>
		public string FREE_NUM		
        { 
			get { return (string)_values[(int)Fld.FREE_NUM]; }
			set { SetVal((int)Fld.FREE_NUM, value); }
        }

		/// <summary>
		///ORDER_NUM
		///Числовая часть входящего номера документа
		///INT / NOT NULL
		/// </summary>
		public int ORDER_NUM		
        { 
			get { return (int)_values[(int)Fld.ORDER_NUM]; }
			set { SetVal((int)Fld.ORDER_NUM, value); }
        }

		/// <summary>
		///DUE_CARD_REG
		///Регистратор, сформировавший входящий номер документа
		///VARCHAR(16) / NULL
		/// </summary>
		public string DUE_CARD_REG		
        { 
			get { return (string)_values[(int)Fld.DUE_CARD_REG]; }
			set { SetVal((int)Fld.DUE_CARD_REG, value); }
        }

		/// <summary>
		///ACCESS_MODE
		///Режим проверки прав при работе с документом (Бит 0: Доступен только автору)
		///INT / NOT NULL
		/// </summary>
		public int ACCESS_MODE		
        { 
			// The summary gives bit 0 as the author-only flag, so test bits with a mask rather
			// than comparing the whole value.
			get { return (int)_values[(int)Fld.ACCESS_MODE]; }
			set { SetVal((int)Fld.ACCESS_MODE, value); }
        }

		/// <summary>
		///E_DOCUMENT
		///Признак наличия электронного документа (1)
		///INT / NULL
		/// </summary>
		public int? E_DOCUMENT		
        { 
			get { return (int?)_values[(int)Fld.E_DOCUMENT]; }
			set { SetVal((int)Fld.E_DOCUMENT, value); }
        }

		/// <summary>
		///OTHER_WHO
		///Признак наличия авторов отличных от INS_WHO
		///INT / NULL
		/// </summary>
		public int? OTHER_WHO		
        { 
			get { return (int?)_values[(int)Fld.OTHER_WHO]; }
			// Empty private setter: the flag can be read here but not changed.
			private set { }
        }

		/// <summary>
		///SENDER_NUM
		///Номер у отправителя
		///VARCHAR(32) / NULL
		/// </summary>
		public string SENDER_NUM		
        { 
			get { return (string)_values[(int)Fld.SENDER_NUM]; }
			set { SetVal((int)Fld.SENDER_NUM, value); }
        }

		/// <summary>
		///EDIT_REASON
		///Причина редактирования карточки
		///VARCHAR(128) / NULL
		/// </summary>
		public string EDIT_REASON		
        { 
			get { return (string)_values[(int)Fld.EDIT_REASON]; }
			set { SetVal((int)Fld.EDIT_REASON, value); }
        }

		/// <summary>
		///ISN_DOCVID
		///Вид документа (из класификатора справочника [DOCVID_CL])
		///INT / NOT NULL
		/// </summary>
		public long ISN_DOCVID		
        { 
			get { return (long)_values[(int)Fld.ISN_DOCVID]; }
			set { SetVal((int)Fld.ISN_DOCVID, value); }
        }

		/// <summary>
		///ISREPEAT
		///Признак того, что это дубликат документа с учетом регистратора
		///INT / NULL
		/// </summary>
		public int? ISREPEAT		
        { 
			get { return (int?)_values[(int)Fld.ISREPEAT]; }
			set { SetVal((int)Fld.ISREPEAT, value); }
        }

		/// <summary>
		///FREE_NUM_SORT
		///Сортировка для входящих номеров в произвольном формате
		///VARCHAR(32) / NULL
		/// </summary>
		public string FREE_NUM_SORT		
        { 
			get { return (string)_values[(int)Fld.FREE_NUM_SORT]; }
			set { SetVal((int)Fld.FREE_NUM_SORT, value); }
        }

		/// <summary>
		///DELETED
		///Признак того, что карточка удалена (1)
		///INT / NULL
		/// </summary>
		public int? DELETED		
        { 
			get { return (int?)_values[(int)Fld.DELETED]; }
			// Empty private setter: the deletion flag cannot be set through this entity.
			private set { }
        }

		/// <summary>
		///RECEIPT_DATE
		///Дата поступления
		///DATE / NULL
		/// </summary>
		public DateTime? RECEIPT_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.RECEIPT_DATE]; }
			set { SetVal((int)Fld.RECEIPT_DATE, value); }
        }

        /// <summary>
        /// Child lists are read through the string indexer, not from _values by Fld position; the
        /// key must match the property name exactly. The cast fails if the stored object is not a
        /// List of this type.
        /// </summary>
        public List<DOC_WHO_Entity> DOC_WHO_List
        {
            get { return (List<DOC_WHO_Entity>)this["DOC_WHO_List"]; }
        }

        public List<DOC_EXE_Entity> DOC_EXE_List
        {
            get { return (List<DOC_EXE_Entity>)this["DOC_EXE_List"]; }
        }

        public List<REF_CORRESP_Entity> REF_CORRESP_List
        {
            get { return (List<REF_CORRESP_Entity>)this["REF_CORRESP_List"]; }
        }

        public List<DOC_SIGN_Entity> DOC_SIGN_List
        {
            get { return (List<DOC_SIGN_Entity>)this["DOC_SIGN_List"]; }
        }

        public List<REF_LETTER_Entity> REF_LETTER_List
        {
            get { return (List<REF_LETTER_Entity>)this["REF_LETTER_List"]; }
        }

        public List<REF_VISA_Entity> REF_VISA_List
        {
            get { return (List<REF_VISA_Entity>)this["REF_VISA_List"]; }
        }

        public List<REF_SOISP_Entity> REF_SOISP_List
        {
            get { return (List<REF_SOISP_Entity>)this["REF_SOISP_List"]; }
        }

        public List<REF_SEND_Entity> REF_SEND_List
        {
            get { return (List<REF_SEND_Entity>)this["REF_SEND_List"]; }
        }

        public List<REF_ACCESS_CARD_Entity> REF_ACCESS_CARD_List
        {
            get { return (List<REF_ACCESS_CARD_Entity>)this["REF_ACCESS_CARD_List"]; }
        }

        public List<REF_LINK_Entity> REF_LINK_List
        {
            get { return (List<REF_LINK_Entity>)this["REF_LINK_List"]; }
        }

        public List<REF_RUBRIC_Entity> REF_RUBRIC_List
        {
            get { return (List<REF_RUBRIC_Entity>)this["REF_RUBRIC_List"]; }
        }

        public List<ACQUAINTANCE_Entity> ACQUAINTANCE_List
        {
            get { return (List<ACQUAINTANCE_Entity>)this["ACQUAINTANCE_List"]; }
        }

        public List<JOURNAL_Entity> JOURNAL_List
        {
            get { return (List<JOURNAL_Entity>)this["JOURNAL_List"]; }
        }

        public List<FORWARD_Entity> FORWARD_List
        {
            get { return (List<FORWARD_Entity>)this["FORWARD_List"]; }
        }

        public List<AR_RC_VALUE_Entity> AR_RC_VALUE_List
        {
            get { return (List<AR_RC_VALUE_Entity>)this["AR_RC_VALUE_List"]; }
        }

        public List<REF_FILE_Entity> REF_FILE_List
        {
            get { return (List<REF_FILE_Entity>)this["REF_FILE_List"]; }
        }
        #endregion
        #region CARD_REG
        public DEPARTMENT_Ref CARD_REG_Ref
        {
            get
            {
                // Like the other references, this one returns null when DUE_CARD_REG
                // (VARCHAR(16) NULL) is null.
                return (DUE_CARD_REG == null ? null : new DEPARTMENT_Ref(DUE_CARD_REG));
            }
        }
        #endregion // CARD_REG



        /// <summary>
        /// Like the other child lists, read by string key. SEV_REPORT_List has no entry in Fld.
        /// </summary>
        public List<SEV_REPORT_Entity> SEV_REPORT_List
		{get{ 
				return (List<SEV_REPORT_Entity>)this["SEV_REPORT_List"]  ;
		}}
		
		/// <summary>
		/// Slot positions in _values. Numbering starts at 2, so positions 0 and 1 are not used by
		/// these fields. Positions must stay unique and match the storage layout.
		/// </summary>
		private enum Fld
        {
            ISN_DOC = 2,
			KIND_DOC = 3,
			DUE_DOCGROUP = 4,
			DOC_DATE = 5,
			DOC_YEAR = 6,
			SECURLEVEL = 7,
			ISN_CARD_REG = 8,
			ISN_CABINET_REG = 9,
			ISN_NOMENC = 10,
			ADRESS_FLAG = 11,
			CONSISTS = 12,
			SPECIMEN = 13,
			NOTE = 14,
			ANNOTAT = 15,
			PLAN_DATE = 16,
			FACT_DATE = 17,
			DELTA_DATE = 18,
			ISCOLLECTIVE = 19,
			ISN_DELIVERY = 20,
			INS_DATE = 21,
			FILE_COUNT = 22,
			INS_WHO = 23,
			DUE_PERSON_EXE = 24,
			CONTROL_STATE = 25,
			ANONIM = 26,
			TEL_NUM = 27,
			CITO = 28,
			FILE_COUNT_VISIBLE = 29,
			NOTHARDCOPY = 30,
			FREE_NUM_SEARCH = 31,
			FREE_NUM = 32,
			ORDER_NUM = 33,
			DUE_CARD_REG = 34,
			ACCESS_MODE = 35,
			E_DOCUMENT = 36,
			OTHER_WHO = 37,
			SENDER_NUM = 38,
			EDIT_REASON = 39,
			ISN_DOCVID = 40,
			ISREPEAT = 41,
			FREE_NUM_SORT = 42,
			DELETED = 43,
			RECEIPT_DATE = 44,
			/// <summary>
			/// The list entries keep their positions after the scalar fields even though the list
			/// getters use string keys.
			/// </summary>
			DOC_WHO_List = 45,
			DOC_EXE_List = 46,
			REF_CORRESP_List = 47,
			DOC_SIGN_List = 48,
			REF_LETTER_List = 49,
			REF_VISA_List = 50,
			REF_SOISP_List = 51,
			REF_SEND_List = 52,
			REF_ACCESS_CARD_List = 53,
			REF_LINK_List = 54,
			REF_RUBRIC_List = 55,
			ACQUAINTANCE_List = 56,
			JOURNAL_List = 57,
			FORWARD_List = 58,
			AR_RC_VALUE_List = 59,
			REF_FILE_List = 60,
		}
	}
}
