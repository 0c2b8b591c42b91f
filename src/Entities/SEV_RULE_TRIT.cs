using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    public class SEV_RULE_TRIT : ClassifTRIT<SEV_RULE_Entity>
    {
        public SEV_RULE_TRIT(SEV_RULE_Entity entity, SEV_RULE_Entity original)
      : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником правил СЭВ.
    /// </summary>
    protected override void VerifyRights()
    {
      base.VerifyRights();

      // Uses the same SevCL tech right as channels and participants.
      if (!Context.User().Rights.HasTechRight(TechRight.SevCL))
        throw LogicTrace.Err("Нет права редактирования справочник СЭВ.");
    }
    #endregion RIGHTS
  }
}
