/*
 * Edit rules for PROLONGATION_REASON_CL_Entity: after the base rights check, the user must also
 * hold the ProlongationReasons tech right, or the save fails with an error.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

public class PROLONGATION_REASON_CL_TRIT : ClassifTRIT<PROLONGATION_REASON_CL_Entity>
{
	public PROLONGATION_REASON_CL_TRIT(PROLONGATION_REASON_CL_Entity entity, PROLONGATION_REASON_CL_Entity original)
		: base(entity, original)
	{
	}

	protected override void VerifyRights()
	{
		base.VerifyRights();
		if (!base.Context.User().Rights.HasTechRight(TechRight.ProlongationReasons))
		{
			throw LogicTrace.Err("Нет права редактирования справочника \"Причины продления сроков исполнения\".");
		}
	}
}
