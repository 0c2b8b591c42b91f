/*
 * Save handling for a document folder item entity that keeps the base behaviour but reports the
 * order key "U".
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  class DOC_FOLDER_ITEM_TRIT : Delo96ApiTRIT
  {
    public DOC_FOLDER_ITEM_TRIT(DOC_FOLDER_ITEM_Entity entity, DOC_FOLDER_ITEM_Entity original) : base(entity, original)
    {
    }

    public override string OrderKey
    {
      get
      {
        return "U";
      }
    }
  }
}
