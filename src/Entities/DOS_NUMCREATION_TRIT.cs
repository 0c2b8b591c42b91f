/*
 * Guards and applies edits to a department's numbering counter. BeforeSave requires admin and
 * department-directory rights and the key fields. It then parses BASE_ID as a department node key,
 * loads that department and checks rights for its parent, or for the root itself. Unless the row
 * is being deleted, the department's numbering flag must also be set. Save passes the change to
 * the CHANGE_DOS_NUMCREATION command with a mode flag.
 */
using Briraria.Delo.Common;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
  internal class DOS_NUMCREATION_TRIT : Delo96ApiTRIT
  {
    public DOS_NUMCREATION_TRIT(DOS_NUMCREATION_Entity entity, DOS_NUMCREATION_Entity original)
      : base(entity, original)
    {
    }

    private DOS_NUMCREATION_Entity Numcreation { get { return (DOS_NUMCREATION_Entity)Entity; } }
    private DOS_NUMCREATION_Entity NumOrig { get { return (DOS_NUMCREATION_Entity)Original; } }

    public override void BeforeSave()
    {
      // The rights checks run before base.BeforeSave, so an unauthorized caller fails before any
      // base processing.
      if (!ContextUser.Rights.HasAdmin)
      {
        throw LogicTrace.Err("Нет права \"Системный технолог\".");
      }

      if (!ContextUser.Rights.HasTechRight(TechRight.Departments))
      {
        throw LogicTrace.Err("Нет права редактирования справочника \"Подразделения\".");
      }

      base.BeforeSave();

      EntityTRIT.ValidateValueRequired(Numcreation["BASE_ID"], "Внутренний код подразделения");
      EntityTRIT.ValidateValueRequired(Numcreation["YEAR_NUMBER"], "Год");
      EntityTRIT.ValidateValueRequired(Numcreation["CURRENT_NUMBER"], "Текущее значение");

      int basedepid;
      // BASE_ID is text: a non-numeric value such as "12a" fails here, and a number with no
      // matching department fails just below with the same message.
      if (!int.TryParse(Numcreation.BASE_ID, out basedepid))
      {
        throw LogicTrace.Err("Недопустимое значение поля \"Внутренний код подразделения\".");
      }

      var q = new Query<DEPARTMENT_Entity>();
      q.SetCriterion<long>((a) => a.ISN_NODE, basedepid);
      var bd = EntityHelper.Search(q).FirstOrDefault();
      if (bd == null)
      {
        throw LogicTrace.Err("Недопустимое значение поля \"Внутренний код подразделения\".");
      }

      // Rights are checked for the parent DUE, except for the root "0.", which is checked against
      // itself.
      if (!ContextUser.Rights.HasTechRightFor(TechRight.Departments, bd.DUE == "0." ? bd.DUE : bd.PARENT_DUE))
      {
        throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Подразделения\".");
      }

      if (!Numcreation.IsState(EntityStateEnum.Deleted) && bd.NUMCREATION_FLAG != 1)
      {
        throw LogicTrace.Err("В подразделении не взведён флаг номерообразования.");
      }
    }

    public override void Save()
    {
      // Unchanged rows do not call the command.
      if (Numcreation.IsState(EntityStateEnum.Unchanged)) return;

      int nnew;

      // Mode 0 is used for a kept row with a nonzero counter, and 1 for a deletion or a zero
      // counter; for example, an update with CURRENT_NUMBER 0 gives mode 1.
      if (!Numcreation.IsState(EntityStateEnum.Deleted) && Numcreation.CURRENT_NUMBER != 0)
        nnew = 0;
      else
        nnew = 1;

      WorkContext.Current.Head.Execute("CHANGE_DOS_NUMCREATION", nnew, Numcreation.BASE_ID, Numcreation.YEAR_NUMBER, Numcreation.CURRENT_NUMBER);
    }
  }
}
