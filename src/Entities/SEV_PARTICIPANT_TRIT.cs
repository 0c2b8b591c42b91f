/*
 * Guards SEV participant classifier entries with the SevCL right. Before saving, it normalises the
 * list of used rules by ORDERNUM. It then checks that each rule row links to this participant by
 * ISN_PARTICIPANT and has ISN_RULE filled, and finally adjusts ORDERNUM again.
 */
using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities
{
    public class SEV_PARTICIPANT_TRIT : ClassifTRIT<SEV_PARTICIPANT_Entity>
    {
        public SEV_PARTICIPANT_TRIT(SEV_PARTICIPANT_Entity entity, SEV_PARTICIPANT_Entity original)
      : base(entity, original) { }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу со справочником участников.
    /// </summary>
    protected override void VerifyRights()
    {
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.SevCL))
        throw LogicTrace.Err("Нет права редактирования справочников СЭВ.");
    }
    #endregion RIGHTS

    public override void BeforeSave()
    {
      base.BeforeSave();

      // The first ORDERNUM pass runs before the row checks, and AdjustOrdernum1 runs a second pass
      // after them.
      EntityTRIT.AdjustOrdernumNull(Classif.SEV_PARTICIPANT_RULE_List, "ORDERNUM");

      foreach (SEV_PARTICIPANT_RULE_Entity rule in Classif.SEV_PARTICIPANT_RULE_List)
      {
        ValidateChildKeys(Classif, rule, "Используемые правила", null,
          "ISN_PARTICIPANT");

        EntityTRIT.ValidateValueRequired(rule["ISN_RULE"], "Внутренний код правила",
          "Используемые правила");
      }

      EntityTRIT.AdjustOrdernum1(Classif.SEV_PARTICIPANT_RULE_List, "ORDERNUM");
    }
  }
}
