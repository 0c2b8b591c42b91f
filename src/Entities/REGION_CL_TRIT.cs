/*
 * Edit rules for REGION_CL_Entity as a tree classifier: the Regions tech right is required after
 * the base check, and the base CheckUnique_CLASSIF_NAME is replaced by an empty override.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

internal class REGION_CL_TRIT : ClassifTreeTRIT<REGION_CL_Entity>
{
	public REGION_CL_TRIT(REGION_CL_Entity entity, REGION_CL_Entity original)
		: base(entity, original)
	{
	}

	protected override void VerifyRights()
	{
		base.VerifyRights();
		if (!base.Context.User().Rights.HasTechRight(TechRight.Regions))
		{
			throw LogicTrace.Err("Нет права редактирования справочника \"Регионы\".");
		}
	}

	protected override void CheckUnique_CLASSIF_NAME()
	{
	}
}
