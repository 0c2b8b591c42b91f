namespace Briraria.Delo96.Api.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Briraria.Delo.Common;
    
    /// <summary>
    /// Ключ записи в ORGANIZ_CL
    /// </summary>
    [Serializable]
    public class ORGANIZ_CL_Ref : EntityDueRef< ORGANIZ_CL_Entity >
    {
    	/// <summary>
    	/// Wraps the internal code (DUE) string as the record key; the key is a string, not a
    	/// number as in most other entities.
    	/// </summary>
    	public ORGANIZ_CL_Ref(string DUE) : base(DUE) {}
    	
    	/// <summary>
		/// Внутренний код
		/// </summary>
    	public string DUE { get { return Value; } }
    }
    
    /// <summary>
    /// Организации
    /// </summary>
    [Serializable]
    public class ORGANIZ_CL_Entity : ClassifTree
    {
        #region Ссылки

        /// <summary>
        /// Ссылка на запись в ORGANIZ_CL
        /// </summary>
        public override EntityBaseRef Ref { get { return new ORGANIZ_CL_Ref(DUE); } }
        
		/// <summary>
        /// Ссылка на запись в родительской таблице иерархического классификатора
        /// </summary>
        public override EntityBaseRef ParentRef
        { 
            // Yields null for a root organisation, so callers walking up the tree must stop on
            // null rather than expect a reference.
            get
            {
                if( PARENT_DUE != null ) return new ORGANIZ_CL_Ref( PARENT_DUE );
                return null;
            }
        }

		/// <summary>Ссылка на категорию адреса</summary>
		public ADDR_CATEGORY_CL_Ref ADDR_CATEGORY_Ref
		{
			// Null when no address category is set; a reference is built only from a present
			// value.
			get
			{
				if( ISN_ADDR_CATEGORY.HasValue ) return new ADDR_CATEGORY_CL_Ref( ISN_ADDR_CATEGORY.Value );
				return null;
			}
		}

		/// <summary>Ссылка на тип организации</summary>
		public ORG_TYPE_CL_Ref ORGANIZ_TYPE_Ref
		{
			// Null when no organisation type is set; the reference points into ORG_TYPE_CL by its
			// numeric key.
			get
			{
				if( ISN_ORGANIZ_TYPE.HasValue ) return new ORG_TYPE_CL_Ref( ISN_ORGANIZ_TYPE.Value );
				return null;
			}
		}

		/// <summary>
		/// Organisations have no owner record; they stand on their own in the classifier tree.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return null; } }

        #endregion

		/// <summary>
		/// The numbers are slot positions in the value array and must match the indices the getters
		/// read; slots below 13 are left to the base classifier tree. Renumbering one entry without
		/// the getter sends reads and writes to different slots.
		/// </summary>
		private enum Fld
		{
			/// <summary>Строка поиска (CLASSIF_NAME|DUE)</summary>
			CLASSIF_NAME_SEARCH = 13,
			/// <summary>Город</summary>
			CITY = 14,
			/// <summary>Адрес</summary>
			ADDRESS = 15,
			/// <summary>Искусственный ключ записи из классификатора регионов</summary>
			ISN_REGION = 16,
			/// <summary>ИНН</summary>
			INN = 17,
			/// <summary>Искусственный ключ записи в категории адреса</summary>
			ISN_ADDR_CATEGORY = 18,
			/// <summary>Искусственный ключ записи в типе организации</summary>
			ISN_ORGANIZ_TYPE = 19,
			/// <summary>Социальный код региона</summary>
			DUE_REGION = 20,
			/// <summary>Код</summary>
			CODE = 21,
			/// <summary>Сертификат</summary>
			SERTIFICAT = 22,
			/// <summary>Юридический адрес</summary>
			LAW_ADRESS = 23,
			/// <summary>ОКОНХ код</summary>
			OKONH = 24,
			/// <summary>ОКПО код</summary>
			OKPO = 25,
			/// <summary>Новая запись (1)?</summary>
			NEW_RECORD = 26,
			/// <summary>Рассылать почту всем?</summary>
			MAIL_FOR_ALL = 27,
			/// <summary>Индекс</summary>
			ZIPCODE = 28,
			/// <summary>Полное наименование</summary>
			FULLNAME = 29,
			/// <summary>ОГРН</summary>
			OGRN = 30,
			/// <summary>Дата создания</summary>
			INS_DATE = 31,
			/// <summary>Дата последнего обновления</summary>
			UPD_DATE = 32,
			/// <summary>Вставил</summary>
			INS_WHO = 33,
			/// <summary>Обновил</summary>
			UPD_WHO = 34,
			/// <summary>Срок исполнения поручения (от)</summary>
			TERM_EXEC = 35,
			/// <summary>Срок исполнения поручения (до)</summary>
			TERM_EXEC_TYPE = 36,
			/// <summary>Группа учетного номера</summary>
			ISN_GROUP_INVENTORY = 37,
			/// <summary>Список контактов</summary>
			CONTACT_List = 38,
			/// <summary>Список реквизитов банка</summary>
			BANK_RECVISIT_List = 39,
			/// <summary>Список значений доп реквизитов организации</summary>
			AR_ORGANIZ_VALUE_List = 40,
			/// <summary>Список привязок к корзинам</summary>
			CLASSIF_ITEM_TAG_List = 41,
			/// <summary>Список адресов</summary>
			ADDRESS_List = 42,
		}

		/// <summary>Строка поиска (CLASSIF_NAME|DUE)</summary>
		public string CLASSIF_NAME_SEARCH { get { return (string)_values[ 13 ]; } set { SetVal( (int)Fld.CLASSIF_NAME_SEARCH, value ); } }

		/// <summary>Город</summary>
		public string CITY { get { return (string)_values[ 14 ]; } set { SetVal( (int)Fld.CITY, value ); } }

		/// <summary>Адрес</summary>
		public string ADDRESS { get { return (string)_values[ 15 ]; } set { SetVal( (int)Fld.ADDRESS, value ); } }

		/// <summary>Искусственный ключ записи из классификатора регионов</summary>
		public long? ISN_REGION { get { return (long?)_values[ 16 ]; } }

		/// <summary>ИНН</summary>
		public string INN { get { return (string)_values[ 17 ]; } set { SetVal( (int)Fld.INN, value ); } }

		/// <summary>Искусственный ключ записи в категории адреса</summary>
		public long? ISN_ADDR_CATEGORY { get { return (long?)_values[ 18 ]; } set { SetVal( (int)Fld.ISN_ADDR_CATEGORY, value ); } }

		/// <summary>Искусственный ключ записи в типе организации</summary>
		public long? ISN_ORGANIZ_TYPE { get { return (long?)_values[ 19 ]; } set { SetVal( (int)Fld.ISN_ORGANIZ_TYPE, value ); } }

		/// <summary>Социальный код региона</summary>
		public string DUE_REGION { get { return (string)_values[ 20 ]; } set { SetVal( (int)Fld.DUE_REGION, value ); } }

		/// <summary>Код</summary>
		public string CODE { get { return (string)_values[ 21 ]; } set { SetVal( (int)Fld.CODE, value ); } }

		/// <summary>Сертификат</summary>
		public string SERTIFICAT { get { return (string)_values[ 22 ]; } set { SetVal( (int)Fld.SERTIFICAT, value ); } }

		/// <summary>Юридический адрес</summary>
		public string LAW_ADRESS { get { return (string)_values[ 23 ]; } set { SetVal( (int)Fld.LAW_ADRESS, value ); } }

		/// <summary>ОКОНХ код</summary>
		public string OKONH { get { return (string)_values[ 24 ]; } set { SetVal( (int)Fld.OKONH, value ); } }

		/// <summary>ОКПО код</summary>
		public string OKPO { get { return (string)_values[ 25 ]; } set { SetVal( (int)Fld.OKPO, value ); } }

		/// <summary>Новая запись (1)?</summary>
		public int NEW_RECORD { get { return (int)_values[ 26 ]; } set { SetVal( (int)Fld.NEW_RECORD, value ); } }

		/// <summary>Рассылать почту всем?</summary>
		public int MAIL_FOR_ALL { get { return (int)_values[ 27 ]; } set { SetVal( (int)Fld.MAIL_FOR_ALL, value ); } }

		/// <summary>Индекс</summary>
		public string ZIPCODE { get { return (string)_values[ 28 ]; } set { SetVal( (int)Fld.ZIPCODE, value ); } }

		/// <summary>Полное наименование</summary>
		public string FULLNAME { get { return (string)_values[ 29 ]; } set { SetVal( (int)Fld.FULLNAME, value ); } }

		/// <summary>ОГРН</summary>
		public string OGRN { get { return (string)_values[ 30 ]; } set { SetVal( (int)Fld.OGRN, value ); } }

		/// <summary>Дата создания</summary>
		public DateTime? INS_DATE { get { return (DateTime?)_values[ 31 ]; } }

		/// <summary>Дата последнего обновления</summary>
		public DateTime? UPD_DATE { get { return (DateTime?)_values[ 32 ]; } }

		/// <summary>Вставил</summary>
		public long? INS_WHO { get { return (long?)_values[ 33 ]; } }

		/// <summary>Обновил</summary>
		public long? UPD_WHO { get { return (long?)_values[ 34 ]; } }

		/// <summary>Срок исполнения поручения (от)</summary>
		public int? TERM_EXEC { get { return (int?)_values[ 35 ]; } set { SetVal( (int)Fld.TERM_EXEC, value ); } }

		/// <summary>Срок исполнения поручения (до)</summary>
		public int? TERM_EXEC_TYPE { get { return (int?)_values[ 36 ]; } set { SetVal( (int)Fld.TERM_EXEC_TYPE, value ); } }

		/// <summary>Группа учетного номера</summary>
		public long? ISN_GROUP_INVENTORY { get { return (long?)_values[ 37 ]; } set { SetVal( (int)Fld.ISN_GROUP_INVENTORY, value ); } }

		/// <summary>Список контактов</summary>
		public List<CONTACT_Entity> CONTACT_List { get { return (List<CONTACT_Entity>)this[ "CONTACT_List" ]; } }

		/// <summary>Список реквизитов банка</summary>
		public List<BANK_RECVISIT_Entity> BANK_RECVISIT_List { get { return (List<BANK_RECVISIT_Entity>)this[ "BANK_RECVISIT_List" ]; } }

		/// <summary>Список значений доп реквизитов организации</summary>
		public List<AR_ORGANIZ_VALUE_Entity> AR_ORGANIZ_VALUE_List { get { return (List<AR_ORGANIZ_VALUE_Entity>)this[ "AR_ORGANIZ_VALUE_List" ]; } }

		/// <summary>Список привязок к корзинам</summary>
		public List<CLASSIF_ITEM_TAG_Entity> CLASSIF_ITEM_TAG_List { get { return (List<CLASSIF_ITEM_TAG_Entity>)this[ "CLASSIF_ITEM_TAG_List" ]; } }

		/// <summary>Список адресов</summary>
		public List<ADDRESS_Entity> ADDRESS_List { get { return (List<ADDRESS_Entity>)this[ "ADDRESS_List" ]; } }

		/// <summary>
		/// Built from the string DUE_REGION, not from the numeric ISN_REGION; null when DUE_REGION
		/// is unset.
		/// </summary>
		public REGION_CL_Ref REGION_Ref
		{
			get
			{
				if( DUE_REGION != null ) return new REGION_CL_Ref( DUE_REGION );
				return null;
			}
		}
		
		/// <summary>"Особый" контакт. Контакт с <see cref="CONTACT_Entity.ORDERNUM"/> = 0</summary>
		public CONTACT_Entity SpecContact {
			// Single throws InvalidOperationException both for no match and for more than one
			// match, so the catch cannot tell which case happened by itself.
			get {	// Порождает исключение, если таких заипсей нет, или их больше одной
				try {
					return CONTACT_List.Single( c => c.ORDERNUM == 0 ); }
				catch( InvalidOperationException ex ) {
					// The second scan over the list decides which message to give: any zero
					// contact found means there were several, otherwise there were none. Either
					// way the original exception is kept as the inner one.
					if (CONTACT_List.Any( c => c.ORDERNUM == 0 )) {
						throw new InvalidOperationException (
								string.Format( "В организации (внутренний код {0}) более одного нулевого контакта.", DUE ?? "null" ),
								ex ); }
					else
						throw new InvalidOperationException (
								string.Format( "В организации (внутренний код {0}) отсутствует нулевой контакт.", DUE ?? "null" ),
								ex ); } } }
    }
}
