/*
 * Edit rules for RESOLUTION_CATEGORY_CL_Entity: after the base rights check, a save also requires
 * the ResCategories tech right, or it fails with an error naming the classifier.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

public class RESOLUTION_CATEGORY_CL_TRIT : ClassifTRIT<RESOLUTION_CATEGORY_CL_Entity>
{
	public RESOLUTION_CATEGORY_CL_TRIT(RESOLUTION_CATEGORY_CL_Entity entity, RESOLUTION_CATEGORY_CL_Entity original)
		: base(entity, original)
	{
	}

	protected override void VerifyRights()
	{
		base.VerifyRights();
		if (!base.Context.User().Rights.HasTechRight(TechRight.ResCategories))
		{
			throw LogicTrace.Err("Нет права редактирования справочника \"Категории поручений\".");
		}
	}
}
