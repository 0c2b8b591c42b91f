/*
 * Adds no save behavior of its own; everything comes from Delo96ApiTRIT.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  internal class EKI_PROT_TRIT : Delo96ApiTRIT
  {
    public EKI_PROT_TRIT(EKI_PROT_Entity entity, EKI_PROT_Entity original)
      : base(entity, original)
    {
    }
  }
}
