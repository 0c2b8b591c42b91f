using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Takes the Delo96ApiTRIT behaviour unchanged and adds no checks on save.
    /// </summary>
    internal class SEV_REPORT_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SEV_REPORT_TRIT(SEV_REPORT_Entity entity, SEV_REPORT_Entity original)
      : base(entity, original) { }
  }
}
