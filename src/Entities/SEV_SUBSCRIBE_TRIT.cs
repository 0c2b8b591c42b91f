using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    public class SEV_SUBSCRIBE_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SEV_SUBSCRIBE_TRIT(SEV_SUBSCRIBE_Entity entity, SEV_SUBSCRIBE_Entity original)
      : base(entity, original) { }



    /// <summary>
    /// Репликация и сливание
    /// </summary>
    public override void FixForeignKeys(EntityBase entity, SequenceMap map)
    {
      // Only ISN_DOC is handled here, and only when it holds a temporary id; all other keys go to
      // the base call.
      if (entity is SEV_SUBSCRIBE_Entity && map.IsTemp(entity["ISN_DOC"]))
      {
        entity.SetVal("ISN_DOC", map.GetFixed(entity["ISN_DOC"]));
      }

      base.FixForeignKeys(entity, map);
    }

  }
}
