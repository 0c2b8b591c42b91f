/*
 * Restricts edits to the dossier status classifier: after the generic classifier rights check
 * passes, the user must also hold the DosStatusCl technical right, or the operation fails with an
 * error.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ограничения уровня операций для классификатора статусов досье
  /// </summary>
  public class DOS_STATUS_CL_TRIT : ClassifTRIT<DOS_STATUS_CL_Entity>
  {
    public DOS_STATUS_CL_TRIT(DOS_STATUS_CL_Entity entity, DOS_STATUS_CL_Entity original)
      :base(entity, original)
    {
    }

    protected override void VerifyRights()
    {
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.DosStatusCl))
        throw LogicTrace.Err("Нет права редактирования справочника \"Статусы досье\".");
    }
  }
}
