/*
 * Adds no rules to Delo96ApiTRIT; Claim only returns Entity cast to REPORT_CLAIM_Entity.
 */
namespace Briraria.Delo96.Api.Entities;

internal class REPORT_CLAIM_TRIT : Delo96ApiTRIT
{
	public REPORT_CLAIM_Entity Claim => (REPORT_CLAIM_Entity)Entity;

	public REPORT_CLAIM_TRIT(REPORT_CLAIM_Entity entity, REPORT_CLAIM_Entity original)
		: base(entity, original)
	{
	}
}
