/*
 * Guards and numbers the single bar-code support settings record. BeforeSave requires the
 * administrator and partition-mail tech rights when rights checking is on, and defaults the id to
 * 1. FixPrimaryKey forces that record's id to 1, while other entities keep the base key handling.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    public class BAR_CODE_SUPPORT_TRIT : Delo96ApiTRIT
    {
        public BAR_CODE_SUPPORT_TRIT(BAR_CODE_SUPPORT_Entity entity, BAR_CODE_SUPPORT_Entity original)
            : base(entity, original)
        {
        }

        private BAR_CODE_SUPPORT_Entity BarCode
        {
            get { return (BAR_CODE_SUPPORT_Entity) Entity; }
        }

        public override void BeforeSave()
        {
            base.BeforeSave();

            if (Context.VerifyRights)
            {
                if (!ContextUserRights.HasAdmin)
                {
                    throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\".");
                }
                if (!ContextUserRights.HasTechRight(TechRight.PartionPostSettings))
                {
                    throw LogicTrace.Err("Нет права редактирования справочника \"Настройка партионной почты\".");
                }
            }

            EntityTRIT.SetDefaultVal(Entity, "ISN_BAR_CODE_SUPPORT", 1, false);
        }

        public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
        {
            var barEntity = entity as BAR_CODE_SUPPORT_Entity;
            if (barEntity != null)
            {
                object objIBCS = barEntity["ISN_BAR_CODE_SUPPORT"];
                if (map.IsTemp(objIBCS))
                {
                    // A temporary id is resolved through the sequence map, with 1 used when it has
                    // no fixed value yet. Any other value that is not int 1 is reset to 1L;
                    // because 1.Equals compares as int, a boxed long 1 is also reassigned, to the
                    // same value.
                    barEntity.ISN_BAR_CODE_SUPPORT = (long) map.GetOrFix(objIBCS, () => 1);
                }
                else if (!1.Equals(objIBCS))
                {
                    // Идентификатор единственной записи всегда равен 1.
                    barEntity.ISN_BAR_CODE_SUPPORT = 1L;
                }
            }
            else
            {
                base.FixPrimaryKey(entity, map);
            }
        }
    }
}
