using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    public class SIGN_KIND_CL_TRIT : ClassifTRIT<SIGN_KIND_CL_Entity>
    {
      /// <summary>
      /// Конструктор класса.
      /// </summary>
      /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
      /// <param name="original">Оригинальная сущность</param>
      public SIGN_KIND_CL_TRIT(SIGN_KIND_CL_Entity entity, SIGN_KIND_CL_Entity original)
        : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником видов визирования/подписания
    /// </summary>
    protected override void VerifyRights()
    {
      // Adds no tech right of its own, so anyone who passes the base classifier checks may edit
      // sign kinds.
      base.VerifyRights();
    }
    #endregion RIGHTS

  }
}
