
namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Действия с рабочими процессами
    /// </summary>
    public enum WF_INSTANCE_ACTION
    {
        /// <summary>
        /// Default value meaning no action.
        /// </summary>
        None,

        /// <summary>
        /// Удаление рабочих процессов
        /// </summary>
        Delete,

        /// <summary>
        /// Возобновление рабочих процессов
        /// </summary>
        Resume,

        /// <summary>
        /// Остановка рабочих процессов
        /// </summary>
        Suspend,

        /// <summary>
        /// Прерывание рабочих процессов
        /// </summary>
        Terminate
    }
}
