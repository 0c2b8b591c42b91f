namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>
/// Стадии РКПД (PRJ_RC.PRJ_STAGE), названия см. PRJ_RC_Helper.GetStatusName.
/// </summary>
public static class PrjStage
{
	/// <summary>Создан</summary>
	public const int Projecting = 1;
	/// <summary>Подписан (утверждён)</summary>
	public const int Approved = 5;
	/// <summary>На регистрации</summary>
	public const int ToReg = 7;
	/// <summary>На регистрации, с удалением проекта после регистрации</summary>
	public const int Registering = 8;
	/// <summary>Зарегистрирован</summary>
	public const int Registered = 9;
}

/// <summary>
/// Признак визы или подписи (PRJ_VISA_SIGN.KIND).
/// </summary>
public static class VisaSignKind
{
	/// <summary>Подпись</summary>
	public const int SIGN = 1;
	/// <summary>Виза</summary>
	public const int VISA = 2;
}
