/*
 * Restricts edits to the signature category classifier: after the generic classifier rights check
 * passes, the user must also hold the EdsCategory technical right, or the operation fails with an
 * error.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ограничения уровня операций для классификатора категорий ЭП
  /// </summary>
  public class EDS_CATEGORY_CL_TRIT : ClassifTRIT<EDS_CATEGORY_CL_Entity>
  {
    public EDS_CATEGORY_CL_TRIT(EDS_CATEGORY_CL_Entity entity, EDS_CATEGORY_CL_Entity original)
      : base(entity, original)
    {
    }

    protected override void VerifyRights()
    {
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.EdsCategory))
        throw LogicTrace.Err("Нет права редактирования справочника \"Категории ЭП\".");
    }
  }
}
