using Briraria.Delo.Common;
using System;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    internal class SEV_COLLISION_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SEV_COLLISION_TRIT(SEV_COLLISION_Entity entity, SEV_COLLISION_Entity original)
        : base(entity, original) { }

    #region Validation rules

    /// <summary>
    /// Редактировать: "Системный технолог"+"Работа с классификаторами СЭВ".
    /// </summary>
    public override void BeforeSave()
    {
      base.BeforeSave();

      // Only when the context asks for rights checks: the admin right and then SevCL are both
      // required.
      if (Context.VerifyRights)
      {
        if (!ContextUser.Rights.HasAdmin)
          throw LogicTrace.Err("Нет права \"Системный технолог\".");

        if (!Context.User().Rights.HasTechRight(TechRight.SevCL))
          throw LogicTrace.Err("Нет права редактирования справочников СЭВ.");
      }

      // запись нельзя создавать и удалять, а изменять можно только поле RESOLVE_TYPE
      bool isStateChange = Entity.IsState(EntityStateEnum.New, EntityStateEnum.Deleted);

      // Creating or deleting a collision always fails, and an edit fails if any field other than
      // RESOLVE_TYPE changed.
      if (isStateChange || IsModifiedExceptFields(Entity, "RESOLVE_TYPE"))
        throw AppTrace.Err("Для колизий СЭВ возможно измененить лишь способ разрешения.");

      // The allowed values come from the record's own comma-separated ALLOWED_RESOLVE_TYPES; for
      // example, "1,3" permits only 1 and 3.
      EntityTRIT.ValidateValueEnum(Entity["RESOLVE_TYPE"],
        "Способ разрешения",
        "Коллизии СЭВ",
        ((SEV_COLLISION_Entity)Entity).ALLOWED_RESOLVE_TYPES.Split(',').Select(i => (object)Int32.Parse(i)).ToArray());
    }

    #endregion Validation rules
  }
}
