/*
 * Lets only users with the SevCL tech right edit SEV channel classifier entries, and checks this
 * after the base classifier rights check passes.
 */
using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    public class SEV_CHANNEL_TRIT : ClassifTRIT<SEV_CHANNEL_Entity>
    {
        public SEV_CHANNEL_TRIT(SEV_CHANNEL_Entity entity, SEV_CHANNEL_Entity original)
      : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником каналов.
    /// </summary>
    protected override void VerifyRights()
    {
      // The base check runs first, so its error takes precedence.
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.SevCL))
        throw LogicTrace.Err("Нет права редактирования справочников СЭВ.");
    }
    #endregion RIGHTS

  }
}
