
namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Состояние подписки
    /// </summary>
    public enum WF_SUBSCRIPTION_STATE
    {
        /// <summary>
        /// Ожидание
        /// </summary>
        Waiting = 1,
        /// <summary>
        /// Запущен (папало событие, нарушен фильтр событий)
        /// </summary>
        Pending = 2,
        /// <summary>
        /// Отправлен
        /// </summary>
        Sent = 3
    }
}
