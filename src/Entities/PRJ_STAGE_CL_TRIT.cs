/*
 * Edit rules for PRJ_STAGE_CL_Entity: after the base rights check, the PrjStage tech right is
 * required, and the empty overrides keep the base deleted and protected validations from running.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

public class PRJ_STAGE_CL_TRIT : ClassifTRIT<PRJ_STAGE_CL_Entity>
{
	public PRJ_STAGE_CL_TRIT(PRJ_STAGE_CL_Entity entity, PRJ_STAGE_CL_Entity original)
		: base(entity, original)
	{
	}

	protected override void VerifyRights()
	{
		base.VerifyRights();
		if (!base.Context.User().Rights.HasTechRight(TechRight.PrjStage))
		{
			throw LogicTrace.Err("Нет права редактирования справочника \"Статус проекта документа\".");
		}
	}

	protected override void Validate_DELETED()
	{
	}

	protected override void Validate_PROTECTED()
	{
	}
}
