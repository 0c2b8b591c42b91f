/*
 * Lets only users with the ReplyStatuses tech right edit the execution status classifier for
 * executors, and checks this after the base classifier rights check passes.
 */
using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    public class STATUS_REPLY_CL_TRIT : ClassifTRIT<STATUS_REPLY_CL_Entity>
    {
      public STATUS_REPLY_CL_TRIT(STATUS_REPLY_CL_Entity entity, STATUS_REPLY_CL_Entity original)
        : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником состояний исполнения (исполнителей)
    /// </summary>
    protected override void VerifyRights()
    {
      // The base check runs first, so its error is reported before the tech right error.
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.ReplyStatuses))
        throw LogicTrace.Err("Нет права редактирования справочника \"Состояние исполнения (исполнитель)\".");
    }
    #endregion RIGHTS

  }
}
