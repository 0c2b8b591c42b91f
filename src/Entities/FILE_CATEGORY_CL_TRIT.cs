/*
 * Guards edits to the file-category classifier. Saving needs the FileCategory tech right on top of
 * the base checks. Before the save, each document-group row whose state is not Ready is passed to
 * ValidateChildKeys by its ISN_FILE_CATEGORY column.
 */
using System.Linq;
using System.Linq.Expressions;

using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage;

namespace Briraria.Delo96.Api.Entities
{
  public class FILE_CATEGORY_CL_TRIT : ClassifTRIT<FILE_CATEGORY_CL_Entity>
  {
    public FILE_CATEGORY_CL_TRIT(FILE_CATEGORY_CL_Entity entity, FILE_CATEGORY_CL_Entity original)
      : base(entity, original)
    { }
    
    protected override void VerifyRights()
    {
      base.VerifyRights();
      if (!Context.User().Rights.HasTechRight(TechRight.FileCategory))
        throw LogicTrace.Err("Нет права редактирования справочника \"Категории файлов\".");
    }

    public override void BeforeSave()
    {
      base.BeforeSave();

      var groups = Classif.DG_FILE_CATEGORY_List.Where(e => !e.IsState(EntityStateEnum.Ready));
      foreach (var group in groups)
        ValidateChildKeys(Classif, group, "Группы документов", isnCol: "ISN_FILE_CATEGORY");
    }
  }
}
