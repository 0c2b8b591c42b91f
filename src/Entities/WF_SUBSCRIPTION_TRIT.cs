using Briraria.Delo.Common;
using Briraria.Delo.Utils;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Процедура обработки структуры и дополнительных действий с данными при сохранении
    /// объектов типа WF_SUBSCRIPTION
    /// </summary>
    public class WF_SUBSCRIPTION_TRIT : EntityTRIT
    {
        /// <summary>
        /// Инициализация TRIT
        /// </summary>
        /// <param name="entity">Объект сохраняемых данных</param>
        /// <param name="original">Исходный объект данных</param>
        public WF_SUBSCRIPTION_TRIT(WF_SUBSCRIPTION_Entity entity, WF_SUBSCRIPTION_Entity original) : base(entity, original)
        {
        }
    }
}
