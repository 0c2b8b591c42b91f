/*
 * Decides whether a user may read a document registration card. CanView first asks CanViewNoDB,
 * which works only from data already loaded on the user and the document: a recent registration by
 * the user or by a registrar, the request's view-mode string, links to documents visited in the
 * session, and the card or confidential access mode. CanViewNoDB returns true to grant, false to
 * deny, or null to defer. On null, CanView runs CanViewUserGranted, a database search filtered by
 * the user's read rights. NavPathToVisited can add a document to the session's visited set while
 * the check runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Briraria.Delo.Common;
using Briraria.Platform.Logging;
using Briraria.Delo96.Api.Update;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Platform.Storage.Services;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    class SecurityHelper
    {

        /// <summary>
        /// These values are compared with DOC_RC ACCESS_MODE to choose between the card-based
        /// branch and the confidential branch in CanViewNoDB.
        /// </summary>
        private const int RC_ACCESS_MODE_FROM_CARD = 0;
        private const int RC_ACCESS_MODE_FROM_FIG = 1;

        public static readonly string ID_CERTIFICATE_SES = "#SES";

        /// <summary>
        /// A cabinet counts toward access only if its FOLDERS_AVAILABLE contains at least one of
        /// these characters.
        /// </summary>
        private static char[] FIRST_SIX_FOLDERS = new char[] { '1', '2', '3', '4', '5', '6' };

        /// <summary>
        /// The unit comes from REG_UNIT and the count from REG_PERIOD. For example, REG_UNIT = 2
        /// and REG_PERIOD = 3 give three hours. Any other unit value throws.
        /// </summary>
        internal static TimeSpan GetRegPeriod()
        {
            var parms = SysContext.Current.SYS_PARMS;
            switch (parms.SystemParms.REG_UNIT)
			{
				case 1:
                    return TimeSpan.FromMinutes(parms.SystemParms.REG_PERIOD); 

				case 2:
                    return TimeSpan.FromHours(parms.SystemParms.REG_PERIOD); 

				case 3:
                    return TimeSpan.FromDays(parms.SystemParms.REG_PERIOD); 

				default:
                    throw AppTrace.Err("Не допустимое значение системного параметра REG_UNIT = {0}", parms.SystemParms.REG_UNIT);
			}
        }

        /// <summary>
        /// Returns true when INS_DATE falls inside the registration period counted back from now. A
        /// card with no INS_DATE is never recent. For example, with a one-day period, a card
        /// inserted 20 hours ago returns true.
        /// </summary>
        internal static bool RegisteredToday(USER_CL_Entity user, DOC_RC_Entity doc)
        {
            if (doc.INS_DATE.HasValue)
            {
                var period = GetRegPeriod();
                if (doc.INS_DATE.Value > DateTime.Now - period)
                {
                    // документ зарегистрирован меньше (REG_PERIOD) интервалов (REG_UNIT) назад
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// OTHER_WHO set to a non-zero value marks a card as edited after registration. An edited
        /// card still counts only when REG_CHECK_EDIT is off. A null or zero OTHER_WHO counts as
        /// unchanged.
        /// </summary>
        internal static bool RegisteredAndNotChanged(USER_CL_Entity user, DOC_RC_Entity doc)
        {
            if (doc.OTHER_WHO.HasValue)
            {
                if (doc.OTHER_WHO.Value != 0)
                {
                    // документ был изменен
                    return !SysContext.Current.SYS_PARMS.SystemParms.REG_CHECK_EDIT;
                }
            }
            return true;
        }

        internal static bool RegisteredByUser(USER_CL_Entity user, DOC_RC_Entity doc)
        {
            if (doc.INS_WHO.HasValue)
            {
                if (doc.INS_WHO.Value == user.ISN_LCLASSIF)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// vcMode has the form "snd.&lt;ISN_REF_SEND&gt;", and the part after the first dot must
        /// parse as a number or Int64.Parse throws. The id 0 grants access to any card. Any other
        /// id grants access only when that send record is on this card, has no DUE_DEP and has no
        /// SEND_DATE.
        /// </summary>
        internal static bool vcMode_Snd_CanView(USER_CL_Entity user, DOC_RC_Entity doc, string vcMode)
        {
            if (!user.Rights.HasSendRegistry)
            {
                return false;
            }

            long isnRefsend = Int64.Parse(vcMode.Split('.')[1]);
            if (isnRefsend == 0)
            {
                return true;
            }
            var snd = doc.REF_SEND_List.FirstOrDefault(r => r.ISN_REF_SEND == isnRefsend);
            if (snd == null)
            {
                return false;
            }
            if (snd.DUE_DEP != null)
            {
                return false;
            }
            if (snd.SEND_DATE.HasValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// vcMode has the form "opisdel.&lt;ISN_JOURNAL&gt;". Access needs a journal record on this
        /// card of type OPISDEL_DEP_OPEN whose addressee department resolves, plus the user's
        /// W_DELO card right on that department's DUE.
        /// </summary>
        internal static bool vcMode_Opisdel_CanView(USER_CL_Entity user, DOC_RC_Entity doc, string vcMode)
        {
            long isnJournal = Int64.Parse(vcMode.Split('.')[1]);
            var jurnalRecord = doc.JOURNAL_List.FirstOrDefault(j => j.ISN_JOURNAL == isnJournal);
            if (jurnalRecord == null)
            {
                return false;
            }

            if (jurnalRecord.REC_TYPE != (int)JournalRecordType.OPISDEL_DEP_OPEN)
            {
                return false;
            }

            var dep = jurnalRecord.ADRESAT_Ref.Entity;
            if (dep == null)
            {
                return false;
            }
            return user.Rights.HasCardRight(CardRight.W_DELO, dep.DEPARTMENT_DUE); 
        }

        /// <summary>
        /// "acord:&lt;ISN_DOC&gt;" grants access only to the card whose ISN_DOC equals the positive
        /// number in the mode. For example, "acord:15" matches only document 15.
        /// </summary>
        internal static bool vcMode_Acord_CanView(USER_CL_Entity user, DOC_RC_Entity doc, string vcMode)
        {
            if (String.IsNullOrEmpty(vcMode) ||
                !vcMode.StartsWith("acord:"))
            {
                return false;
            }

            string[] parms = vcMode.Split(':');
            Int64 isnDoc = Int64.Parse(parms[1]);
            if (isnDoc <= 0)
            {
                return false;
            }
            if (doc.ISN_DOC != isnDoc)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// This follows the same rule as the acord mode, with the "repeat:" prefix.
        /// </summary>
        internal static bool vcMode_Repeat_InMode(USER_CL_Entity user, DOC_RC_Entity doc, string vcMode)
        {
            if (String.IsNullOrEmpty(vcMode) ||
                !vcMode.StartsWith("repeat:"))
            {
                return false;
            }

            string[] parms = vcMode.Split(':');
            Int64 isnDoc = Int64.Parse(parms[1]);
            if (isnDoc <= 0)
            {
                return false;
            }
            if (doc.ISN_DOC != isnDoc)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// "dossier.&lt;ISN&gt;" loads that dossier and grants access if the dossier's document
        /// list holds this card.
        /// </summary>
        internal static bool vcMode_InDossier_CanView(USER_CL_Entity user, DOC_RC_Entity doc, string vcMode)
        {
            if (String.IsNullOrEmpty(vcMode) ||
                !vcMode.StartsWith("dossier."))
            {
                return false;
            }

            string[] parms = vcMode.Split('.');
            long isnDossier = Int64.Parse(parms[1]);
            var dos = new DOSSIER_Ref(isnDossier).Entity;
            return (dos != null && dos.DOS_DOC_List.Any(e => e.ISN_DOC == doc.ISN_DOC));
        }

        /// <summary>
        /// Returns true to grant access, false to deny it, or null to leave the decision to the
        /// database check in CanView. The checks run from cheapest to broadest, and the first grant
        /// wins.
        /// </summary>
        private static bool? CanViewNoDB(RequestContextBase context, USER_CL_Entity user, DOC_RC_Entity doc)
        {
            if (doc._State == EntityStateEnum.New)
            {
                throw AppTrace.Err("Нельзя проверить право чтения для не сохраненной РК.");
            }

            // A recently registered, unedited card is readable by the user who registered it, or
            // by a user allowed to register in its DUE_CARD_REG card for its document group.
            if (RegisteredToday(user, doc) && RegisteredAndNotChanged(user, doc))
            {
                if (RegisteredByUser(user, doc) || // Документ зарегистрирован текущим пользователем
                    !String.IsNullOrEmpty(doc.DUE_CARD_REG) && user.Rights.HasRegDocInCard(doc.DUE_CARD_REG, doc.DUE_DOCGROUP))
                {
                    //пользователь имеет привилегии регистрации в данной карточке
                    return true;
                }
            }

            // Only a WorkContext carries a view context. Modes are tried in order: dossier, acord,
            // repeat, then snd or opisdel. When a mode starts with "snd." and is refused, opisdel
            // is not tried.
            if (context is WorkContext)
            {
                var viewContext = context.ViewContext();
                string vcMode = viewContext?.VCmode;
                if (vcMode != null && vcMode_InDossier_CanView(user, doc, vcMode))
                {
                    return true;
                }
                if (vcMode != null && vcMode_Acord_CanView(user, doc, vcMode))
                {
                    return true;
                }
                if (vcMode != null && vcMode_Repeat_InMode(user, doc, vcMode))
                {
                    return true;
                }
                if (vcMode != null && vcMode.StartsWith("snd."))
                {
                    if (vcMode_Snd_CanView(user, doc, vcMode))
                    {
                        return true;
                    }
                }
                else if (vcMode != null && vcMode.StartsWith("opisdel.") && vcMode_Opisdel_CanView(user, doc, vcMode))
                {
                    return true;
                }
            }

            bool hasGroupSecur = HasDocgroupSecurAccess(user, doc);

            // The single & evaluates HasVisitedlink even when hasGroupSecur is false, so its
            // navPath lookup still records a granted document in the session.
            if (HasVisitedlink(context, user, doc) & hasGroupSecur)
            {
                return true;
            }

            // This deferred query pairs the user's cards with the card's access cards by DUE and
            // yields the cabinets holding any of folders 1 to 6. For example, FOLDERS_AVAILABLE
            // "A15" qualifies and "0007" does not. The query runs only when Any is called.
            var cards = from uc in user.USERCARD_List
                        join rac in doc.REF_ACCESS_CARD_List
                            on uc.DUE equals rac.DUE
                        from ucab in uc.USER_CABINET_List
                        where ucab.FOLDERS_AVAILABLE.IndexOfAny(FIRST_SIX_FOLDERS) != -1
                        select ucab;

            var needDbCheck = true;

            // In card mode, the right to search all cards, or any one of the card's access cards,
            // grants access together with security-level and group access.
            if (doc.ACCESS_MODE == RC_ACCESS_MODE_FROM_CARD)
            {
                //карточный
                if (user.Rights.HasSearchInAllCards ||
                    doc.REF_ACCESS_CARD_List.Any(rac => user.Rights.HasSearchInCard(rac.DUE)))
                {
                    // Право просмотра полного содержимого будет только если есть право 
                    // просмотра групп документов (и право просмотра указанных карточек если они указаны).
                    if (hasGroupSecur)
                    {
                        return true; // У пользователя есть доступ в это дело и у пользователя есть доступ на просмотр группы.
                    }
                }

                //См. ТЗ «Контроль выполнения поручений». Раздел «отображение содержимого шкафов».
                if (cards.Any())
                {
                    if (hasGroupSecur || cards.Any(ucab => ucab.HIDE_INACCESSIBLE == 0)) 
                    {
                        needDbCheck = true;
                    }
                }
            }
            else if (doc.ACCESS_MODE == RC_ACCESS_MODE_FROM_FIG)
            {
                // Особо секретный док
                // Право просмотра особо секретного документа даёт право читать только документы в папках с типом наряда 0 (для приказов и распоряжений)
                // Для уточнения – для документов  с признаком «Особо секретный»
                // право просмотра полного содержимого будет только если есть право просмотра групп документов
                // И ПРИ ЭТОМ если в маске прав на особо секретные документы явно не указаны параметры просмотра папок не относящихся к спец наряду
                if (user.Rights.HasViewConfidentionalRcFor("0."))
                {
                    //ранний доступ к спец. нарядам (Приказы и Распоряжения)
                    if (hasGroupSecur)
                    {
                        return true;
                    }
                }
                if (user.Rights.HasViewConfidentionalRc)
                {
                    // Если право есть
                    if (hasGroupSecur || cards.Any(ucab => ucab.HIDE_INACCESSIBLE == 0))
                    {
                        // У пользователя есть доступ в это дело и у пользователя есть доступ на просмотр группы.
                        needDbCheck = true;
                    }
                }
            }

            // If no branch has granted access, the method reaches this point and returns null,
            // which sends CanView to the database search.
            if (!needDbCheck)
            {
                // Нет прав. Больше разбираться не будем.
                return false;
            }
            return null;
        }


        /// <summary>
        /// Both the card's SECURLEVEL and its DUE_DOCGROUP must be allowed by the user's rights.
        /// </summary>
        internal static bool HasDocgroupSecurAccess(USER_CL_Entity user, DOC_RC_Entity doc) =>
            user.Rights.HasSecurAccess(doc.SECURLEVEL) &&
            user.Rights.HasDocgroupAccess(doc.DUE_DOCGROUP);

        /// <summary>
        /// vKind 7 searches project cards (PRJ_RC by ISN_PRJ); any other kind searches DOC_RC by
        /// ISN_DOC. For example, vKind 7 and id 42 search PRJ_RC where ISN_PRJ is "42". UserCanRead
        /// limits the results to records that the given user may read, so any hit means access.
        /// </summary>
        internal static bool CanViewUserGranted(long isn_user, long isn_doc, int vKind)
        {
            var args = new SearchArguments();
            args.Result = (vKind == 7) ? "PRJ_RC" : "DOC_RC";
            args.Criteria[(vKind == 7) ? "ISN_PRJ" : "ISN_DOC"] = isn_doc.ToString();
            // Передаю пользователя, от имени которого проверяю права
            args.Criteria["UserCanRead"] = isn_user.ToString();
            args.UseBindParams = true;
            var res = EntityHelper.SearchRef<EntityBaseRef>(args);
            return res.Any();
        }

        /// <summary>
        /// Grants access when the card has a transparent link (TRANSPARENT_PARE equal to 1; null
        /// counts as 0) to a document in the session's visited set. navPath may add to that set
        /// first.
        /// </summary>
        private static bool HasVisitedlink(RequestContextBase context, USER_CL_Entity user, DOC_RC_Entity doc)
        {
            var vl = context.GetVisited();
            NavPathToVisited(context, user, ref vl);
            if (vl == null)
            {
                return false;
            }
            var query = doc.REF_LINK_List.Where(rl =>
                    rl.TRANSPARENT_PARE.GetValueOrDefault() == 1 && rl.ISN_LINKED_DOC != null && vl.Contains(rl.ISN_LINKED_DOC.Value))
                    ;
            var res = query.ToArray();
            return res.Any();
        }

        /// <summary>
        /// The navPath parameter reads "&lt;isn&gt;_&lt;vKind&gt;". For example, "123_7" gives
        /// document 123 of kind 7, and "123" gives kind 0. An id already visited skips the database
        /// check. A granted id is stored in the session, and the set is reread because it may have
        /// been null before.
        /// </summary>
        private static void NavPathToVisited(RequestContextBase context, USER_CL_Entity user, ref HashSet<long> visitedList)
        {
            if (context == null)
            {
                return;
            }
            string navPath = context.GetParam<string>("navPath");
            if (String.IsNullOrEmpty(navPath))
            {
                return;
            }

            var parts = navPath.Split('_');
            long isn_doc = Int64.Parse(parts[0]);
            int vKind = parts.Length > 1 ? Int32.Parse(parts[1]) : 0;

            if (visitedList != null && visitedList.Contains(isn_doc))
            {
                return;
            }
            if (CanViewUserGranted(user.ISN_LCLASSIF, isn_doc, vKind))
            {
                RememberVisitedDuringSession(context, isn_doc); // Только если во время проверки прав была найдена основная связь
                visitedList = context.GetVisited();
                return;
            }
        }

        internal static void RememberVisitedDuringSession(RequestContextBase context, long isn_rc)
        {
            context.RememberVisited(isn_rc);
        }

        /// <summary>
        /// The database search runs only when the in-memory checks return null, and it uses the
        /// card's own ISN_DOC and KIND_DOC.
        /// </summary>
        internal static bool CanView(RequestContextBase context, USER_CL_Entity user, DOC_RC_Entity doc)
        {
            bool result;

            var nodbres = CanViewNoDB(context, user, doc);
            result = nodbres.HasValue ? nodbres.GetValueOrDefault() : CanViewUserGranted(user.ISN_LCLASSIF, doc.ISN_DOC, (int)doc.KIND_DOC); /* и на поиск прав в БД*/

            return result;
        }
    }
}
