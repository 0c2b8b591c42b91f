using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Save behaviour for the resolution project priority classifier; it adds only a rights check
    /// on top of the base classifier rules.
    /// </summary>
    public class RESPRJ_PRIORITY_CL_TRIT : ClassifTRIT<RESPRJ_PRIORITY_CL_Entity>
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public RESPRJ_PRIORITY_CL_TRIT(RESPRJ_PRIORITY_CL_Entity entity,
      RESPRJ_PRIORITY_CL_Entity original)
      : base(entity, original) { }
        #region RIGHTS

        /// <summary>
        /// Проверяет права текущего пользователя на работу со справочником приоритетов проектов резолюций.
        /// </summary>
        protected override void VerifyRights()
        {
            base.VerifyRights();

            // Runs after the base rights check, so a user without the ResPriority tech right is
            // rejected even when the base checks pass.
            if (!Context.User().Rights.HasTechRight(TechRight.ResPriority))
                throw LogicTrace.Err("Нет права редактирования справочника \"Приоритеты проектов резолюций\".");
        }
        #endregion RIGHTS

    }
}
