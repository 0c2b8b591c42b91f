/*
 * Restricts edits to the file-type classifier: after the base rights check passes, a user without
 * the FileTypes tech right gets an error instead of a save.
 */
using System.Linq.Expressions;

using Briraria.Delo.Abstractions;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  public class FILE_TYPE_CL_TRIT : ClassifTRIT<FILE_TYPE_CL_Entity>
  {
    public FILE_TYPE_CL_TRIT(FILE_TYPE_CL_Entity entity, FILE_TYPE_CL_Entity original)
      : base(entity, original)
    { }
    protected override void VerifyRights()
    {
      base.VerifyRights();
      if (!Context.User().Rights.HasTechRight(TechRight.FileTypes))
        throw LogicTrace.Err("Нет права редактирования справочника \"Типы файлов\".");
    }
  }
}
