using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>
/// Состояние отправки адресату (REF_SEND.ISN_REESTR): 0 - не отмечена, положительное значение -
/// реестр, отрицательные - особые отметки.
/// </summary>
public enum SendingState : long
{
	NoMark = 0,
	/// <summary>Готово к отправке, карточка в кабинете реестров</summary>
	ReadyWithCardInReestrCabinet = -2,
	/// <summary>Отправлено без реестра</summary>
	WasSent = -1
}

/// <summary>
/// Вид отправки адресату (REF_SEND.SENDING_TYPE) при функциях ЦБ.
/// </summary>
public enum SendingKind
{
	Fragment = 3
}

/// <summary>
/// Признак удаления записи справочника (DELETED).
/// </summary>
public enum DeleteKind
{
	RECORD_USED_OR_USUAL = 0,
	RECORD_DELETED = 1
}

/// <summary>
/// Вид записи REF_CORRESP (CORRESP_KIND): 1 - корреспондент, 2 - сопроводительный документ.
/// </summary>
public enum KindOfCorresp
{
	Correspondent = 1,
	AccompanyingDoc = 2
}

/// <summary>
/// Те же значения CORRESP_KIND под именами, которые дают им построители РК.
/// </summary>
public enum CORRESP_KIND
{
	AUTHOR = KindOfCorresp.Correspondent,
	ORIGINAL_SENDER = KindOfCorresp.AccompanyingDoc
}

/// <summary>
/// Режим доступа к РК (DOC_RC.ACCESS_MODE).
/// </summary>
public enum KIND_ACCESS_MODE
{
	USUAL = 0,
	CONFIDENTIONAL = 1
}

/// <summary>
/// Вид элемента дерева (IS_NODE): 0 - вершина, 1 - лист.
/// </summary>
public enum NodeState
{
	BRANCH = 0,
	LEAF = 1
}

/// <summary>
/// Признак удержания элемента папки (DOC_FOLDER_ITEM.HOLD).
/// </summary>
public enum Hold
{
	No = 0,
	Yes = 1
}

/// <summary>
/// Признак электронного дела (NOMENKL_CL.E_DOCUMENT).
/// </summary>
public enum E_Document
{
	NO = 0,
	YES = 1
}

/// <summary>
/// Тип файла (REF_FILE.ISN_FILE_TYPE), см. константы REF_FILE_Entity.FILE_TYPE_*.
/// </summary>
public enum REF_FILE_TYPES
{
	MAIN_FILE = REF_FILE_Entity.FILE_TYPE_MAIN,
	PORTION = REF_FILE_Entity.FILE_TYPE_PORTION,
	DRAFT = REF_FILE_Entity.FILE_TYPE_DRAFT
}

/// <summary>
/// Тип записи журнала передачи (JOURNAL.REC_TYPE), как его задают при рассылке копий.
/// </summary>
public static class CopyKind
{
	/// <summary>Пользовательская запись</summary>
	public const int USER = 0;
	/// <summary>Рассылка внутренним адресатам</summary>
	public const int INNER = 1;
}

/// <summary>
/// Тип записи журнала передачи (JOURNAL.REC_TYPE).
/// </summary>
public enum JournalRecordType
{
	USER = 0,
	INNER = 1,
	/// <summary>Отметка о помещении в дело</summary>
	NOMENC = 2,
	/// <summary>Открытие дела по описи в подразделение</summary>
	OPISDEL_DEP_OPEN = 3
}

/// <summary>
/// Строковые значения.
/// </summary>
public static class StringHasValue
{
	/// <summary>Строка не пуста и не состоит из одних пробелов.</summary>
	public static bool HasValue(string value)
	{
		return !string.IsNullOrWhiteSpace(value);
	}
}

/// <summary>
/// Значения справочных полей РК и РКПД.
/// </summary>
public static class EnumReferences
{
	/// <summary>Вид отправки (REF_SEND.SENDING_TYPE): 1 - внешний адресат, 3 - внутренний.</summary>
	public enum SendingType
	{
		SP_NOT = 0,
		SP_OUTER = 1,
		SP_ELEC = 2,
		SP_INNER = 3
	}

	/// <summary>Вид записи визы/подписи проекта (PRJ_VISA_SIGN.KIND): 1 - подпись, 2 - виза.</summary>
	public enum KindPrjVisa
	{
		PODPISANIE = 1,
		VISIROVANIE = 2
	}
}

/// <summary>
/// Связки (LINK_CL.LINK_TYPE, LINK_CL.LINK_DIR).
/// </summary>
public static class LinkConst
{
	public enum TYPES
	{
		DOC2PRJ = 3
	}

	public enum DIRS
	{
		DOC2PRJ = 1
	}
}

/// <summary>
/// Параметры системы (SYS_PARMS).
/// </summary>
public static class SysParams
{
	/// <summary>Имена опций системы, проверяемых IsOptionAvailable.</summary>
	public static class SYS_OPTION
	{
		public const string CB_FUNCTIONS = "CB_FUNCTIONS";
	}
}
