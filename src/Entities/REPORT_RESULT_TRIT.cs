/*
 * Ties REPORT_RESULT_Entity to Delo96ApiTRIT behavior without adding any rules.
 */
namespace Briraria.Delo96.Api.Entities;

internal class REPORT_RESULT_TRIT : Delo96ApiTRIT
{
	public REPORT_RESULT_TRIT(REPORT_RESULT_Entity entity, REPORT_RESULT_Entity original)
		: base(entity, original)
	{
	}
}
