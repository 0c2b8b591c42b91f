/*
 * Adds no save behavior of its own; everything comes from Delo96ApiTRIT.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  internal class EKI_FILE_TRIT : Delo96ApiTRIT
  {
    public EKI_FILE_TRIT(EKI_FILE_Entity entity, EKI_FILE_Entity original)
      : base(entity, original)
    {
    }
  }
}
