/*
 * Edit rules for REESTRTYPE_CL_Entity. They require the ReestrTypes tech right, set FLAG_TYPE and
 * GROUP_MAIL to 0 on insert when these are unset, and then require both fields to be 0 or 1 on
 * insert or update. CheckUnique_CLASSIF_NAME is overridden with an empty body, so the base version
 * of that check does not run.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

public class REESTRTYPE_CL_TRIT : ClassifTRIT<REESTRTYPE_CL_Entity>
{
	public REESTRTYPE_CL_TRIT(REESTRTYPE_CL_Entity entity, REESTRTYPE_CL_Entity original)
		: base(entity, original)
	{
	}

	protected override void VerifyRights()
	{
		base.VerifyRights();
		if (!base.Context.User().Rights.HasTechRight(TechRight.ReestrTypes))
		{
			throw LogicTrace.Err("Нет права редактирования справочника \"Типы реестров\".");
		}
	}

	public override void BeforeSave()
	{
		base.BeforeSave();
		// Defaults are applied before validation, so a new record with both fields unset is saved
		// with 0 in each.
		if (((EntityBase)Classif)._State == EntityStateEnum.INSERTED)
		{
			if (((EntityBase)Classif)["FLAG_TYPE"] == null)
			{
				Classif.FLAG_TYPE = 0;
			}
			if (((EntityBase)Classif)["GROUP_MAIL"] == null)
			{
				Classif.GROUP_MAIL = 0;
			}
		}
		if (((EntityBase)Classif).IsState(new EntityStateEnum[2]
		{
			EntityStateEnum.INSERTED,
			EntityStateEnum.MODIFIED
		}))
		{
			EntityTRIT.ValidateValueRequired(((EntityBase)Classif)["FLAG_TYPE"], "Признак номерообразования", (string)null, new object[0]);
			EntityTRIT.ValidateValueEnum(Classif.FLAG_TYPE, "Признак номерообразования", null, (object)0, (object)1);
			EntityTRIT.ValidateValueRequired(((EntityBase)Classif)["GROUP_MAIL"], "Партионая почта", (string)null, new object[0]);
			EntityTRIT.ValidateValueEnum(Classif.GROUP_MAIL, "Партионая почта", null, (object)0, (object)1);
		}
	}

	protected override void CheckUnique_CLASSIF_NAME()
	{
	}
}
