/*
 * Builds the department lists and the searches for outgoing sends that a dispatch view shows for
 * the current user and current card. Every result depends on the CB_FUNCTIONS system option and on
 * two rights: the send registry right and MARKSEND on the current card. The department getters
 * feed the send queries, which read ExpDepListC to limit registry sends to the user's departments.
 * Without CB_FUNCTIONS, GetNotSendedSND, GetNotRegisteredSND and GetRegControlSND ask for sending
 * type 0 by card access. With it, a registry part and a card part can be merged into one search.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Update;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  /// <summary>
  /// The obsolete department list is held in a static field, so the first caller's user and current card
  /// fix its result for every later caller in the process until it restarts.
  /// </summary>
  public static class SendDocs_Helper
  {
      /// <summary>
      /// Departments the current user may dispatch through the send registry, loaded on each read; empty
      /// when the user lacks the registry right.
      /// </summary>
      public static List<DEPARTMENT_Entity> ExpDepListC
      {
          get
          {
              return getList_cb();
          }
      }

      /// <summary>
      /// Non-node, non-deleted expedition departments of the current card, loaded on each read; empty
      /// without the MARKSEND right on that card.
      /// </summary>
      public static List<DEPARTMENT_Entity> ExpDepList_card
      {
          get
          {
              return getList_card();
          }
      }

      /// <summary>
      /// Backing field for ExpDepList; it is filled once and never cleared.
      /// </summary>
      private static List<DEPARTMENT_Entity> _ExpDepList;

      [ System.Obsolete("Нужно использовать ExpDepListC") ]
      public static List<DEPARTMENT_Entity> ExpDepList
      {
          get
          {
              if (_ExpDepList == null)
              {
                  _ExpDepList = getList_all();
              }
              return _ExpDepList;
          }
      }

      /// <summary>
      /// Without CB_FUNCTIONS, only the card's expedition departments are returned, with no rights
      /// check. With it, registry departments come first and card departments are appended after
      /// them.
      /// </summary>
      private static List<DEPARTMENT_Entity> getList_all()
      {
          SearchArguments sa = new SearchArguments();
          List<DEPARTMENT_Entity> cb_deps = new List<DEPARTMENT_Entity>();

          if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
          {
              if (WorkContext.Current.User().Rights.HasSendRegistry)
              {
                  sa.AppendCriterion("DEPARTMENT.UserDueExpC", WorkContext.Current.User().ISN_LCLASSIF.ToString());
                  cb_deps = EntityHelper.Search<DEPARTMENT_Entity>(sa);
              }
              List<DEPARTMENT_Entity> card_dep = new List<DEPARTMENT_Entity>();
              if (WorkContext.Current.User().Rights.HasCardRight(CardRight.MARKSEND, WorkContext.Current.ViewContext().CURRENT_CARD))
              {
                  // A fresh SearchArguments is needed because sa may already hold the UserDueExpC
                  // criterion from the registry query.
                  sa = new SearchArguments();
                  sa.AppendCriterion("DEPARTMENT.EXPEDITION_FLAG", "1");
                  sa.AppendCriterion("DEPARTMENT.DEPARTMENT_DUE", WorkContext.Current.ViewContext().CURRENT_CARD);
                  sa.AppendCriterion("DEPARTMENT.IS_NODE", "0");
                  sa.AppendCriterion("DEPARTMENT.DELETED", "0");
                  card_dep = EntityHelper.Search<DEPARTMENT_Entity>(sa);
              }
              foreach (DEPARTMENT_Entity dep in card_dep)
              {
                  // Contains compares departments by key, so a department found by both queries
                  // is added once.
                  if (!cb_deps.Contains(dep))
                  {
                      cb_deps.Add(dep);
                  }
              }
          }
          else
          {
              sa = new SearchArguments();
              sa.AppendCriterion("DEPARTMENT.EXPEDITION_FLAG", "1");
              sa.AppendCriterion("DEPARTMENT.DEPARTMENT_DUE", WorkContext.Current.ViewContext().CURRENT_CARD);
              sa.AppendCriterion("DEPARTMENT.IS_NODE", "0");
              sa.AppendCriterion("DEPARTMENT.DELETED", "0");
              cb_deps = EntityHelper.Search<DEPARTMENT_Entity>(sa);
          }
          return cb_deps;
      }

      /// <summary>
      /// Runs the same registry query as the CB branch of getList_all, whatever CB_FUNCTIONS is set
      /// to.
      /// </summary>
      private static List<DEPARTMENT_Entity> getList_cb()
      {
          SearchArguments sa = new SearchArguments();
          List<DEPARTMENT_Entity> cb_deps = new List<DEPARTMENT_Entity>();

          if (WorkContext.Current.User().Rights.HasSendRegistry)
          {
              sa.AppendCriterion("DEPARTMENT.UserDueExpC", WorkContext.Current.User().ISN_LCLASSIF.ToString());
              cb_deps = EntityHelper.Search<DEPARTMENT_Entity>(sa);
          }

          return cb_deps;
      }

      /// <summary>
      /// Runs the same card query as getList_all, always guarded by MARKSEND.
      /// </summary>
      private static List<DEPARTMENT_Entity> getList_card()
      {
          SearchArguments sa;
          List<DEPARTMENT_Entity> card_dep = new List<DEPARTMENT_Entity>();
          if (WorkContext.Current.User().Rights.HasCardRight(CardRight.MARKSEND, WorkContext.Current.ViewContext().CURRENT_CARD))
          {
              sa = new SearchArguments();
              sa.AppendCriterion("DEPARTMENT.EXPEDITION_FLAG", "1");
              sa.AppendCriterion("DEPARTMENT.DEPARTMENT_DUE", WorkContext.Current.ViewContext().CURRENT_CARD);
              sa.AppendCriterion("DEPARTMENT.IS_NODE", "0");
              sa.AppendCriterion("DEPARTMENT.DELETED", "0");
              card_dep = EntityHelper.Search<DEPARTMENT_Entity>(sa);
          }
          return card_dep;
      }

      /// <summary>
      /// Outgoing sends not yet in a registry and with no due_dep set, limited to the user's
      /// registry departments. Without the registry right an empty list is returned.
      /// </summary>
      public static List<REF_SEND_Entity> GetNotSendedSndC()
      {
          USER_CL_Entity user = WorkContext.Current.User();
          bool cb_sending = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");
          var query = new Query<REF_SEND_Entity>();
          if (user.Rights.HasSendRegistry)
          {
              query.SA.Criteria["ref_send.isn_reestr"] = "0";
              query.SA.Criteria["ref_send.due_dep"] = "isnull";
              // Sending type is "1" with CB_FUNCTIONS and "1|3" without it.
              query.SA.Criteria["ref_send.sending_type"] = cb_sending ? "1" : "1|3";
              // Each read of ExpDepListC queries the departments again; for example, departments
              // with DUE a and b give the criterion "a|b".
              query.SA.Criteria["ref_send.due_sending_dep"] = string.Join("|", ExpDepListC.Select(r => r.DUE).ToList());
          }
          else
          {
              return new List<REF_SEND_Entity>();
          }
          var snd = EntityHelper.Search(query);
          return snd;
      }
      // новая версия для поиска рассылок с типом 2(На подпись)
      public static List<REF_SEND_Entity> GetNotSendedSndD()
      {
          USER_CL_Entity user = WorkContext.Current.User();
          Context_Entity context = WorkContext.Current.ViewContext();
          bool cb_sending = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");
          var query = new Query<REF_SEND_Entity>();
          // Without MARKSEND on the current card an empty list is returned.
          if (user.Rights.HasCardRight(CardRight.MARKSEND, context.CURRENT_CARD))
          {
              query.SA.Criteria["ref_send.isn_reestr"] = "0";
              query.SA.Criteria["ref_send.due_dep"] = "isnull";
              // Sending type is "2" with CB_FUNCTIONS and "2|3" without it.
              query.SA.Criteria["ref_send.sending_type"] = cb_sending ? "2" : "2|3";
              if (cb_sending)
              {
                  // With CB_FUNCTIONS, sends are matched by doc.isn_card_reg against the current
                  // card's ISN_NODE; otherwise they are matched by the access card DUE against
                  // CURRENT_CARD.
                  query.SA.Criteria["ref_send.doc.isn_card_reg"] = context.CardRef.Entity.ISN_NODE.ToString();
              }
              else 
              {
                  query.SA.Criteria["ref_send.doc.ref_access_card.due"] = context.CURRENT_CARD;
              }
              // Both branches also require that the user can read the document.
              query.SA.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
          }
          else
          {
              return new List<REF_SEND_Entity>();
          }

          var snd = EntityHelper.Search(query);
          return snd;
      }

      [ System.Obsolete("Нужно использовать GetNotSendedSndC или GetNotSendedSndC") ]
      public static List<REF_SEND_Entity> GetNotSendedSND()
      {
            USER_CL_Entity user = WorkContext.Current.User();
            Context_Entity context = WorkContext.Current.ViewContext();
            var query = new Query<REF_SEND_Entity>();

            // Without CB_FUNCTIONS, only type-0 sends readable by the user and tied to the current
            // card are searched, with no rights check.
            if (!SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
            {
                query.SA.Criteria["ref_send.isn_reestr"] = "0";
                query.SA.Criteria["ref_send.due_dep"] = "isnull";
                query.SA.Criteria["ref_send.sending_type"] = "0";
                query.SA.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
                query.SA.Criteria["ref_send.doc.ref_access_card.due"] = context.CURRENT_CARD;
            }
            else
            {
                if (user.Rights.HasSendRegistry)
                {
                    query.SA.Criteria["ref_send.isn_reestr"] = "0";
                    query.SA.Criteria["ref_send.due_dep"] = "isnull";
                    // The registry part writes sending type 1 directly on query.SA.
                    query.SA.Criteria["ref_send.sending_type"] = "1";
                }
                if (user.Rights.HasCardRight(CardRight.MARKSEND, context.CURRENT_CARD))
                {
                    // Если есть право-несколько запросов 'смержить' в единый список
                    SearchArguments q = user.Rights.HasSendRegistry ? query.SA.Compose(null, @"merge union all") : query.SA;
                    // A composed q gets query.SA's Result so both parts of the union return the
                    // same result; when q is query.SA itself, this line changes nothing.
                    q.Result = query.SA.Result;
                    q.Criteria["ref_send.isn_reestr"] = "0";
                    q.Criteria["ref_send.due_dep"] = "isnull";
                    q.Criteria["ref_send.sending_type"] = "2";
                    q.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
                }
            }
            // Only query is searched, and any part composed onto query.SA above is taken into this
            // single search.
            var snd = EntityHelper.Search(query);
            return snd;
      }

      /// <summary>
      /// Builds the same two-part search as GetNotSendedSND, with answer 3 in each part and the
      /// registry part limited to ExpDepListC.
      /// </summary>
      public static List<REF_SEND_Entity> GetNotRegisteredSND()
      {
          USER_CL_Entity user = WorkContext.Current.User();
          Context_Entity context = WorkContext.Current.ViewContext();
          var query = new Query<REF_SEND_Entity>();
          query.SA.Criteria["ref_send.isn_reestr"] = "0";
          query.SA.Criteria["ref_send.due_dep"] = "isnull";
          query.SA.Criteria["ref_send.answer"] = "3";
          bool cb_sending = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");
          if (!cb_sending)
          {
              query.SA.Criteria["ref_send.sending_type"] = "0";
              query.SA.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
              query.SA.Criteria["ref_send.doc.ref_access_card.due"] = context.CURRENT_CARD;
          }
          else
          {
              // With CB_FUNCTIONS but neither right, the search runs with only the three criteria
              // set above.
              if (user.Rights.HasSendRegistry)
              {
                  // This branch runs only with CB_FUNCTIONS, so the ternary always gives "1".
                  query.SA.Criteria["ref_send.sending_type"] = cb_sending ? "1" : "1|3";
                  query.SA.Criteria["ref_send.due_sending_dep"] = string.Join("|", ExpDepListC.Select(r => r.DUE).ToList());
              }
              if (user.Rights.HasCardRight(CardRight.MARKSEND, context.CURRENT_CARD))
              {
                  // Если есть право-несколько запросов 'смержить' в единый список
                  SearchArguments q = user.Rights.HasSendRegistry ? query.SA.Compose(null, @"merge union all") : query.SA;
                  q.Result = query.SA.Result;
                  // These criteria are written on q even when q is query.SA, where they repeat
                  // values already set above.
                  q.Criteria["ref_send.isn_reestr"] = "0";
                  q.Criteria["ref_send.due_dep"] = "isnull";
                  q.Criteria["ref_send.answer"] = "3";
                  // Here cb_sending is true, so the type is "2" and the isn_card_reg criterion
                  // below is the one used.
                  q.Criteria["ref_send.sending_type"] = cb_sending ? "2" : "2|3";
                  if (cb_sending)
                  {
                      q.Criteria["ref_send.doc.isn_card_reg"] = context.CardRef.Entity.ISN_NODE.ToString();
                  }
                  else
                  {
                      q.Criteria["ref_send.doc.ref_access_card.due"] = context.CURRENT_CARD;
                  }
                  q.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
              }
          }
          var snd = EntityHelper.Search(query);
          return snd;
      }

      /// <summary>
      /// Builds the same search as GetNotRegisteredSND, but matches answer 1 instead of 3.
      /// </summary>
      public static List<REF_SEND_Entity> GetRegControlSND()
      {
          USER_CL_Entity user = WorkContext.Current.User();
          Context_Entity context = WorkContext.Current.ViewContext();
          var query = new Query<REF_SEND_Entity>();
          query.SA.Criteria["ref_send.isn_reestr"] = "0";
          query.SA.Criteria["ref_send.due_dep"] = "isnull";
          query.SA.Criteria["ref_send.answer"] = "1";
          bool cb_sending = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");
          if (!cb_sending)
          {
              query.SA.Criteria["ref_send.sending_type"] = "0";
              query.SA.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
              query.SA.Criteria["ref_send.doc.ref_access_card.due"] = context.CURRENT_CARD;
          }
          else
          {
              if (user.Rights.HasSendRegistry)
              {
                  query.SA.Criteria["ref_send.sending_type"] = cb_sending ? "1" : "1|3";
                  // The registry part is limited to the DUE codes of ExpDepListC, which is queried
                  // again on this read.
                  query.SA.Criteria["ref_send.due_sending_dep"] = string.Join("|", ExpDepListC.Select(r => r.DUE).ToList());
              }
              if (user.Rights.HasCardRight(CardRight.MARKSEND, context.CURRENT_CARD))
              {
                  // Если есть право-несколько запросов 'смержить' в единый список
                  SearchArguments q = user.Rights.HasSendRegistry ? query.SA.Compose(null, @"merge union all") : query.SA;
                  q.Result = query.SA.Result;
                  q.Criteria["ref_send.isn_reestr"] = "0";
                  q.Criteria["ref_send.due_dep"] = "isnull";
                  q.Criteria["ref_send.answer"] = "1";
                  q.Criteria["ref_send.sending_type"] = cb_sending ? "2" : "2|3";
                  if (cb_sending)
                  {
                      // cb_sending is true in this branch, so this criterion is always the one
                      // applied.
                      q.Criteria["ref_send.doc.isn_card_reg"] = context.CardRef.Entity.ISN_NODE.ToString();
                  }
                  else
                  {
                      q.Criteria["ref_send.doc.ref_access_card.due"] = context.CURRENT_CARD;
                  }
                  q.Criteria["ref_send.doc.UserCanRead"] = user.ISN_LCLASSIF.ToString();
              }
          }
          var snd = EntityHelper.Search(query);
          return snd;
      }
  }
}
