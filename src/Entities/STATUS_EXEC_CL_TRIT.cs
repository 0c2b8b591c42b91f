/*
 * Lets only users with the ExecStatuses tech right edit the execution status classifier for
 * assignments, and checks this after the base classifier rights check passes.
 */
using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    public class STATUS_EXEC_CL_TRIT : ClassifTRIT<STATUS_EXEC_CL_Entity>
    {
      public STATUS_EXEC_CL_TRIT(STATUS_EXEC_CL_Entity entity, STATUS_EXEC_CL_Entity original)
        : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником состояний исполнения
    /// </summary>
    protected override void VerifyRights()
    {
      // The base check runs first, so its error is reported before the tech right error.
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.ExecStatuses))
        throw LogicTrace.Err("Нет права редактирования справочника \"Состояние исполнения (поручения)\".");
    }
    #endregion RIGHTS

  }
}
