/*
 * Exposes named system settings as typed properties over a list of USER_PARMS_Entity rows handed
 * to the base class. Each getter reads one setting by its key string through the base ParmAs<T>.
 * Writable properties store through SetVal, except three booleans that use SetYesNoVal. The two
 * overridden checks throw when given a null row, but for a row whose group is not -99 they only
 * log a warning and return. Only two getters add logic of their own: INDEXKIND substitutes
 * "lucene" for a null value and lower-cases the result, so "ES" becomes "es", and MAIL_EXTENTION
 * always throws.
 */
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class SYSTEM_PARMS_Helper : XXX_PARMS_Helper
	{
		/// <summary>
		/// Keeps no state of its own. The list goes straight to the base constructor, and every
		/// getter and setter below works against it.
		/// </summary>
		public SYSTEM_PARMS_Helper( List<USER_PARMS_Entity> parms )
			: base( parms )
		{
		}

		/// <summary>
		/// Overrides a base-class check that receives the looked-up row together with the requested
		/// name, so messages can quote the name.
		/// </summary>
		protected override void TestUserParmForRead( USER_PARMS_Entity userParm, string parmName )
		{
			// A null row is fatal here: AppTrace.Err builds an exception with the name put into
			// {0}, and the code throws it.
			if( userParm == null )
				throw AppTrace.Err( "Запрошен неизвестный системный параметр: {0}", parmName );

			// GetValueOrDefault turns a missing PARM_GROUP into 0, so a row with no group also
			// gets the warning. The method then returns without throwing.
			if( userParm.PARM_GROUP.GetValueOrDefault() != -99 )
				AppTrace.Warn( "Запрошеный параметр не является системным: {0}", parmName );
		}

		/// <summary>
		/// Mirror of the read check, with its own error text for the null case.
		/// </summary>
		protected override void TestUserParmForWrite( USER_PARMS_Entity userParm, string parmName )
		{
			if( userParm == null )
				throw AppTrace.Err( "Устанавливается неизвестный системный параметр: {0}", parmName );

			// Uses the same group test as the read check, and the warning text is the same too. A
			// non-system row passes after logging, so this check does not block the write.
			if( userParm.PARM_GROUP.GetValueOrDefault() != -99 )
				AppTrace.Warn( "Запрошеный параметр не является системным: {0}", parmName );
		}

		// ==========================================================================================
		public int RcControlRule { get { return ParmAs<int>( "RC_CTRL" ); } }
		/// <summary>
		/// RcControlRule and RcAbsoluteControl have no setters, so these properties cannot change
		/// them.
		/// </summary>
		public int RcAbsoluteControl { get { return ParmAs<int>( "RC_CTRL_ABS" ); } }
		public bool SelfVisaSign
		{
			get { return ParmAs<bool>( "VS_SELF" ); }
			// The setter passes the same key literal that the getter reads. When renaming a key,
			// change both strings together, here and in every read-write pair below.
			set { SetVal( "VS_SELF", value ); }
		}
		public bool ChangePass
		{
			get { return ParmAs<bool>( "CHANGE_PASS" ); }
			set { SetVal( "CHANGE_PASS", value ); }
		}
		/// <summary>
		/// Password policy settings run from PASS_MINLEN to PASS_DATE. Among them only PASS_LIST
		/// has a setter.
		/// </summary>
		public int PASS_MINLEN { get { return ParmAs<int>( "PASS_MINLEN" ); } }
		public int PASS_ALF { get { return ParmAs<int>( "PASS_ALF" ); } }
		public bool PASS_CASE { get { return ParmAs<bool>( "PASS_CASE" ); } }
		public int PASS_NUM { get { return ParmAs<int>( "PASS_NUM" ); } }
		public int PASS_SPEC { get { return ParmAs<int>( "PASS_SPEC" ); } }
		public bool PASS_LIST
		{
			get { return ParmAs<bool>( "PASS_LIST" ); }
			set { SetVal( "PASS_LIST", value ); }
		}
		public bool PASS_LIST_SUBSTR { get { return ParmAs<bool>( "PASS_LIST_SUBSTR" ); } }
		public int PASS_OLD { get { return ParmAs<int>( "PASS_OLD" ); } }
		public int PASS_DATE { get { return ParmAs<int>( "PASS_DATE" ); } }
		/// <summary>
		/// EdmsName and EdmsParm return whatever ParmAs gives. No default is applied, unlike
		/// INDEXKIND.
		/// </summary>
		public string EdmsName { get { return ParmAs<string>( "EDMSNAME" ); } }
		public string EdmsParm { get { return ParmAs<string>( "EDMSPARM" ); } }
		public bool ConstrainDeloList { get { return ParmAs<bool>( "CONSTRAIN_DELO_LIST" ); } }
		public int DB_CLOSED { get { return ParmAs<int>( "DB_CLOSED" ); } }
		/// <summary>
		/// DIADOC and EMAIL delivery ids use plain long, like SEV, MEDO and VIPNET further down.
		/// </summary>
		public long DIADOC_ISN_DELIVERY { get { return ParmAs<long>( "DIADOC_ISN_DELIVERY" ); } }
		public long EMAIL_ISN_DELIVERY { get { return ParmAs<long>( "EMAIL_ISN_DELIVERY" ); } }
		public string GATEPATH { get { return ParmAs<string>( "GATEPATH" ); } }
		public string STORAGEPATH { get { return ParmAs<string>( "STORAGEPATH" ); } }
		public string DIRECTSTORAGE { get { return ParmAs<string>( "DIRECTSTORAGE" ); } }
		public int MAX_FILESIZE { get { return ParmAs<int>( "MAX_FILESIZE" ); } }

		/// <summary>
		/// Reads the same RESOLUTION_REPLY_PROTECTED key as the property below but has no setter.
		/// The attribute makes the compiler warn callers toward that property.
		/// </summary>
		[System.Obsolete( "Нужно использовать свойство RESOLUTION_REPLY_PROTECTED." )]
		public bool ResolutionReplyProtected { get { return ParmAs<bool>( "RESOLUTION_REPLY_PROTECTED" ); } }

		public bool RESOLUTION_REPLY_PROTECTED
		{
			get { return ParmAs<bool>( "RESOLUTION_REPLY_PROTECTED" ); }
			set { SetVal( "RESOLUTION_REPLY_PROTECTED", value ); }
		}

		public bool REPLY_CTRL_RESOLUTION_PROTECTED
		{
			get { return ParmAs<bool>( "REPLY_CTRL_RESOLUTION_PROTECTED" ); }
			set { SetVal( "REPLY_CTRL_RESOLUTION_PROTECTED", value ); }
		}

		public bool ResolutionReplyDeleteProtected
		{
			get { return ParmAs<bool>( "RESOLUTION_REPLY_DELETE_PROTECTED" ); }
			set { SetVal( "RESOLUTION_REPLY_DELETE_PROTECTED", value ); }
		}

		// Форматный контроль задач
		public bool RES_PLAN_MORE_PARENT
		{
			get { return ParmAs<bool>( "RES_PLAN_MORE_PARENT" ); }
			set { SetVal( "RES_PLAN_MORE_PARENT", value ); }
		}

		public bool RES_DATE_LESS_PARENT
		{
			get { return ParmAs<bool>( "RES_DATE_LESS_PARENT" ); }
			set { SetVal( "RES_DATE_LESS_PARENT", value ); }
		}

		/// <summary>
		/// The stage settings are strings, while the group setting below is typed int?.
		/// </summary>
		public string PrjStageFileProtected
		{
			get { return ParmAs<string>( "PRJ_STAGE_FILE_PROTECTED" ); }
			set { SetVal( "PRJ_STAGE_FILE_PROTECTED", value ); }
		}

		public int? PRJ_GROUP_FILE_PROTECTED
		{
			// The getter asks for int?. The setter hands the nullable value to SetVal unchanged,
			// null included.
			get { return ParmAs<int?>( "PRJ_GROUP_FILE_PROTECTED" ); }
			set { SetVal( "PRJ_GROUP_FILE_PROTECTED", value ); }
		}

		public string PrjStageVisaProtected { get { return ParmAs<string>( "PRJ_STAGE_VISA_PROTECTED" ); } }

		public bool PrjVersionProtected
		{
			get { return ParmAs<bool>( "PRJ_VERSION_PROTECTED" ); }
			set { SetVal( "PRJ_VERSION_PROTECTED", value ); }
		}

		public string PrjStageSignProtected { get { return ParmAs<string>( "PRJ_STAGE_SIGN_PROTECTED" ); } }

		/// <summary>
		/// The property name differs from its key PRJ_REGTODAY_LIMIT, so search by the key when
		/// tracing where the setting is used.
		/// </summary>
		public string PrjRegLimit
		{
			get { return ParmAs<string>( "PRJ_REGTODAY_LIMIT" ); }
			set { SetVal( "PRJ_REGTODAY_LIMIT", value ); }
		}

		/// <summary>
		/// The key is PRJ_VISA_PROTECTED even though the property is named VisaSignProtected.
		/// </summary>
		public bool VisaSignProtected
		{
			get { return ParmAs<bool>( "PRJ_VISA_PROTECTED" ); }
			set { SetVal( "PRJ_VISA_PROTECTED", value ); }
		}
		public bool PRJ_BLOCK_DELETED_NUMBERS
		{
			get { return ParmAs<bool>( "PRJ_BLOCK_DELETED_NUMBERS" ); }
			set { SetVal( "PRJ_BLOCK_DELETED_NUMBERS", value ); }
		}

		public int REG_UNIT { get { return ParmAs<int>( "REG_UNIT" ); } }
		public int REG_PERIOD { get { return ParmAs<int>( "REG_PERIOD" ); } }
		public long SEV_ISN_DELIVERY { get { return ParmAs<long>( "SEV_ISN_DELIVERY" ); } }
		public string SEV_ROOT_DIR { get { return ParmAs<string>( "SEV_ROOT_DIR" ); } }

		/// <summary>
		/// The EPVV, ASPSD, SDS and LK delivery ids are read as long?, unlike the plain long ids of
		/// the other channels.
		/// </summary>
		public long? EPVV_ISN_DELIVERY { get { return ParmAs<long?>( "EPVV_ISN_DELIVERY" ); } }

		public long? ASPSD_ISN_DELIVERY { get { return ParmAs<long?>( "ASPSD_ISN_DELIVERY" ); } }

		public long? SDS_ISN_DELIVERY { get { return ParmAs<long?>( "SDS_ISN_DELIVERY" ); } }

		public long? LK_ISN_DELIVERY { get { return ParmAs<long?>( "LK_ISN_DELIVERY" ); } }

		public bool REP_SELF
		{
			get { return ParmAs<bool>( "REP_SELF" ); }
			set { SetVal( "REP_SELF", value ); }
		}

		// Идентификатор канала доставки МЭДО (ISN_DELIVERY)
		public long MEDO_ISN_DELIVERY { get { return ParmAs<long>( "MEDO_ISN_DELIVERY" ); } }

		// Идентификатор канала доставки ViPNet (ISN_DELIVERY)
		public long VIPNET_ISN_DELIVERY { get { return ParmAs<long>( "VIPNET_ISN_DELIVERY" ); } }

		// Тип поискового индекса.
		// Допустимые значения: lucene (по умолчанию), es (elastic + microsoft query language)
		public string INDEXKIND { get { return ( ParmAs<string>( "INDEXKIND" ) ?? "lucene" ).ToLower(); } }

		/// <summary>
		/// Typed int?, like PRJ_GROUP_FILE_PROTECTED, rather than the plain int used by most
		/// numeric settings.
		/// </summary>
		public int? INDEXTIMEOUT { get { return ParmAs<int?>( "INDEXTIMEOUT" ); } }

		public string INDEX_URL { get { return ParmAs<string>( "INDEX_URL" ); } }

		//параметр регулирует настройки шардинг сервисов электронного поиска
		//формат параметра: RU:http://es-ru.example,ShardTags:Unit1|Unit2;;CN:http://es-cn.example,ShardTags:Unit1|Unit2
		public string ES_SETTINGS { get { return ParmAs<string>( "ES_SETTINGS" ); } }

		// Настройки Сервера приложений
		public string APPSRV_CRYPTO_ACTIVEX { get { return ParmAs<string>( "APPSRV_CRYPTO_ACTIVEX" ); } }
		public string APPSRV_CRYPTO_INITSTR { get { return ParmAs<string>( "APPSRV_CRYPTO_INITSTR" ); } }
		public string APPSRV_PKI_ACTIVEX { get { return ParmAs<string>( "APPSRV_PKI_ACTIVEX" ); } }
		public string APPSRV_PKI_INITSTR { get { return ParmAs<string>( "APPSRV_PKI_INITSTR" ); } }

		public string CERT_APPSRV_STORES { get { return ParmAs<string>( "CERT_APPSRV_STORES" ); } }
		/// <summary>
		/// The key is a Cyrillic phrase with a space, not an identifier in the style of the other
		/// keys, so it has to match exactly as written.
		/// </summary>
		public string ApplicationServer { get { return ParmAs<string>( "СЕРВЕР ПРИЛОЖЕНИЙ" ); } }

		/// <summary>
		/// The key contains a dot. The MAIL_EXTENTION property below no longer reads any key.
		/// </summary>
		public string MAIL_EXTENTION_ORDER { get { return ParmAs<string>( "MAIL_EXTENTION.ORDER" ); } }

		/// <summary>
		/// Every read throws NotImplementedException, with a message saying the setting is no
		/// longer supported. The bare Obsolete attribute only warns at compile time, so the failure
		/// shows up at run time.
		/// </summary>
		[System.Obsolete]
		public string MAIL_EXTENTION { get { throw new System.NotImplementedException( "Параметр \"MAIL_EXTENTION\" больше не поддерживается" ); } }

		public string MAIL_INPUTS { get { return ParmAs<string>( "MAIL_INPUTS" ); } }
		public string MAIL_OUTPUTS { get { return ParmAs<string>( "MAIL_OUTPUTS" ); } }

		// Конвертирование документов перед скачиванием или открытием
		public bool CONVERTER_USE
		{
			get { return ParmAs<bool>( "CONVERTER_USE" ); }
			set { SetVal( "CONVERTER_USE", value ); }
		}

		public bool APP_SHEDULER
		{
			get { return ParmAs<bool>( "APP_SHEDULER" ); }
			// Unlike most bool setters here, this one stores through SetYesNoVal instead of
			// SetVal. The getter still reads with ParmAs<bool>.
			set { SetYesNoVal( "APP_SHEDULER", value ); }

		}

		public string CONVERTER_INPUT_DIR
		{
			get { return ParmAs<string>( "CONVERTER_INPUT_DIR" ); }
			set { SetVal( "CONVERTER_INPUT_DIR", value ); }
		}

		public string CONVERTER_OUTPUT_DIR
		{
			get { return ParmAs<string>( "CONVERTER_OUTPUT_DIR" ); }
			set { SetVal( "CONVERTER_OUTPUT_DIR", value ); }
		}

		public string CONVERTER_TEMP_DIR
		{
			get { return ParmAs<string>( "CONVERTER_TEMP_DIR" ); }
			set { SetVal( "CONVERTER_TEMP_DIR", value ); }
		}

		/// <summary>
		/// SetVal is called in this class with bool, int, int? and string values. This int setter
		/// uses the same path as the directory strings above.
		/// </summary>
		public int CONVERTER_OUTPUT_SIZE
		{
			get { return ParmAs<int>( "CONVERTER_OUTPUT_SIZE" ); }
			set { SetVal( "CONVERTER_OUTPUT_SIZE", value ); }
		}

		// Параметр используется ИнтеграцияМЭДО для указания пути до файлов с шаблонами,
		// переопределяет указанный в ИПС СТОР путь хранения переконвертированных файлов
		public string MEDO_DATADIRSTORAGE
		{
			get { return ParmAs<string>( "MEDO_DATADIRSTORAGE" ); }
			set { SetVal( "MEDO_DATADIRSTORAGE", value ); }
		}

		// Разделы контекстного меню в задачах, через запятую.
		// Доступные варианты:  EVENTS/NEW/FILELINKS/SPEC/VISA/MEDO/SIGN/NOTICE/MESSAGE
		public string CONTEXT_SECTIONS_ENABLED { get { return ParmAs<string>( "CONTEXT_SECTIONS_ENABLED" ); } }
		/// <summary>
		/// Read-only here, while FILE_WITH_EDS_PROTECTED below can also be set.
		/// </summary>
		public bool EDS_DELETE_DENIED { get { return ParmAs<bool>( "EDS_DELETE_DENIED" ); } }

		public bool FILE_WITH_EDS_PROTECTED
		{
			get { return ParmAs<bool>( "FILE_WITH_EDS_PROTECTED" ); }
			set { SetVal( "FILE_WITH_EDS_PROTECTED", value ); }
		}

		public string VIEWPROT
		{
			get { return ParmAs<string>( "VIEWPROT" ); }
			set { SetVal( "VIEWPROT", value ); }
		}

		public bool STRONG_USING_EDS_SIGN { get { return ParmAs<bool>( "STRONG_USING_EDS_SIGN" ); } }

		public int TECH_ADMIN_TYPE { get { return ParmAs<int>( "TECH_ADMIN_TYPE" ); } }

		public bool UNIQ_RUBRIC_CL
		{
			get { return ParmAs<bool>( "UNIQ_RUBRIC_CL" ); }
			// Like APP_SHEDULER, this setter uses SetYesNoVal rather than SetVal.
			set { SetYesNoVal( "UNIQ_RUBRIC_CL", value ); }
		}
		/// <summary>
		/// Named like the numeric delivery ids, but typed string in both directions.
		/// </summary>
		public string EPP_ISN_DELIVERY
		{
			get { return ParmAs<string>( "EPP_ISN_DELIVERY" ); }
			set { SetVal( "EPP_ISN_DELIVERY", value ); }
		}

		public string STREAM_SCAN_URL
		{
			get { return ParmAs<string>( "STREAM_SCAN_URL" ); }
			set { SetVal( "STREAM_SCAN_URL", value ); }
		}

		public bool REG_CHECK_EDIT
		{
			get { return ParmAs<bool>( "REG_CHECK_EDIT" ); }
			// This is the third boolean stored through SetYesNoVal. A new bool setter should pick
			// the same method as the settings it resembles.
			set { SetYesNoVal( "REG_CHECK_EDIT", value ); }
		}

		/// <summary>
		/// Read-only boolean with no setter.
		/// </summary>
		public bool PRJ_RC_SECURLEVEL_CONSIDER { get { return ParmAs<bool>( "PRJ_RC_SECURLEVEL_CONSIDER" ); } }

		// Типы входа, через которые возможен вход в систему на сайте и в задачах. Значения через запятую.
		// Параметр расширяет возможности параметра SUPPORTED_USER_TYPES.
		// Значения параметра: DELO, AD, CERT.
		public string ALLOWED_EXTERNAL_AUTH { get { return ParmAs<string>( "ALLOWED_EXTERNAL_AUTH" ); } }

		// Типы идентификации, поддерживаемые системой, через запятую.
		// Пустое значение или отсутствие параметра - все типы входа
		public string SUPPORTED_USER_TYPES { get { return ParmAs<string>( "SUPPORTED_USER_TYPES" ); } }

		//Формат: http://<хост>:<порт>/priem/ArhDocs.svc. По умолчанию - null.
		public string ARHSTOREURL { get { return ParmAs<string>( "ArhStoreUrl" ); } }

		//Путь к папке для временного размещения файлов папки 1 и 2 при формировании папок для экспорта в архив.
		public string ARHEXPORTPATH { get { return ParmAs<string>( "ArhExportPath" ); } }

		/// <summary>
		/// Отображение полей заполняемых при сканировании в форме просмотра.
		/// </summary>
		public bool STREAMSCAN_FUNCTIONS { get { return ParmAs<bool>( "STREAMSCAN_FUNCTIONS" ); } }

		// HTTP(t) сервер
		public bool EDS_HTTPS
		{
			// Uses the same ParmAs<bool> and SetVal path as the other plain bool settings.
			get { return ParmAs<bool>( "EDS_HTTPS" ); }
			set { SetVal( "EDS_HTTPS", value ); }
		}
	}
}
