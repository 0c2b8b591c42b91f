using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Save behaviour for the access grif classifier: SecurGrifs right, defaults for new records
    /// and 0/1 checks for the flags.
    /// </summary>
    public class SECURITY_CL_TRIT : ClassifTRIT<SECURITY_CL_Entity>
    {
      /// <summary>
      /// Конструктор класса.
      /// </summary>
      /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
      /// <param name="original">Оригинальная сущность</param>
      public SECURITY_CL_TRIT(SECURITY_CL_Entity entity,
        SECURITY_CL_Entity original)
        : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником грифов доступа
    /// </summary>
    protected override void VerifyRights()
    {
      base.VerifyRights();

      // Needed on top of the base checks; without SecurGrifs any change is rejected.
      if (!Context.User().Rights.HasTechRight(TechRight.SecurGrifs))
        throw LogicTrace.Err("Нет права редактирования справочника \"Грифы доступа\".");
    }
    #endregion RIGHTS

    /// <summary>
    /// Установка значений по умолчанию и валидация
    /// </summary>
    public override void BeforeSave()
    {
      base.BeforeSave();

      // Defaults are filled only on creation; an edited record whose flag is null is not defaulted
      // and fails the required check below.
      if (Classif._State == EntityStateEnum.New)
      {
        // установка значения по умолчанию для поля ЭП
        if (Classif["EDS_FLAG"] == null)
        {
          Classif.EDS_FLAG = 0;
        }

        // установка значения по умолчанию для поля Шифрование
        if (Classif["ENCRYPT_FLAG"] == null)
        {
          Classif.ENCRYPT_FLAG = 0;
        }
      }


      // Must run after the defaulting step. On create and edit both flags must be present and
      // equal 0 or 1; deleted records are not checked.
      if (Classif.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
      {
        // требование значимости поля ЭП
        EntityTRIT.ValidateValueRequired(Classif["EDS_FLAG"], "ЭП");

        // контроль домена для поля ЭП
        EntityTRIT.ValidateValueEnum(Classif.EDS_FLAG, "ЭП", null, 0, 1);

        // требование значимости поля Шифрование
        EntityTRIT.ValidateValueRequired(Classif["ENCRYPT_FLAG"], "Шифрование");

        // контроль домена для поля Шифрование
        EntityTRIT.ValidateValueEnum(Classif.ENCRYPT_FLAG, "Шифрование", null, 0, 1);
      }


      // установка значения по умолчанию для поля CONFIDENTIONAL
      if (Classif._State == EntityStateEnum.New && Classif["CONFIDENTIONAL"] == null)
      {
        Classif.CONFIDENTIONAL = 0;
      }

      // Same rule for CONFIDENTIONAL: a new record gets 0 when empty, and an edited one must
      // already hold 0 or 1.
      if (Classif.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
      {
        // требование значимости поля CONFIDENTIONAL
        EntityTRIT.ValidateValueRequired(Classif["CONFIDENTIONAL"], "Конфиденциальный");

        // контроль домена для поля CONFIDENTIONAL
        EntityTRIT.ValidateValueEnum(Classif["CONFIDENTIONAL"], "Конфиденциальный", null, 0, 1);
      }
    }
  }
}
