/*
 * Adds no save behavior of its own; all of it is inherited from Delo96ApiTRIT.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  internal class EVNT_OBSERVED_TRIT : Delo96ApiTRIT
  {
    public EVNT_OBSERVED_TRIT(EVNT_OBSERVED_Entity entity, EVNT_OBSERVED_Entity original)
      : base(entity, original)
    {
    }
  }
}
