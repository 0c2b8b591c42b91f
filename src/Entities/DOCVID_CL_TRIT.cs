/*
 * Guards edits to the DOCVID_CL classifier entity: after the inherited rights check passes,
 * editing is refused with an error unless HasTechDocvid holds.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  public class DOCVID_CL_TRIT : ClassifTRIT<DOCVID_CL_Entity>
  {
    public DOCVID_CL_TRIT(DOCVID_CL_Entity entity, DOCVID_CL_Entity original) : base(entity, original)
    {
    }

    protected override void VerifyRights()
    {
      base.VerifyRights();

      if (!ContextUserRights.HasTechDocvid())
      {
        throw LogicTrace.Err("Нет прав для редактирования справочника \"Виды документов\".");
      }
    }
  }
}
