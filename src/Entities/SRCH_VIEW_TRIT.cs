/*
 * Controls saving of list views. BeforeSave first reads the SRCH_VIEW_TRule save rule for the
 * view. With rights checking on, a view that is or was system (PERSONAL 0) is saved only if that
 * rule's not_personal flag is set. A view that was personal must have exactly one USER_VIEW link,
 * owned by the current user. Column rows are validated for new views or changed column lists, and
 * AfterSave re-checks the single-owner link for new or modified personal views.
 */
using Briraria.Delo.Common;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    public class SRCH_VIEW_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SRCH_VIEW_TRIT(SRCH_VIEW_Entity entity, SRCH_VIEW_Entity original)
      : base(entity, original) { }

    public SRCH_VIEW_Entity View
    {
      get { return (SRCH_VIEW_Entity)Entity; }
    }

    public SRCH_VIEW_Entity ViewOrig
    {
      get { return (SRCH_VIEW_Entity)Original; }
    }


    #region RULES

    /// <summary>
    /// BeforeSave fills this on each save, so Trule returns null until BeforeSave has run.
    /// </summary>
    SRCH_VIEW_TRule _trule;

    private SRCH_VIEW_TRule Trule
    {
      get { return _trule; }
    }
    #endregion RULES

    public override void BeforeSave()
    {
      base.BeforeSave();

      _trule = GetRule<SRCH_VIEW_TRule>(View);

      if (Context.VerifyRights)
      {
        if (View.PERSONAL == 0 || (ViewOrig != null && ViewOrig.PERSONAL == 0))
        {
          // User rights are not consulted here; the outcome rests only on the not_personal flag of
          // the rule read above.
          if (!Trule.not_personal)
            throw AppTrace.Err("Нельзя создавать и изменять системные представления списков.");
        }

        if (ViewOrig != null && ViewOrig.PERSONAL == 1)
        {
          Query<USER_VIEW_Entity> qr = new Query<USER_VIEW_Entity>();

          qr.SetCriterion<long>(ur => ur.ISN_VIEW, View.ISN_VIEW.ToString());

          var urs = qr.Search();

          if (urs.Count > 1)
            throw AppTrace.Err("Личное представление списка не может быть подключено более чем одному пользователю.");

          var ur = urs.SingleOrDefault();

          // This applies in every state, deletion included, so a personal view with no USER_VIEW
          // link cannot be deleted while rights checking is on.
          if (ur == null)
            throw AppTrace.Err("Личное представление списка не может быть не подключено ни одному пользователю.");

          if (ur.ISN_USER != Context.User().ISN_LCLASSIF)
            throw AppTrace.Err("Нельзя изменять и удалять личное представление списка другого пользователя.");
        }
      }

      // Edits to other view fields skip the column checks.
      if (View._State == EntityStateEnum.New ||
        HasChanged(View.SRCH_VIEW_DESC_List))
        Validate_SRCH_VIEW_DESC();
    }

    /// <summary>
    /// Поиск дубликатов и проверка заполнения обязательных полей
    /// </summary>
    private void Validate_SRCH_VIEW_DESC()
    {
      // Only new or modified column rows are passed on, so unchanged and deleted rows are not
      // rechecked.
      foreach (SRCH_VIEW_DESC_Entity wdesc in View.SRCH_VIEW_DESC_List.Where(wdesc => wdesc.IsState(EntityStateEnum.Modified, EntityStateEnum.New)))
      {
        ValidateChildKeys(View, wdesc, "Перечень колонок", "ISN_VIEW_DESC", "ISN_VIEW");
      }
    }

    public override void AfterSave()
    {
      base.AfterSave();

      // Загрузить запись из USER_VIEW,
      Query<USER_VIEW_Entity> qr = new Query<USER_VIEW_Entity>();
      qr.SetCriterion<long>(ur => ur.ISN_VIEW, View.ISN_VIEW.ToString());

      var urs = qr.Search();

      // Проверить состояние
      if (View.PERSONAL == 1 && View.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
      {
        // The count is checked first because SingleOrDefault throws when there are several rows.
        if (urs.Count > 1)
          throw AppTrace.Err("Личное представление списка не может быть подключено более чем одному пользователю.");

        var ur = urs.SingleOrDefault();

        // Все остальные состояния кроме удаления запрешены
        if (ur == null)
          throw AppTrace.Err("Личное представление списка не может быть не подключено ни одному пользователю.");

        // проверить, что пользователь не пытается создать/изменить зачись личного представления списка
        // для другого пользователя
        if (Context.VerifyRights && ur.ISN_USER != Context.User().ISN_LCLASSIF)
          throw AppTrace.Err("Нельзя подключать личное представление списка другому пользователю.");
      }
    }

  }
}
