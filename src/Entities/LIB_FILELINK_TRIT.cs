using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Transaction object for the entity "Привязка внешнего файла"
  /// </summary>
  internal class LIB_FILELINK_TRIT : Delo96ApiTRIT
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="entity">The instance to modify</param>
    /// <param name="original">The original instance</param>
    public LIB_FILELINK_TRIT(LIB_FILELINK_Entity entity, LIB_FILELINK_Entity original)
      : base(entity, original)
    {
    }


  }//X: LIB_FILELINK_TRIT
}
