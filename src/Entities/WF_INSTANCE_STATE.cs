
namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Состояние рабочего процесса
    /// </summary>
    public enum WF_INSTANCE_STATE
    {
        /// <summary>
        /// Создан
        /// </summary>
        Created = 1,
        /// <summary>
        /// Запущен
        /// </summary>
        Started = 2,
        /// <summary>
        /// Выполняется
        /// </summary>
        Running = 3,
        /// <summary>
        /// Приостановлен
        /// </summary>
        Suspended = 4,
        /// <summary>
        /// Прерван
        /// </summary>
        Terminated = 5,
        /// <summary>
        /// Выполнен
        /// </summary>
        Completed = 6,
        /// <summary>
        /// Аварийно завершен
        /// </summary>
        Aborted = 7,
        /// <summary>
        /// Возобновлен
        /// </summary>
        Resumed = 8
    };
}
