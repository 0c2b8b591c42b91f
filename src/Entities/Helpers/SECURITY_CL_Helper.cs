namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>
/// Значения грифов доступа (SECURITY_CL).
/// </summary>
public static class SECURITY_CL_Helper
{
	/// <summary>SECURITY_CL.CONFIDENTIONAL ограничительного (конфиденциального) грифа</summary>
	public const int CONFIDENTIONAL_RESTRICTIVE = 1;
}
