/*
 * Classifier save item for visa types. After the base classifier rights check, editing also needs
 * the VisaTypes tech right, or it throws.
 */
using Briraria.Delo;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public class VISA_TYPE_CL_TRIT : ClassifTRIT<VISA_TYPE_CL_Entity>
	{
		public VISA_TYPE_CL_TRIT(VISA_TYPE_CL_Entity entity, VISA_TYPE_CL_Entity original)
			: base(entity, original) { }

		protected override void VerifyRights()
		{
			base.VerifyRights();
			if (!Context.User().Rights.HasTechRight(TechRight.VisaTypes))
			{
				throw LogicTrace.Err("Нет права редактирования справочника \"Типы виз\".");
			}
		}
	}
}
