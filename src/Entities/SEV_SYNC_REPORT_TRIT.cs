/*
 * Ties the save-behaviour base to SEV sync report entities and adds no rules.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    internal class SEV_SYNC_REPORT_TRIT : Delo96ApiTRIT
    {
        public SEV_SYNC_REPORT_TRIT(SEV_SYNC_REPORT_Entity entity, SEV_SYNC_REPORT_Entity original)
      : base(entity, original) { }
  }
}
