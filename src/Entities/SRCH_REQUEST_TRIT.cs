/*
 * Controls saving of saved search requests and reports. With rights checking on, a request that is
 * or was non-personal needs admin plus SrchGroup if it is a "wrep." kind with UTILITY_KIND 1, and
 * the MakeSystemQuery right otherwise. A request that was personal must be linked to exactly one
 * user in USER_REQUEST, and that user must be the current one except for "wrep." kinds. AfterSave
 * repeats the link check for new or modified personal requests, so requests that become personal
 * in this save are covered too.
 */
using Briraria.Delo.Common;
using System;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    internal class SRCH_REQUEST_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SRCH_REQUEST_TRIT(SRCH_REQUEST_Entity entity, SRCH_REQUEST_Entity original)
      : base(entity, original) { }

    public SRCH_REQUEST_Entity Request
    {
      get { return (SRCH_REQUEST_Entity)Entity; }
    }

    public SRCH_REQUEST_Entity RequestOrig
    {
      get { return (SRCH_REQUEST_Entity)Original; }
    }

    public override void BeforeSave()
    {
      base.BeforeSave();

      // Both the new and the original values are tested, so switching a request from PERSONAL 0 to
      // 1 still needs the system-level rights.
      if (Context.VerifyRights)
      {
        // проверить права на работу с сохраненными запросами и отчетами
        if (Request.PERSONAL == 0 || (RequestOrig != null && RequestOrig.PERSONAL == 0))
        {
          // если запрос - это сохраненный отчет
          if ((Request.SRCH_KIND_NAME.StartsWith("wrep.") && Request.UTILITY_KIND == 1) ||
              (RequestOrig != null && RequestOrig.SRCH_KIND_NAME.StartsWith("wrep.") && RequestOrig.UTILITY_KIND == 1))
          {
            // If either the current or the original row is a "wrep." kind with UTILITY_KIND 1, the
            // stricter admin plus SrchGroup pair is required.
            if (!ContextUser.Rights.HasAdmin)
              throw LogicTrace.Err("Нет права \"Системный технолог\".");

            if (!ContextUser.Rights.HasTechRight(TechRight.SrchGroup))
              throw LogicTrace.Err("Нет права \"Настройка отчетов\".");
          }
          else
          {
            // если запрос - это сохраненный запрос
            if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.MakeSystemQuery))
              throw LogicTrace.Err("Нет права \"Создавать системные запросы\".");
          }
        }


        // The check is keyed off the original, so it covers edits and deletions of requests that
        // are already personal, not new ones.
        if (RequestOrig != null && RequestOrig.PERSONAL == 1)
        {
          Query<USER_REQUEST_Entity> qr = new Query<USER_REQUEST_Entity>();

          qr.SetCriterion<long>(ur => ur.ISN_REQUEST, Request.ISN_REQUEST.ToString());

          var urs = qr.Search();

          if (urs.Count > 1)
            throw AppTrace.Err("Личный сохраненный запрос не может быть подключен более чем одному пользователю.");

          // The count was limited to at most one above, so SingleOrDefault cannot fail on several
          // rows here.
          var ur = urs.SingleOrDefault();

          // Все остальные состояния кроме удаления запрешены
          if (Request._State != EntityStateEnum.Deleted && ur == null)
            throw AppTrace.Err("Личный сохраненный запрос не может быть не подключен ни одному пользователю.");

          // Kinds starting with "wrep." pass this check even when the linked user is someone else.
          if (ur != null && ur.ISN_USER != Context.User().ISN_LCLASSIF && !RequestOrig.SRCH_KIND_NAME.StartsWith("wrep."))
            throw AppTrace.Err("Нельзя изменять и удалять личный сохраненный запрос другого пользователя.");
        }
      }
    }

    public override void AfterSave()
    {
      base.AfterSave();

      // Загрузить запись из USER_REQUEST,
      Query<USER_REQUEST_Entity> query = new Query<USER_REQUEST_Entity>();

      query.SetCriterion<long>(ur => ur.ISN_REQUEST, Request.ISN_REQUEST.ToString());

      // The lookup runs on every save, but its result is used only for personal requests that are
      // new or modified.
      var urs = query.Search();

      // Проверить состояние
      if (Request.PERSONAL == 1 &&
        Request.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
      {
        if (urs.Count > 1)
          throw AppTrace.Err("Личный сохраненный запрос не может быть подключен более чем одному пользователю.");

        var ur = urs.SingleOrDefault();

        // Все остальные состояния кроме удаления запрешены
        if (ur == null)
          throw AppTrace.Err("Личный сохраненный запрос не может быть не подключен ни одному пользователю.");

        // проверить, что пользователь не пытается создать/изменить зачись личного сохраненного запроса
        // для другого пользователя
        if (Context.VerifyRights && ur.ISN_USER != Context.User().ISN_LCLASSIF && !Request.SRCH_KIND_NAME.StartsWith("wrep."))
          throw AppTrace.Err("Нельзя подключать личный сохраненный запрос другому пользователю.");
      }
    }
  }
}
