namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Режим доступа к файлу при шифровании и расшифровании (REF_FILE.ACCESS_MODE).
/// </summary>
public enum RefFileAccessModeEnum
{
	/// <summary>Доступ по правам картотек (для общего грифа)</summary>
	ACL = 1,
	/// <summary>Доступ фигурантам и списку ДЛ (для конфиденциального грифа)</summary>
	Confidentional = 2
}

/// <summary>
/// Режим доступа к файлу РК (REF_FILE.ACCESS_MODE), см. константы REF_FILE_Entity.ACCESS_MODE_*.
/// </summary>
public enum AccessModeValue
{
	/// <summary>Картотечный или простой</summary>
	BRIRARIA_ACCESS_MODE_PUBLIC = REF_FILE_Entity.ACCESS_MODE_КартотечныйИлиПростой,
	/// <summary>Фигуранты и список ДЛ</summary>
	BRIRARIA_ACCESS_MODE_EXT = REF_FILE_Entity.ACCESS_MODE_ФигурантыИСписокДЛ,
	/// <summary>Список ДЛ</summary>
	BRIRARIA_ACCESS_MODE_EXT_PRIVATE = REF_FILE_Entity.ACCESS_MODE_СписокДЛ,
	/// <summary>Строгий: фигуранты и список ДЛ</summary>
	BRIRARIA_ACCESS_MODE_TO_UNITS_PRIVATE = REF_FILE_Entity.ACCESS_MODE_Строгий_ФигурантыИСписокДЛ,
	/// <summary>Строгий: список ДЛ</summary>
	BRIRARIA_ACCESS_MODE_TO_UNITS = REF_FILE_Entity.ACCESS_MODE_Строгий_СписокДЛ
}

/// <summary>
/// Модель доступа к РК (DOC_RC.ACCESS_MODE).
/// </summary>
public enum DOC_AccessMode
{
	/// <summary>Общий доступ по правам картотек</summary>
	BRIRARIA_ACCESS_MODE_PUBLIC = 0,
	/// <summary>Только фигурантам (конфиденциально)</summary>
	BRIRARIA_ACCESS_MODE_ONLY_USER = 1
}

/// <summary>
/// Признак фиксированной модели доступа группы документов (DOCGROUP_CL.ACCESS_MODE_FIXED).
/// </summary>
public enum AccessModeFixedValue
{
	BRIRARIA_ACCESS_MODE_NOT_FIXED = 0,
	BRIRARIA_ACCESS_MODE_FIXED = 1
}

/// <summary>
/// Значения флагов да/нет.
/// </summary>
public enum C_YES_NO
{
	C_YES_NO_NO = 0,
	C_YES_NO_YES = 1
}

/// <summary>
/// Контрольность РК (DOC_RC.CONTROL_STATE).
/// </summary>
public enum C_CONTROL_TYPE
{
	C_CONTROL_LIGHT = 1,
	C_CONTROL_HARD = 2
}

/// <summary>
/// Тип записи журнала передачи документа (JOURNAL.REC_TYPE).
/// </summary>
public enum JournalRecordTypeEnum
{
	/// <summary>Отметка о передаче</summary>
	DateStore = 0,
	/// <summary>Рассылка</summary>
	Sending = 1,
	/// <summary>Списание в дело</summary>
	Dispatch = 2,
	/// <summary>Уничтожение документа</summary>
	Destruction = 3
}

/// <summary>
/// Состояние документа в картотеке ДЛ (удержание в папках кабинета).
/// </summary>
public enum CardStateEnum
{
	Normal = 0,
	Hold = 1
}
