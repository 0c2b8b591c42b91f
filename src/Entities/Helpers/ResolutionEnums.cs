namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>
/// Вид записи RESOLUTION (KIND_RESOLUTION): резолюция или поручение.
/// </summary>
public static class KIND_RESOLUTION_Values
{
	/// <summary>Резолюция</summary>
	public const int REZOLUTION = 1;
	/// <summary>Поручение (пункт)</summary>
	public const int ITEM = 2;
}

/// <summary>
/// Подтверждение полномочий контроля (RESOLUTION.ACCEPT_CONTROL).
/// </summary>
public enum ACCEPT_CONTROL_Values
{
	NO = 0,
	YES = 1
}

/// <summary>
/// Признак конфиденциальности (RESOLUTION.CONFIDENTIONAL).
/// </summary>
public enum KIND_CONFIDENTIONAL_Values
{
	NO = 0,
	YES = 1
}

/// <summary>
/// Доступ к файлу резолюции (REF_FILE.ACCESS_MODE), значения как REF_FILE_Entity.ACCESS_MODE_*.
/// </summary>
public enum KIND_ACCESS_Values
{
	/// <summary>Картотечный или простой: списка доступа нет</summary>
	FULL = REF_FILE_Entity.ACCESS_MODE_КартотечныйИлиПростой,
	/// <summary>Фигуранты и список ДЛ</summary>
	LEVEL_EXCEPT = REF_FILE_Entity.ACCESS_MODE_ФигурантыИСписокДЛ,
	/// <summary>Список ДЛ</summary>
	DUE_ONLY = REF_FILE_Entity.ACCESS_MODE_СписокДЛ,
	/// <summary>Строгий: фигуранты и список ДЛ (для ограничительного грифа)</summary>
	CONF_ONLY = REF_FILE_Entity.ACCESS_MODE_Строгий_ФигурантыИСписокДЛ
}
