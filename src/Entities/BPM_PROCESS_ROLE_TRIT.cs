/*
 * Adds the business-process roles tech right to the base classifier rights check for process role
 * entries; without that right the save is refused.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    public class BPM_PROCESS_ROLE_TRIT : ClassifTRIT<BPM_PROCESS_ROLE_Entity>
    {
        public BPM_PROCESS_ROLE_TRIT(BPM_PROCESS_ROLE_Entity entity, BPM_PROCESS_ROLE_Entity original)
            : base(entity, original)
        {
        }

        protected override void VerifyRights()
        {
            base.VerifyRights();

            if (!Context.User().Rights.HasTechRight(TechRight.BpmProcRole))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Роли в бизнес процессах\".");
            }
        }
    }
}
