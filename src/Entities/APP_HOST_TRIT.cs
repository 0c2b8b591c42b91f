namespace Briraria.Delo96.Api.Entities
{
    using Briraria.Delo.Common;

    /// <summary>
    /// Эмулятивный TRIT для сущности APP_HOST.
    /// </summary>
    internal class APP_HOST_TRIT : EntityTRIT
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public APP_HOST_TRIT(APP_HOST_Entity entity, APP_HOST_Entity original)
            : base(entity, original)
        {

        }
    }
}
