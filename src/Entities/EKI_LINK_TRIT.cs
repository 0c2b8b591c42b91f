/*
 * Adds no save behavior of its own; everything comes from Delo96ApiTRIT.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  internal class EKI_LINK_TRIT : Delo96ApiTRIT
  {
    public EKI_LINK_TRIT(EKI_LINK_Entity entity, EKI_LINK_Entity original)
      : base(entity, original)
    {
    }
  }
}
