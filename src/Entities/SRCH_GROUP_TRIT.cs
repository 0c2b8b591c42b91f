using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// No overrides, so the Delo96ApiTRIT behaviour applies as it is.
    /// </summary>
    internal class SRCH_GROUP_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SRCH_GROUP_TRIT(SRCH_GROUP_Entity entity, SRCH_GROUP_Entity original)
      : base(entity, original) { }
  }
}
