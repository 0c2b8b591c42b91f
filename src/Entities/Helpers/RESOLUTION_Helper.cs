/*
 * Manages one resolution of a document card through the card's helper (DocHelper), whose Changes,
 * User and ViewContext it shares. It fills a resolution with defaults from the user's parameters
 * or from a template, creates new resolutions, executor replies, repeat settings and attached-file
 * records, and copies a resolution with its replies into another document. Permission checks
 * (view, author, controller, executor, file rights) follow one pattern: an answer already recorded
 * under a string key through Known is returned at once, otherwise it is computed and stored with
 * RegisterAnswer. Res (or Create) must supply the entity before any other member runs, because
 * nearly every method reads it. UpdateRcJournal and UpdateRcAddressee write the resolution's
 * participants back into the card's journal and addressee lists.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.IO;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    /// <summary>
    /// Typed over RESOLUTION_Entity, so Entity is the resolution this helper works on; the
    /// IFileHelper members below answer the file rights for files attached to that resolution.
    /// </summary>
    public class RESOLUTION_Helper : TypedHelper<RESOLUTION_Entity>, IFileHelper
    {
        /// <summary>
        /// Every method reads the resolution through this property. Assigning it is the usual way
        /// to give the helper its entity after construction.
        /// </summary>
        public RESOLUTION_Entity Res
        {
            get { return Entity; }
            // The setter accepts null, which clears the entity. Any other value must belong to the
            // card held by DocHelper: a resolution whose ISN_REF_DOC differs from the card's
            // ISN_DOC throws before Entity is touched.
            set
            {
                if (value != null && value.ISN_REF_DOC != DocHelper.DocRc.ISN_DOC)
                {
                    throw AppTrace.Err("Попытка использования поручения с неотносящимся документом!");
                }

                Entity = value;
            }
        }

        /// <summary>
        /// Builds a helper tied to an existing card helper. Create and CopyResolution depend on
        /// that card for the document ISN, its journal and its change set.
        /// </summary>
        public RESOLUTION_Helper(DOC_RC_Helper docHelper)
        {
            DocHelper = docHelper;

            Context = DocHelper.Context;

            // Changes, User and ViewContext are copied from the card helper only when it carries
            // no Context. When a Context exists they are not assigned here.
            if (Context == null)
            {
                Changes = docHelper.Changes;
                User = docHelper.User;
                ViewContext = docHelper.ViewContext;
            }

            // Taking UseTempIsn from the card makes the ISNs created by CreateISN in this helper
            // follow the same mode as those of the card.
            UseTempIsn = DocHelper.UseTempIsn;
        }

        public DOC_RC_Helper DocHelper { get; private set; }

        /// <summary>
        /// Overwrites several fields of Res from the current user's parameters, typically on a
        /// fresh resolution. When the resolution has a parent, that parent must be reachable
        /// through its reference or through Changes, because its text, plan date and control state
        /// are read directly.
        /// </summary>
        public void ApplyDefaultRules()
        {
            var dh = DocHelper;
            var uParams = User.Parms;
            var doc = dh.DocRc;

            // The parent is taken from the reference's loaded entity, or else from the merged copy
            // held in Changes. It stays null for a top-level resolution.
            var parentResolution = Res.ISN_PARENT_RESOLUTION != null
                ? Res.PARENT_RESOLUTION_Ref.Entity ?? Changes.GetMerged<RESOLUTION_Entity>(Res.PARENT_RESOLUTION_Ref)
                : null;

            Func<string, DateTime?> getLastResolutionDate = setting =>
            {
                var query = new Query<RESOLUTION_Entity>();
                query.SetCriterion(r => r.ISN_REF_DOC, Res.ISN_REF_DOC);

                return setting.If(s => s == "TODAY", _ => (DateTime?)DateTime.Now)
                    .If(s => s == "LAST", _ => EntityHelper.Search(query)
                        .OrderBy(r => r.SEND_DATE)
                        .Select(r => r.RESOLUTION_DATE)
                        .DefaultIfEmpty(DateTime.Now)
                        .Last())
                    .Default(default(DateTime?));
            };

            // Maps the control-state setting: "YES" gives 1, "PARENT" gives the card's displayed
            // control state for a top-level resolution and the parent's CONTROL_STATE for a child.
            // Any other value gives null.
            Func<string, int?> getControlState = setting =>
            {
                if (setting == "YES")
                {
                    return 1;
                }

                if (setting == "PARENT")
                {
                    return Res.ISN_PARENT_RESOLUTION == null
                        ? dh.DisplayControlState()
                        : parentResolution.CONTROL_STATE;
                }

                return null;
            };

            // The parent's text is copied only when a parent exists. A top-level resolution keeps
            // its own text even when the parameter is on.
            if (uParams.ParentResolutionText)
            {
                if (Res.ISN_PARENT_RESOLUTION != null)
                {
                    Res.RESOLUTION_TEXT = parentResolution.RESOLUTION_TEXT;
                }
            }

            // With this parameter on, a top-level resolution takes the card's PLAN_DATE and a
            // child takes its parent's PLAN_DATE. Either may be null and then clears the field.
            if (uParams.PlanDateParent)
            {
                Res.PLAN_DATE = Res.ISN_PARENT_RESOLUTION == null
                    ? doc.PLAN_DATE
                    : parentResolution.PLAN_DATE;
            }

            // Always assigned, so an unrecognised setting resets CONTROL_STATE to null instead of
            // leaving the earlier value.
            Res.CONTROL_STATE = getControlState(uParams.ResolutionControlState);

            if (!string.IsNullOrEmpty(uParams.ResolutionController))
            {
                // A null CONTROL_STATE compares as false here, so the default controller is set
                // only when the state is positive, for example 1 after "YES".
                if (Res.CONTROL_STATE > 0)
                {
                    Res.DUE_CONTROLLER = uParams.ResolutionController;
                }
            }

            if (!Res.IsItem)
            {
                // Items keep their own CYCLE. For other kinds CYCLE is "1" only when SendOrder2 is
                // above zero and ResolutionCicle is set. For example, SendOrder2 = 0 always gives
                // "0".
                Res.CYCLE = uParams.SendOrder2 > 0 && uParams.ResolutionCicle ? "1" : "0";
            }

            // Applies to items as well. SendOrder2 = 0 gives 1, and any other value gives 0.
            Res.LEFT_REZOLUTION = uParams.SendOrder2 == 0 ? 1 : 0;

            if (!Res.IsItem)
            {
                // Only SendOrder2 = 2 turns author notification on. Items are left untouched.
                // Worked through: SendOrder2 = 1 gives LEFT_REZOLUTION 0 and NOTIFY_AUTHOR 0.
                Res.NOTIFY_AUTHOR = uParams.SendOrder2 == 2 ? 1 : 0;
            }
        }

        /// <summary>
        /// A classifier entry that did not resolve (null) counts as deleted, so template parts that
        /// point to missing entries are filtered out the same way as entries flagged DELETED = 1.
        /// </summary>
        private bool IsDeleted(ClassifEntity cle)
        {
            return cle == null || cle.DELETED == 1;
        }

        /// <summary>
        /// Executors whose person is deleted or unresolvable are skipped. A duplicate DUE throws,
        /// so a template with repeated executors fails part way through.
        /// </summary>
        public void ApplyTemplate(RESOLUTION_Entity resTemplate, bool isResolutionProject)
        {
            foreach (var repTemplate in resTemplate.REPLY_List
                .Where(r => !IsDeleted(r.PERSON_Ref.Entity)))
            {
                // MAIN_FLAG and ORDER_EXEC from the template replace the values Append_REPLY gave
                // the new reply, so the template's execution order is kept.
                var rep = Append_REPLY_Department(repTemplate.PERSON_Ref);
                rep.MAIN_FLAG = repTemplate.MAIN_FLAG;
                rep.ORDER_EXEC = repTemplate.ORDER_EXEC;
            }

            // The template's own resolution date, or today when it has none, is the point its
            // other dates are measured from.
            var baseDate = resTemplate.RESOLUTION_DATE.GetValueOrDefault(DateTime.Now.Date);

            // Non-items measure from their own resolution date, or today. Items, which do not copy
            // RESOLUTION_DATE, measure from the document's DOC_DATE.
            var newBaseDate = !Res.IsItem
                ? Res.RESOLUTION_DATE.GetValueOrDefault(DateTime.Now.Date)
                : Res.DOC_Ref.Entity.DOC_DATE
                ;

            // Moves a template date by keeping its day offset from the template's base date.
            // Example: base on the 10th, template PLAN_DATE on the 15th gives a 5-day difference;
            // with a new base on the 3rd the plan date becomes the 8th. A null template field
            // gives null.
            Func<string, DateTime?> shift = dfn =>
            {
                if (resTemplate[dfn] != null)
                {
                    var diff = Convert.ToDateTime(resTemplate[dfn]).Date
                        - Convert.ToDateTime(baseDate).Date;

                    return newBaseDate + diff;
                }

                return null;
            };

            // The template's author DUE is accepted when the user may add resolutions for it. For
            // a resolution project, the right to add projects for that DUE is enough as well.
            Func<bool> isDueOk = () =>
                  !isResolutionProject
                ? User.Rights.HasAddResolutionFor(resTemplate.DUE, ClassifHelper.DueDep2DueOrganiz)
                : User.Rights.HasAddResolutionFor(resTemplate.DUE, ClassifHelper.DueDep2DueOrganiz) ||
                User.Rights.HasAddResolutionProjectFor(resTemplate.DUE, ClassifHelper.DueDep2DueOrganiz);

            // Maps each copied field name to whether it may be taken from the template. Category
            // and controller need a live classifier entry. Resolution date, confidentiality and
            // author do not apply to items. FACT_DATE is not copied into projects. For a project
            // the author DUE must also start with "0.", and the author must pass isDueOk.
            var fieldList = new Dictionary<string, bool>
            {
                { "ISN_CATEGORY", resTemplate.ISN_CATEGORY != null && !IsDeleted(resTemplate.CATEGORY_Ref.Entity) },
                { "DUE_CONTROLLER", resTemplate.DUE_CONTROLLER != null && !IsDeleted(resTemplate.CONTROLLER_Ref.Entity) },
                { "RESOLUTION_TEXT", true },
                { "RESOLUTION_DATE", !Res.IsItem },
                { "NOTE", true },
                { "PLAN_DATE", true },
                { "INTERIM_DATE", true },
                { "FACT_DATE", !isResolutionProject },
                { "CONFIDENTIONAL", !Res.IsItem },
                { "DUE", !Res.IsItem && !string.IsNullOrEmpty(resTemplate.DUE) && !IsDeleted(resTemplate.AUTHOR_Ref.Entity) && (resTemplate.DUE.StartsWith("0.") || !isResolutionProject) && isDueOk() },
            };

            // Fields whose name contains "DATE" (RESOLUTION_DATE, PLAN_DATE, INTERIM_DATE,
            // FACT_DATE) go through shift; the rest are copied as they are.
            foreach (var pair in fieldList)
            {
                var value = pair.Key.Contains("DATE")
                    ? shift(pair.Key)
                    : resTemplate[pair.Key]
                    ;

                // A null template value never clears the target. Only non-null, allowed fields are
                // written.
                if (resTemplate[pair.Key] != null && pair.Value)
                {
                    Res.SetVal(pair.Key, value);
                }
            }

            // CONTROL_STATE bypasses the allow list and is copied even when the template holds
            // null.
            Res.SetVal("CONTROL_STATE", resTemplate["CONTROL_STATE"]);
        }

        #region Helper Rights

        /// <summary>
        /// Visibility of the resolution. The card must be viewable first. A project is visible only
        /// to its author, and it returns before the confidentiality rule is applied.
        /// </summary>
        public override bool CanView()
        {
            bool result;
            if (Known("CanView", out result))
            {
                return result;
            }

            if (!DocHelper.CanView())
            {
                return RegisterAnswer("CanView", false);
            }

            result = false;

            if (Res.IsResProject)
            {
                result = IsAuthor();

                return RegisterAnswer("CanView", result);
            }
            else if (User.Rights.HasDeloRight(AbsoluteRight.ViewAllResolution))
            {
                result = true;
            }
            else
            {
                result = Res.RESOLUTION_CARD_List.Exists(rc => User.Rights.HasCardRight(CardRight.VIEWRESOL, rc.DUE));
            }

            // A confidential resolution that passed the checks above is hidden again from anyone
            // who is not a participant, as decided by CanFigurant.
            if (result && Res.CONFIDENTIONAL == 1 && !CanFigurant())
            {
                result = false;
            }

            return RegisterAnswer("CanView", result);
        }

        /// <summary>
        /// Decides whether the user takes part in the resolution. For a resolution: controller,
        /// author, or able to act for any executor. For a project: author only. For any other kind:
        /// controller or an executor, without the author.
        /// </summary>
        private bool CanFigurant()
        {
            bool result;
            if (Known("CanFigurant", out result))
            {
                return result;
            }

            if (Res.IsResolution)
            {
                result =
                    IsController() || IsAuthor() ||
                    Res.REPLY_List.Exists(rep => CanReply(rep));
            }
            else if (Res.IsResProject)
            {
                result = IsAuthor();
            }
            else
            {
                result = IsController() ||
                    Res.REPLY_List.Exists(rep => CanReply(rep));
            }

            return RegisterAnswer("CanFigurant", result);
        }

        /// <summary>
        /// Author-level rights. Non-items use IsAuthor. An item with ACCEPT_CONTROL = 1 is governed
        /// by its controller, and any other item by the card's CanEdit. A failing answer goes
        /// through WarnIfNot with the author message before it is recorded.
        /// </summary>
        internal bool CanAuthor()
        {
            bool result;
            if (Known("CanAuthor", out result))
            {
                return result;
            }

            result = !Res.IsItem
                ? IsAuthor()
                : Res.ACCEPT_CONTROL.GetValueOrDefault() == 1
                    ? IsController()
                    : DocHelper.CanEdit();

            return RegisterAnswer("CanAuthor",
                WarnIfNot(result, "Недостаточно прав для работы с поручением."));
        }

        /// <summary>
        /// A sent resolution with at least one executor report (REPLY_DATE set) cannot be deleted
        /// while ResolutionReplyDeleteProtected is on. In every other case deletion falls to
        /// CanAuthor. The answer is not recorded under a key.
        /// </summary>
        public bool CanDelete()
        {
            if (Res.SEND_DATE != null && SysContext.Current.SYS_PARMS.SystemParms.ResolutionReplyDeleteProtected)
            {
                if (Res.REPLY_List.Exists(r => r.REPLY_DATE != null))
                {
                    return WarnFalse("Удаление поручения запрещено при наличии отчетов исполнителей");
                }
            }

            return CanAuthor();
        }

        /// <summary>
        /// Only a content lock, not a rights check. A newly added resolution is always editable,
        /// projects are never locked, and others lock when RESOLUTION_REPLY_PROTECTED is on and any
        /// reply has a REPLY_DATE.
        /// </summary>
        public bool IsEditAvailable()
        {
            if (Res.IsState(EntityStateEnum.Added))
            {
                return true;
            }

            if (!Res.IsResProject && SysContext.Current.SYS_PARMS.SystemParms.RESOLUTION_REPLY_PROTECTED)
            {
                if (Res.REPLY_List.Exists(r => r.REPLY_DATE != null))
                {
                    return WarnFalse("Редактирование поручения запрещено при наличии отчетов исполнителей");
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the classifier helper without a card, passing null where the second overload passes
        /// the document.
        /// </summary>
        public static bool UserCanCreateResolutionProject(USER_CL_Entity user)
        {
            return ClassifHelper.UserCanCreateResProject(user, null);
        }

        public static bool UserCanCreateResolutionProject(USER_CL_Entity user, DOC_RC_Entity rc)
        {
            return ClassifHelper.UserCanCreateResProject(user, rc);
        }

        /// <summary>
        /// A resolution still in the Added state is editable by whoever created it. After that,
        /// author rights are required.
        /// </summary>
        public bool CanEditAuthorFields()
        {
            if (Res.IsState(EntityStateEnum.Added))
            {
                return true;
            }

            return CanAuthor();
        }

        /// <summary>
        /// Controller-side fields: projects need the author, items need CanAuthor, and other
        /// resolutions accept either the controller or the author. The answer is recorded once per
        /// helper under its key.
        /// </summary>
        public bool CanEditControlerFields()
        {
            bool result;
            if (Known("CanEditControlerFields", out result))
            {
                return result;
            }

            result = Res.IsResProject
                ? IsAuthor()
                : Res.IsItem
                    ? CanAuthor()
                    : IsController() || IsAuthor()
                    ;

            return RegisterAnswer("CanEditControlerFields",
                WarnIfNot(result, "Вы не можете работать от имени контролера поручения"));
        }

        /// <summary>
        /// Whether the user may act for one executor. The answer is recorded under "Rep" plus the
        /// reply ISN, for example "Rep42", and the cache is checked before the membership test.
        /// </summary>
        public bool CanReply(REPLY_Entity rep)
        {
            bool result = false;
            var key = "Rep" + rep.ISN_REPLY.ToString();
            if (Known(key, out result))
            {
                return result;
            }

            // A reply from another resolution is refused with an exception and not answered false,
            // so callers must pass replies from Res.REPLY_List.
            if (!Res.REPLY_List.Contains(rep))
            {
                throw AppTrace.Err("Отчет не принадлежит поручению");
            }

            // When REP_SELF is off, anyone who may edit author fields may also act for executors.
            // When it is on, only the executor right below counts.
            if (!SysContext.Current.SYS_PARMS.SystemParms.REP_SELF)
            {
                result = CanEditAuthorFields();
            }

            // The executor right is checked against the reply's DUE, with the classifier mapping
            // from department to organisation.
            result = result ||
                User.Rights.HasExecResolutionFor(rep.DUE, ClassifHelper.DueDep2DueOrganiz);

            return RegisterAnswer(key,
                WarnIfNot(result, "Недостаточно прав для работы от имени исполнителя поручения"));
        }

        #endregion

        /// <summary>
        /// Creates a new resolution and makes it this helper's entity. Entity is assigned directly,
        /// but ISN_REF_DOC is set to the card's ISN_DOC, so the Res setter's rule still holds. The
        /// parent is set only by ISN, and a null parentRef makes a top-level resolution.
        /// </summary>
        public RESOLUTION_Entity Create(int kind_resolution, RESOLUTION_Ref parentRef)
        {
            Entity = EntityUpdateHelper.CreateEmpty<RESOLUTION_Entity>();

            Entity.ISN_RESOLUTION = CreateISN("SEQ_RESOLUTION");
            Entity.ISN_REF_DOC = DocHelper.DocRc.ISN_DOC;
            Entity.KIND_DOC = DocHelper.DocRc.KIND_DOC;

            Entity.KIND_RESOLUTION = kind_resolution;
            Entity.ISN_PARENT_RESOLUTION = parentRef == null ? null : (long?)parentRef.ISN_RESOLUTION;

            // Kind 2 (item) receives the next free item number.
            if (kind_resolution == 2)
            {
                // возьмём максимальный номер поручения пункта и увеличим его на один
                int max_item_num = 1;

                // Takes one more than the highest numeric ITEM_NUMBER among the card's items and
                // skips numbers that do not parse. Trace: start 1; "1" gives 2; "3" gives 4; "x"
                // is ignored; the result is "4". With no items the number is "1".
                foreach (var r in DocHelper.ResolutionTreeHelper.GetItems(ResolutionKind.Item, ResolutionFilter.None, null))
                {
                    int val;

                    if (int.TryParse(r.ITEM_NUMBER, out val) && val >= max_item_num)
                    {
                        max_item_num = val + 1;
                    }
                }

                Entity.ITEM_NUMBER = max_item_num.ToString();
            }

            // Registering the new resolution in the card's change set means it is saved together
            // with the card.
            DocHelper.Changes.Put(Entity);

            return Entity;
        }

        /// <summary>
        /// A resolution holds at most one repeat record. Adding a second throws, so
        /// CreateAndCopy_REPEAT_RES can only copy onto a resolution without one.
        /// </summary>
        public REPEAT_RES_Entity Append_REPEAT_RES()
        {
            var e = EntityUpdateHelper.CreateEmpty<REPEAT_RES_Entity>();

            if (Res.REPEAT_RES_List.Any())
            {
                throw AppTrace.Err("У поручения уже есть повторение");
            }

            Res.REPEAT_RES_List.Add(e);

            // The repeat ISN comes from the same SEQ_RESOLUTION sequence as resolutions.
            // ISN_ACTIVE_RESOLUTION points back to this resolution, which is what
            // IsActiveResolution compares.
            e.ISN_REPEAT_RES = CreateISN("SEQ_RESOLUTION");
            e.ISN_ACTIVE_RESOLUTION = Res.ISN_RESOLUTION;

            return e;
        }

        public REPLY_Entity Append_REPLY()
        {
            var rep = EntityUpdateHelper.CreateEmpty<REPLY_Entity>();

            // The new reply's DUE is not set yet, so the callers that set it check it for a
            // duplicate before calling.
            if (Res.REPLY_List.Any(r => r.DUE == rep.DUE))
            {
                throw AppTrace.Err("Дублирование исполнителей недопустимо");
            }

            // The reply is added before ORDER_EXEC is computed, so GetOrdernum works over a list
            // that already contains it.
            Res.REPLY_List.Add(rep);

            // Reply ISNs also come from SEQ_RESOLUTION.
            rep.ISN_REPLY = CreateISN("SEQ_RESOLUTION");
            rep.ISN_RESOLUTION = Res.ISN_RESOLUTION;

            if (rep.ORDER_EXEC == null)
            {
                rep.ORDER_EXEC = EntityUpdateHelper.GetOrdernum(Res.REPLY_List, r => r.ORDER_EXEC);
            }

            return rep;
        }

        /// <summary>
        /// A contact is first mapped to its department entry, so the duplicate rule of
        /// Append_REPLY_Department also applies to contacts.
        /// </summary>
        public REPLY_Entity Append_REPLY_Contact(CONTACT_Ref clRef)
        {
            return Append_REPLY_Department(ClassifHelper.Contact2Department(clRef));
        }

        public REPLY_Entity Append_REPLY_Department(DEPARTMENT_Ref clRef)
        {
            // The duplicate test is made on the target DUE before the empty reply is created, so a
            // repeated executor throws without adding anything.
            if (Res.REPLY_List.Any(r => r.DUE == clRef.DUE))
            {
                throw AppTrace.Err("Дублирование исполнителей недопустимо");
            }

            var result = Append_REPLY();

            result.DUE = clRef.DUE;

            return result;
        }

        /// <summary>
        /// Attaches a file record to the resolution. ISN_REF_DOC holds the resolution's ISN, not
        /// the document's, and KIND_DOC marks it as a resolution file.
        /// </summary>
        public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
        {
            REF_FILE_Entity res = EntityUpdateHelper.AppendChild<REF_FILE_Entity>(Res);
            res.ISN_REF_FILE = CreateISN("SEQ_REF_FILE");
            res.ISN_REF_DOC = Res.ISN_RESOLUTION;
            res.KIND_DOC = KIND_DOC.RES;

            // The order number is counted within the file's category only. For "Comments_Ass",
            // files with a null category count as the same group.
            res.ORDERNUM = EntityUpdateHelper.GetOrdernum(Res.REF_FILE_List.Where(rf =>
                category == "Comments_Ass"
                    ? rf.CATEGORY == category || rf.CATEGORY == null
                    : rf.CATEGORY == category
                ), r => r.ORDERNUM);

            res.CATEGORY = category;
            // DESCRIPTION keeps the file name without directories. NAME is the fixed prefix
            // followed by the extension, for example "report.docx" gives "-?irf?.docx".
            res.DESCRIPTION = Path.GetFileName(fileNameWithExtension);
            res.NAME = string.Format("-?irf?{0}", Path.GetExtension(fileNameWithExtension));

            return res;
        }

        public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
        {
            // The signature record can only be attached to a file already in this resolution's
            // file list; otherwise it throws.
            REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf));

            if (file == null)
            {
                throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
            }

            REF_FILE_EDS_Entity eds = EntityUpdateHelper.AppendChild<REF_FILE_EDS_Entity>(file);

            eds.ISN_REF_FILE = fileRef.ISN_REF_FILE;
            eds.ISN_REF_FILE_EDS = CreateISN("SEQ_REF_FILE_EDS");
            eds.ID_CERTIFICATE = "-1";

            return eds;
        }

        public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
        {
            // As with signatures, the file must belong to this resolution. Each call adds one
            // access record for the given department's DUE.
            REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf));

            if (file == null)
            {
                throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
            }

            REF_FILE_ACCESS_Entity fa = EntityUpdateHelper.AppendChild<REF_FILE_ACCESS_Entity>(file);

            fa.ISN_REF_FILE = fileRef.ISN_REF_FILE;
            fa.ISN_REF_FILE_ACCESS = CreateISN("SEQ_REF_FILE_ACCESS");
            fa.DUE_DEP = clRef.DUE;

            return fa;
        }

        /// <summary>
        /// Non-projects accept only the resolution-author right. A project also accepts the
        /// project-author right.
        /// </summary>
        public bool IsAuthor()
        {
            if (!Res.IsResProject)
            {
                return IsResAuthor();
            }

            return IsResAuthor() || IsResProjectAuthor();
        }

        public bool IsResAuthor()
        {
            var mode = ViewContext.VCmode;
            // In "reg_from_email" view mode, compared without regard to case, a resolution still
            // being added counts as authored by the current user, whatever their rights.
            if ("reg_from_email".Equals(mode, StringComparison.OrdinalIgnoreCase) && Res._State == EntityStateEnum.Added)
            {
                return true;
            }

            return User.Rights.HasAddResolutionFor(Res.DUE, ClassifHelper.DueDep2DueOrganiz);
        }

        public bool IsResProjectAuthor()
        {
            return User.Rights.HasAddResolutionProjectFor(Res.DUE, ClassifHelper.DueDep2DueOrganiz);
        }

        /// <summary>
        /// Adds to the project right a match between the AddResolutionProject flag and the given
        /// option character.
        /// </summary>
        public bool IsResProjectAuthor(char option)
        {
            return User.Rights.HasAddResolutionProjectFor(Res.DUE, ClassifHelper.DueDep2DueOrganiz) &&
                User.Rights.GetDeloRightFlag(AbsoluteRight.AddResolutionProject) == option;
        }

        public bool CanSendResolutionProject()
        {
            // && binds tighter than ||, so this reads: resolution author, or (project author and
            // allowed to send projects).
            return IsResAuthor() || IsResProjectAuthor() && User.Rights.HasSendResolutionProject;
        }

        public bool IsController()
        {
            // With no controller set nobody is a controller, and the rights lookup is skipped.
            if (string.IsNullOrEmpty(Res.DUE_CONTROLLER))
            {
                return false;
            }

            return User.Rights.HasControlResolutionFor(Res.DUE_CONTROLLER, ClassifHelper.DueDep2DueOrganiz);
        }

        /// <summary>
        /// True only when the first repeat record points to this resolution. With no repeat record
        /// the null-conditional yields null, which differs from the ISN, so the result is false.
        /// </summary>
        public bool IsActiveResolution()
        {
            var rep_res = Res.REPEAT_RES_List.FirstOrDefault();

            return rep_res?.ISN_ACTIVE_RESOLUTION == Res.ISN_RESOLUTION;
        }

        /// <summary>
        /// Adds the resolution's participants to the card's inner journal. Journal rights are
        /// checked first; without them the state is only traced and false is returned. For projects
        /// (isResProject) only the author is considered.
        /// </summary>
        public bool UpdateRcJournal(string card, bool isResProject)
        {
            if (!DocHelper.CanJournal())
            {
                AppTrace.Verbose("ViewContext.CURRENT_CARD = {0}", DocHelper.ViewContext.CURRENT_CARD);

                var department = new DEPARTMENT_Ref(DocHelper.ViewContext.CURRENT_CARD).Entity;
                AppTrace.Verbose("RcInCurrentCard = {0}", DocHelper.RcInCurrentCard().ToString());
                AppTrace.Verbose("User.Rights.HasCardRight = {0}", DocHelper.User.Rights.HasCardRight(CardRight.REMARKDOC, ViewContext.CURRENT_CARD).ToString());
                return false;
            }

            // The stored resolution is reloaded with ForceReload, so "changed" means different
            // from what is saved, not from the in-memory copy. A null result is treated as a new
            // resolution.
            var oldRes = EntityHelper.Load<RESOLUTION_Entity>(new RESOLUTION_Ref(Res.ISN_RESOLUTION) { LoadOptions = new LoadOptions { ForceReload = true } });

            // Returns the author's DUE, or an empty string. Journal rule: the parameter must be
            // on, and either journalling for all documents is on or the document has a SPECIMEN.
            // The author must be an internal person (no ISN_CONTACT) on a non-item, and either new
            // or changed against the stored version.
            Func<USER_PARMS_Helper, string> getAuthorDue = uParams =>
            {
                if (!uParams.AddAuthorToJournal)
                {
                    AppTrace.Verbose("uParams.AddAuthorToJournal = {0}", uParams.AddAuthorToJournal.ToString());
                    return string.Empty;
                }

                if (!uParams.AddJournal4DocAll && string.IsNullOrEmpty(Res.DOC_Ref.Entity.SPECIMEN))
                {
                    AppTrace.Verbose("uParams.AddJournal4DocAll = {0}", uParams.AddJournal4DocAll.ToString());
                    AppTrace.Verbose("Res.DOC_Ref.Entity.SPECIMEN = {0}", Res.DOC_Ref.Entity.SPECIMEN ?? string.Empty);

                    return string.Empty;
                }

                var resolutionDue = !Res.IsItem && Res.AUTHOR_Ref != null;
                AppTrace.Verbose("Res.IsItem = {0}", Res.IsItem.ToString());
                AppTrace.Verbose("Res.DUE = {0}", Res.AUTHOR_Ref == null ? "null" : Res.DUE);

                var isNewOrDueChanged = resolutionDue && (oldRes == null || Res.DUE != oldRes.DUE);
                AppTrace.Verbose("oldRes.DUE = {0}", oldRes == null ? "null" : oldRes.DUE);

                var isPersonal = resolutionDue && Res.AUTHOR_Ref.Entity.ISN_CONTACT == null;
                AppTrace.Verbose("Res.ISN_CONTACT = {0}", resolutionDue ? Res.AUTHOR_Ref.Entity.ISN_CONTACT.ToString() : "null");

                return isNewOrDueChanged && isPersonal
                    ? Res.DUE
                    : string.Empty;
            };

            // Returns the controller's DUE when it is new or changed, or when a project became an
            // ordinary resolution. With no controller but a positive CONTROL_STATE, it returns the
            // author DUE passed in, which may itself be empty.
            Func<USER_PARMS_Helper, string, string> getControllerDue = (uParams, aDue) =>
            {
                if (!uParams.AddControllerToJournal)
                {
                    AppTrace.Verbose("uParams.AddControllerToJournal = {0}", uParams.AddControllerToJournal);
                    return string.Empty;
                }

                if (!uParams.AddJournal4DocAll && string.IsNullOrEmpty(Res.DOC_Ref.Entity.SPECIMEN))
                {
                    AppTrace.Verbose("uParams.AddJournal4DocAll = {0}", uParams.AddJournal4DocAll);
                    AppTrace.Verbose("Res.DOC_Ref.Entity.SPECIMEN = {0}", Res.DOC_Ref.Entity.SPECIMEN);
                    return string.Empty;
                }

                var controllerDue = Res.CONTROLLER_Ref != null;
                AppTrace.Verbose("Res.DUE_CONTROLLER = {0}", Res.CONTROLLER_Ref == null ? "null" : Res.DUE_CONTROLLER);

                var isNewOrControllerChanged = controllerDue &&
                    (oldRes == null ||
                    Res.DUE_CONTROLLER != oldRes.DUE_CONTROLLER ||
                    (!Res.IsResProject && oldRes.IsResProject));
                AppTrace.Verbose("oldRes.DUE_CONTROLLER = {0}", oldRes == null ? "null" : oldRes.DUE_CONTROLLER);
                AppTrace.Verbose("Res.IsResProject = {0}", Res.IsResProject.ToString());
                AppTrace.Verbose("oldRes.IsResProject = {0}", oldRes == null ? "null" : oldRes.IsResProject.ToString());

                var isSigned = Res.CONTROL_STATE > 0;
                AppTrace.Verbose("Res.CONTROL_STATE = {0}", Res.CONTROL_STATE == null ? "null" : Res.CONTROL_STATE.Value.ToString());

                if (controllerDue && isNewOrControllerChanged)
                {
                    return Res.DUE_CONTROLLER;
                }
                else if (!controllerDue && isSigned)
                {
                    return aDue;
                }

                return string.Empty;
            };

            Func<USER_PARMS_Helper, IEnumerable<string>> getExecutorDues = uParams =>
            {
                // Executors already stored are excluded, unless the stored version was a project
                // and the current one is not; in that case nobody counts as already journalled.
                IEnumerable<string> oldExecs = oldRes == null ||
                    (!Res.IsResProject && oldRes.IsResProject)
                    ? new string[] { }
                    : oldRes.REPLY_List.Select(r => r.PERSON_Ref.DUE);

                AppTrace.Verbose("oldExecs = {0}", string.Join(",", oldExecs));

                if (!uParams.AddJournal4DocAll && string.IsNullOrEmpty(Res.DOC_Ref.Entity.SPECIMEN))
                {
                    AppTrace.Verbose("uParams.AddJournal4DocAll = {0}", uParams.AddJournal4DocAll.ToString());
                    AppTrace.Verbose("Res.DOC_Ref.Entity.SPECIMEN = {0}", Res.DOC_Ref.Entity.SPECIMEN ?? string.Empty);
                    return new string[] { };
                }

                AppTrace.Verbose("uParams.AddReplyToJournal = {0}", uParams.AddReplyToJournal.ToString());
                if (!uParams.AddReplyToJournal)
                {
                    return new string[] { };
                }

                // Only internal persons (no ISN_CONTACT) qualify. They must be newly added
                // replies, or any reply when the whole resolution turned from project into
                // resolution. Except also drops repeated DUEs.
                return Res.REPLY_List.Where(r =>
                    r.PERSON_Ref.Entity.ISN_CONTACT == null && (
                    r._State == EntityStateEnum.Added ||
                    (oldRes != null &&
                    (!Res.IsResProject && oldRes.IsResProject))))
                    .Select(r => r.PERSON_Ref.DUE)
                    .Except(oldExecs);
            };

            // The author always comes first. Controller and executors are added only when the
            // caller says this is not a project.
            var jpdList = new List<string>();

            var authorDue = getAuthorDue(DocHelper.User.Parms);
            jpdList.Add(authorDue);
            AppTrace.Verbose("authorDue = {0}", authorDue ?? string.Empty);

            if (!isResProject)
            {
                var controllerDue = getControllerDue(DocHelper.User.Parms, authorDue);
                AppTrace.Verbose("controllerDue = {0}", controllerDue ?? string.Empty);

                var executorsDues = getExecutorDues(DocHelper.User.Parms);
                AppTrace.Verbose("executorsDues = {0}", string.Join(",", executorsDues));

                jpdList.Add(controllerDue);
                jpdList.AddRange(executorsDues);
            }

            // Helpers return empty strings for "nothing to add"; removing them makes an empty list
            // mean no journal work, and then false is returned.
            jpdList = jpdList.Where(due => !string.IsNullOrEmpty(due)).ToList();

            AppTrace.Verbose("jpdList.Count = {0}", jpdList.Count);

            jpdList.ForEach(jDUE => AppTrace.Verbose("jpdDUE = {0}", jDUE));

            if (jpdList.Count == 0)
            {
                return false;
            }

            DuplicateEnumerator duplikator = null;

            // With SaveToJournal on, an RS_INNER_DEFAULT_ORIG of 4 stops the update. Any other
            // value initialises the card's duplicator with that value cast to MarkKind.
            if (DocHelper.User.Parms.SaveToJournal)
            {
                if (DocHelper.User.Parms.RS_INNER_DEFAULT_ORIG == 4)
                {
                    return false;
                }

                duplikator = DocHelper.GetDuplicator();
                duplikator.Init((MarkKind)DocHelper.User.Parms.RS_INNER_DEFAULT_ORIG);
            }

            // The card is put into the change set before the journal rows are appended, so they
            // are saved with it.
            DocHelper.Changes.Put(DocHelper.DocRc);

            // Distinct keeps one journal entry per department, for example when the same person is
            // both author and controller.
            foreach (var due in jpdList.Where(due => !string.IsNullOrEmpty(due)).Distinct())
            {
                DocHelper.Append_JOURNAL(CopyKind.INNER, new DEPARTMENT_Ref(due),
                    duplikator);
            }

            return jpdList.Count > 0;
        }

        /// <summary>
        /// Makes the resolution's external executors (replies whose person has an ISN_CONTACT)
        /// addressees of the card. It returns whether any were added.
        /// </summary>
        public bool UpdateRcAddressee()
        {
            var namedSendersList = DocHelper.DocRc.REF_SEND_List.Where(s => s.ISN_CONTACT != null && s.SEND_DATE == null)
                .Select(s => s.ISN_CONTACT.Value);

            // External executors become addressees of the document unless already listed as unsent
            // addressees.
            var mergeList = Res.REPLY_List.Where(r => r.PERSON_Ref.Entity.ISN_CONTACT != null)
                .Select(r => r.PERSON_Ref.Entity.ISN_CONTACT.Value)
                .Except(namedSendersList).ToList();

            // Each remaining contact is appended as a new REF_SEND. The card is put into Changes
            // even when the list is empty.
            foreach (var contact in mergeList)
            {
                DocHelper.Append_REF_SEND(new CONTACT_Ref(contact));
            }

            DocHelper.Changes.Put(DocHelper.DocRc);

            return mergeList.Any();
        }

        /// <summary>
        /// Whether SEV reports exist for one executor. It returns false when no reply has that DUE
        /// or when the executor is internal. SingleOrDefault would throw if two replies shared the
        /// DUE, which the Append methods prevent.
        /// </summary>
        public bool HasSevReports(string replyDue)
        {
            var reply = Entity.REPLY_List.SingleOrDefault(r => r.DUE == replyDue);
            if (reply == null)
            {
                return false;
            }

            var dep = reply.PERSON_Ref.Entity;
            if (dep.ISN_CONTACT == null)
            {
                return false;
            }

            // A count-only query on the card's ISN_DOC and the executor's organisation DUE. The
            // records are not used; only TotalRecords matters.
            var query = new Query<SEV_REPORT_Entity>(LoadMode.FetchCount);
            query.SetCriterion(r => r.ISN_DOC, DocHelper.DocRc.ISN_DOC);
            query.SetCriterion(r => r.DUE_ORGANIZ, dep.DUE_ORGANIZ);

            EntityHelper.Search(query);
            return query.SA.TotalRecords > 0;
        }

        /// <summary>
        /// Copies this resolution into another document as a new resolution under parent_id. The
        /// target card gets its own helper and its own Changes, so nothing from the source's change
        /// set is saved. Failures are returned as the exception, not thrown; null means saved.
        /// </summary>
        public Exception CopyResolution(long doc_id, RESOLUTION_Ref parent_id, RequestContextBase DeloContext)
        {
            try
            {
                var rcHelper = new DOC_RC_Helper(DeloContext, (DOC_RC_Entity)null)
                {
                    Changes = new Changes(),
                    DocRc = EntityHelper.LoadForEdit<DOC_RC_Entity>(new DOC_RC_Ref(doc_id))
                };
                // The new resolution has the source's KIND_RESOLUTION but gets a fresh ISN and,
                // for items, a fresh ITEM_NUMBER from Create.
                var res_helper = rcHelper.CreateResolutionHelper();
                var res = res_helper.Create(Res.KIND_RESOLUTION, parent_id);

                var copyFields = new List<Expression<Func<RESOLUTION_Entity, object>>> {
                    r => r.DUE,
                    r => r.DUE_CONTROLLER,
                    r => r.CONFIDENTIONAL,
                    r => r.NOTE,
                    r => r.SUMMARY,
                    r => r.RESOLUTION_TEXT,
                    r => r.RESUME,
                    r => r.PLAN_DATE,
                    r => r.INTERIM_DATE,
                    r => r.FACT_DATE,
                    r => r.NOTIFY_AUTHOR,
                    r => r.CONTROL_STATE,
                    r => r.LEFT_REZOLUTION,
                    r => r.SEND_DATE,
                    r => r.RESOLUTION_DATE,
                    r => r.ISN_CATEGORY,
                    r => r.ISN_STATUS_EXEC,
                    r => r.CYCLE,
                    r => r.APPROVED,
                    r => r.CASCADE_CONTROL,
                    r => r.RESPRJ_STATUS
                };

                // Each lambda is reduced to its member name so the value can be copied by name
                // with SetVal.
                var field_names = copyFields.Select(f => get_field_name(f.Body)).ToList();
                field_names.ForEach(field_name =>
                {
                    res.SetVal(field_name, Res[field_name]);
                });

                // If the copied dates break the parent or card limits, the thrown exception is
                // caught below and returned before anything is saved.
                if (!res_helper.CheckResolutionDates())
                {
                    throw new Exception("Даты поручения не соответствуют родительской РК/поручению");
                }

                // Replies are copied in ORDER_EXEC order. The target recomputes ORDER_EXEC as each
                // is appended, so the relative order is kept.
                Res.REPLY_List.OrderBy(r => r.ORDER_EXEC).ToList().ForEach(rep => { res_helper.CreateAndCopy_REPLY(rep); });

                Res.REPEAT_RES_List.ForEach(rep => { res_helper.CreateAndCopy_REPEAT_RES(rep); });

                // The copy's participants are journalled on the target card through the new
                // helper. The source's current card is passed along.
                res_helper.UpdateRcJournal(DocHelper.ViewContext.CURRENT_CARD, Res.IsResProject);

                // Saving the target's change set is the last step, so an exception anywhere
                // earlier leaves the target document unchanged.
                rcHelper.Changes.Save();
            }
            catch (Exception e)
            {
                return e;
            }

            return null;
        }

        /// <summary>
        /// Extracts the property name from a lambda body. Value-type members are wrapped in a
        /// conversion to object (a UnaryExpression), which is unwrapped recursively. Any other body
        /// throws NotImplementedException with the expression's text.
        /// </summary>
        private string get_field_name(Expression exp)
        {
            if (exp is MemberExpression)
            {
                return ((MemberExpression)exp).Member.Name;
            }
            else if (exp is UnaryExpression)
            {
                return get_field_name(((UnaryExpression)exp).Operand);
            }
            else
            {
                throw new NotImplementedException(exp.ToString());
            }
        }

        /// <summary>
        /// Copies an executor by department DUE, with its main flag and note. ORDER_EXEC is
        /// assigned by Append_REPLY, and report fields are not copied.
        /// </summary>
        private REPLY_Entity CreateAndCopy_REPLY(REPLY_Entity rep)
        {
            var result = Append_REPLY_Department(rep.PERSON_Ref);

            result.MAIN_FLAG = rep.MAIN_FLAG;
            result.NOTE = rep.NOTE;

            return result;
        }

        private REPEAT_RES_Entity CreateAndCopy_REPEAT_RES(REPEAT_RES_Entity rep)
        {
            // Append_REPEAT_RES throws if the target already has a repeat record, so a source with
            // more than one record would fail on the second.
            var result = Append_REPEAT_RES();
            var copyFields = new List<Expression<Func<REPEAT_RES_Entity, object>>> {
                r => r.INTERVAL_TYPE,
                r => r.INTERVAL_SUBTYPE,
                r => r.DAY_NUMBER,
                r => r.IS_WORKDAY,
                r => r.WEEK_NUMBER,
                r => r.WEEK_DAYS,
                r => r.MONTH_NUMBER,
                r => r.EXPIRE_DATE,
                r => r.REPEAT_COUNT
            };
            var field_names = copyFields.Select(f => get_field_name(f.Body)).ToList();
            field_names.ForEach(field_name =>
            {
                result.SetVal(field_name, rep[field_name]);
            });

            return result;
        }

        /// <summary>
        /// Whether a file may be viewed, recorded per file ISN. A hard-copy file in the list is
        /// always viewable, and a file not in the list never is. Others need resolution visibility
        /// plus the security-level and access-mode rules.
        /// </summary>
        public bool CanViewFile(REF_FILE_Ref fileRef)
        {
            bool result;
            var key = "CanViewFile" + fileRef.ISN_REF_FILE.ToString();
            if (!Known(key, out result))
            {
                REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

                if (file == null || !file.IsResHardCopy)
                {
                    result = file != null && CanView() && HasFileSecurAccess(fileRef);

                    if (result)
                    {
                        // Files in common access mode also need the right to read files in all
                        // cards, or READFILES on at least one of the card's access cards.
                        if (file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_COMMON)
                        {
                            result =
                                User.Rights.HasReadFileInAllCards
                                || DocHelper.DocRc.REF_ACCESS_CARD_List.Any(rac =>
                                    User.Rights.HasCardRight(CardRight.READFILES, rac.DUE, DocHelper.DocRc.DUE_DOCGROUP, DocHelper.DocRc.DUE_CARD_REG))
                            ;
                        }
                    }
                }
                else
                {
                    result = true;
                }
            }

            // Even a recorded answer passes through WarnIfNot again before it is returned.
            return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для просмотра файла"));
        }

        /// <summary>
        /// Security part of file visibility, recorded per file ISN. The file's SECURLEVEL, with
        /// null treated as 0, must be allowed first. The file is expected in the resolution's list;
        /// callers check this first.
        /// </summary>
        private bool HasFileSecurAccess(REF_FILE_Ref fileRef)
        {
            bool result;
            var key = "HasFileSecurAccess" + fileRef.ISN_REF_FILE.ToString();
            if (Known(key, out result))
            {
                return result;
            }

            REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

            result = User.Rights.HasFileSecurAccess(file.SECURLEVEL ?? 0);

            if (result)
            {
                // Selected-departments and selected-users modes need the confidential-file right.
                // The right for "0." grants every file. Otherwise a right for any department in
                // REF_FILE_ACCESS_List is enough.
                if (file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_DUS || file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_USERS)
                {
                    if (!User.Rights.HasViewConfidentionalFile)
                    {
                        result = false;
                    }
                    else if (User.Rights.HasViewConfidentionalFileFor("0."))
                    {
                        result = true;
                    }
                    else
                    {
                        result = file.REF_FILE_ACCESS_List.Any(rfa =>
                            User.Rights.HasViewConfidentionalFileFor(rfa.DUE_DEP));

                        // In selected-users mode a final database lookup decides. Any non-null,
                        // non-DBNull scalar grants access.
                        if (!result && file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_USERS)
                        {
                            var scalar = WorkContext.Current.Head.FetchScalar("ref_file_read_short_view", new object[] { file.ISN_REF_FILE, User.ISN_LCLASSIF });
                            result = scalar != null && !(scalar is DBNull);
                        }
                    }
                }
                else if (file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_DUS_WITHOUT_AUTOGRANT || file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_USERS_WITHOUT_AUTOGRANT)
                {
                    if (!User.Rights.HasViewStrictAccessFile)
                    {
                        result = false;
                    }
                    else if (User.Rights.HasViewStrictAccessFileFor("0."))
                    {
                        result = true;
                    }
                    else
                    {
                        result = file.REF_FILE_ACCESS_List.Any(rfa =>
                            User.Rights.HasViewStrictAccessFileFor(rfa.DUE_DEP));

                        if (!result && file.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_USERS_WITHOUT_AUTOGRANT)
                        {
                            var scalar = WorkContext.Current.Head.FetchScalar("ref_file_read_short_view", new object[] { file.ISN_REF_FILE, User.ISN_LCLASSIF });
                            result = scalar != null && !(scalar is DBNull);
                        }
                    }
                }
            }

            return RegisterAnswer(key, result);
        }

        /// <summary>
        /// Whether the file's content may be changed. The file must exist and be viewable. Hard
        /// copies need author rights. A file's CATEGORY selects whose folder it is in.
        /// </summary>
        public bool CanEditFileContent(REF_FILE_Ref fileRef)
        {
            REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

            if (file == null)
            {
                return false;
            }

            if (!CanViewFile(fileRef))
            {
                return false;
            }

            if (file.IsResHardCopy)
            {
                return CanAuthor();
            }

            #region можно редактировать только свои файлы, если поручение уже отправлено

            // Resolution files without a category, or in "Comments_Ass", belong to the author and
            // are locked by IsEditAvailable once executors have reported.
            if (file.KIND_DOC == KIND_DOC.RES && string.IsNullOrEmpty(file.CATEGORY))
            {
                return CanAuthor() && IsEditAvailable();
            }
            else if (file.KIND_DOC == KIND_DOC.RES && file.CATEGORY == "Comments_Ass")
            {
                return CanAuthor() && IsEditAvailable();
            }
            else
            {
                long isnRep;
                // Any other category is read as the ISN of the executor's reply that owns the
                // file. A category that is not a number refuses the edit.
                if (!long.TryParse(file.CATEGORY, out isnRep))
                {
                    return false;
                }

                // With REPLY_CTRL_RESOLUTION_PROTECTED on, executor files cannot change while
                // CONTROL_STATE is 2.
                if (SysContext.Current.SYS_PARMS.SystemParms.REPLY_CTRL_RESOLUTION_PROTECTED && Res.CONTROL_STATE == 2)
                {
                    return false;
                }

                REPLY_Entity rep = Res.REPLY_List.FirstOrDefault(r => r.ISN_REPLY == isnRep);

                return CanReply(rep);
            }
            #endregion
        }

        /// <summary>
        /// A description change follows exactly the same rule as a content change.
        /// </summary>
        public bool CanEditFileDescription(REF_FILE_Ref fileRef)
        {
            return CanEditFileContent(fileRef);
        }

        /// <summary>
        /// Same category rules as CanEditFileContent, applied to a category before any file exists.
        /// The hard-copy category needs author rights only, without the edit lock.
        /// </summary>
        public bool CanAddFile(string category)
        {
            if (category == REF_FILE_Entity.ResHardCopyCategory)
            {
                return CanAuthor();
            }
            if (category == "Comments_Ass")
            {
                return CanAuthor() && IsEditAvailable();
            }
            if (string.IsNullOrEmpty(category))
            {
                return CanAuthor() && IsEditAvailable();
            }
            else
            {
                long isnRep;
                if (!long.TryParse(category, out isnRep))
                {
                    return false;
                }

                if (SysContext.Current.SYS_PARMS.SystemParms.REPLY_CTRL_RESOLUTION_PROTECTED && Res.CONTROL_STATE == 2)
                {
                    return false;
                }

                REPLY_Entity rep = Res.REPLY_List.FirstOrDefault(r => r.ISN_REPLY == isnRep);

                return CanReply(rep);
            }
        }

        public bool CanEditFileWeight(string category)
        {
            var result = false;

            // Reordering files in the author's folder (null category or "Comments_Ass") needs
            // author rights and an unlocked resolution.
            if (category == null || category == "Comments_Ass")
            {
                result = CanAuthor() && IsEditAvailable();
            }
            else //файл находится в папке исполнителя, что бы редактировать порядок следования необходимы права исполнителя
            {
                // Otherwise the category is parsed as a reply ISN, and the owning executor's
                // CanReply decides.
                result = CanReply(Res.REPLY_List.First(r => r.ISN_REPLY == long.Parse(category)));
            }

            return WarnIfNot(result, "Недостаточно прав для изменения порядка следования файлов");
        }

        /// <summary>
        /// Deleting a file uses the same rule as editing its content.
        /// </summary>
        public bool CanDeleteFile(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanEditFileContent(fileRef), "Недостаточно прав для удаления файла {0}");
        }

        /// <summary>
        /// Signing needs a file in the list, the right to view it, and the right to add signatures.
        /// </summary>
        public bool CanSignFile(REF_FILE_Ref fileRef)
        {
            REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

            if (file == null)
            {
                return false;
            }

            var result = CanViewFile(fileRef) &&
                User.Rights.HasAddEds;

            return WarnIfNot(result, "Недостаточно прав для подписи файла");
        }

        public bool CanCheckSignFile(REF_FILE_Ref fileRef)
        {
            REF_FILE_Entity file = Res.REF_FILE_List.FirstOrDefault(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

            if (file == null)
            {
                return false;
            }

            // Verifying needs at least one signature on the file (EDS_CNT above zero) besides view
            // access and the verification right.
            var result = CanViewFile(fileRef) &&
                file.EDS_CNT > 0 &&
                User.Rights.HasVerifEds;

            return WarnIfNot(result, "Недостаточно прав для проверки подписи файла");
        }

        public IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
        {
            // Files marked Deleted are left out. A null or empty category list means every
            // category, and a non-empty list matches CATEGORY exactly, so a null category matches
            // only when null is listed.
            var files = Res.REF_FILE_List.Where(f =>
                f._State != EntityStateEnum.Deleted &&
                (categories == null || categories.Length == 0 ||
                categories.Contains(f.CATEGORY))
                );

            if (!visibleOnly)
            {
                return files;
            }

            // The visibility filter is lazy: CanViewFile runs when the sequence is enumerated,
            // with answers recorded per file.
            return files.Where(f => CanViewFile((REF_FILE_Ref)f.Ref));
        }

        /// <summary>
        /// Sets the file's security from the card's SECURLEVEL, and sets SEND_ENABLED to 1 unless
        /// it was set explicitly on this file.
        /// </summary>
        public void ApplyDefaultRefFileRules(REF_FILE_Entity rf)
        {
            FileSecurityHelper.SetFileSecurity(rf, this, DocHelper.DocRc.SECURLEVEL);

            if (!rf.IsDirty("SEND_ENABLED"))
            {
                rf.SEND_ENABLED = 1;
            }
        }

        /// <summary>
        /// Attaches an already built file record to the given resolution and gives it a new ISN.
        /// The file is added before ORDERNUM is computed, so its own current ORDERNUM takes part in
        /// the maximum.
        /// </summary>
        public void AddChild(RESOLUTION_Entity res, REF_FILE_Entity file)
        {
            res.REF_FILE_List.Add(file);

            file.ISN_REF_FILE = CreateISN("SEQ_REF_FILE");
            file.ISN_REF_DOC = res.ISN_RESOLUTION;
            file.KIND_DOC = KIND_DOC.RES;

            file.ORDERNUM = res.REF_FILE_List.Max(r => r.ORDERNUM) + 1;
        }

        private bool Verify_REF_FILE_EDS_UpdateRights(RESOLUTION_Helper origH)
        {
            // Signatures of files that already existed may not change in any way. Any such
            // signature record not in the Unchanged state throws, while signatures on newly added
            // files are allowed.
            if (Entity.REF_FILE_List.Any(rf =>
            rf._State != EntityStateEnum.Added &&
            rf.REF_FILE_EDS_List.Any(eds => eds._State != EntityStateEnum.Unchanged)))
            {
                throw AppTrace.Err("Нельзя удалять ЭЦП");
            }

            return true;
        }

        /// <summary>
        /// Checks every changed file against the rights of origH, the helper for the stored
        /// resolution. Once a check has failed, &amp;&amp; skips the later WarnIfNot calls, so only
        /// the first refusal produces its warning.
        /// </summary>
        private bool Verify_REF_FILE_UpdateRights(RESOLUTION_Helper origH)
        {
            bool ret = true;
            foreach (var file in Entity.REF_FILE_List)
            {
                var fileRef = (REF_FILE_Ref)file.Ref;

                switch (file._State)
                {
                    case EntityStateEnum.Added:
                        ret = ret && WarnIfNot(origH.CanAddFile(file.CATEGORY), "Нет прав на добаление файла");
                        break;
                    case EntityStateEnum.Deleted:
                        ret = ret && WarnIfNot(origH.CanDeleteFile(fileRef), "Нет прав на удаление файла");
                        break;
                    case EntityStateEnum.Changed:
                        // A changed category would move the file to another folder and so change
                        // whose rights govern it; it always throws, whatever the rights.
                        if (file.IsDirty("CATEGORY"))
                        {
                            throw AppTrace.Err("Редактирование категории файла недопустимо!");
                        }
                        if (file.IsDirty("NAME"))
                        {
                            ret = ret && WarnIfNot(origH.CanEditFileContent(fileRef),
                                "Нет прав на замену файла");
                        }
                        if (file.IsDirty("DESCRIPTION"))
                        {
                            ret = ret && WarnIfNot(origH.CanEditFileDescription(fileRef),
                                "Нет прав на изменение описания файла");
                        }
                        if (file.IsDirty("ORDERNUM"))
                        {
                            ret = ret && WarnIfNot(origH.CanEditFileWeight(file.CATEGORY), "Нет прав на сортировку файлов");
                        }
                        break;
                }
            }

            return ret;
        }

        public override bool BeforeSave()
        {
            return true;
        }

        /// <summary>
        /// Finds the stored card for the entity's document in the context's Changes and builds the
        /// resolution helper through that card's helper. It returns null when the card is not in
        /// the change set.
        /// </summary>
        public static RESOLUTION_Helper CreateHelper(RESOLUTION_Entity entity, RequestContextBase context)
        {
            var origEntity = context.Changes.Original<DOC_RC_Entity>(entity.DOC_Ref);

            if (origEntity == null)
            {
                return null;
            }

            var helper = context.GetHelper<DOC_RC_Helper>(origEntity);

            return helper.CreateResolutionHelper(entity);
        }

        public bool CheckResolutionDates()
        {
            // Both date checks must return 0. Both -1 (allowed breach) and -2 give false, and
            // their messages are discarded.
            var res = 0;
            string message;

            res = CheckResDateWithParent(out message);
            if (res != 0)
            {
                return false;
            }

            res = CheckPlanDateWithParent(out message);
            if (res != 0)
            {
                return false;
            }

            return res == 0;
        }

        // Если нарушается дата, то возвращает 
        // -2, если запрещено нарушать,
        // -1, если разрешить можно
        public int CheckResDateWithParent(out string message)
        {
            DateTime? limitDate = null;
            message = "";

            // Only KIND_RESOLUTION 1 is checked; every other kind returns 0.
            if (Res.KIND_RESOLUTION == 1)
            {
                RESOLUTION_Entity parentRes = null;

                if (Res.ISN_PARENT_RESOLUTION != null)
                {
                    parentRes = Res.PARENT_RESOLUTION_Ref.Entity;

                    // A parent that is an item does not count as a limit, so such a resolution is
                    // compared with the card's DOC_DATE as if it had none.
                    if (parentRes.KIND_RESOLUTION == 2) // если родительская резолюция - пункт
                    {
                        parentRes = null;
                    }
                }

                if (parentRes != null)
                {
                    limitDate = parentRes.RESOLUTION_DATE;
                    if (limitDate != null)
                    {
                        message = string.Format("Дата резолюции не должна быть меньше даты родительской резолюции ({0:dd.MM.yyyy}) РК № {1}",
                            limitDate, DocHelper.DocRc.FREE_NUM);
                    }
                }
                else
                {
                    limitDate = DocHelper.DocRc.DOC_DATE;
                    if (limitDate != null)
                    {
                        message = string.Format("Дата резолюции не должна быть меньше даты регистрации ({0:dd.MM.yyyy}) РК № {1}",
                            limitDate, DocHelper.DocRc.FREE_NUM);
                    }
                }

                // Only a RESOLUTION_DATE changed in this edit and earlier than the limit counts.
                // Example: parent dated the 10th and new date the 8th gives -2 with the save
                // question when RES_DATE_LESS_PARENT is off, and -1 when it is on.
                if (limitDate != null &&
                    Res.RESOLUTION_DATE != null && Res.IsDirty("RESOLUTION_DATE") &&
                    Res.RESOLUTION_DATE < limitDate)
                {
                    if (!SysContext.Current.SYS_PARMS.SystemParms.RES_DATE_LESS_PARENT)
                    {
                        message = message + "\r\nСохранить резолюцию?";

                        return -2;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Same scheme for PLAN_DATE, which must not be later than the limit. Any parent (items
        /// included) supplies the limit, otherwise the card's PLAN_DATE. The message is filled
        /// whenever a limit exists, so it only matters when the result is not 0.
        /// </summary>
        public int CheckPlanDateWithParent(out string message)
        {
            DateTime? limitDate = null;
            message = "";

            limitDate = null;

            if (Res.ISN_PARENT_RESOLUTION != null)
            {
                limitDate = Res.PARENT_RESOLUTION_Ref.Entity.PLAN_DATE;
                if (limitDate != null)
                {
                    message = string.Format("Плановая дата поручения не должна превышать плановую дату родительского поручения ({0:dd.MM.yyyy}) РК № {1}",
                        limitDate, DocHelper.DocRc.FREE_NUM);
                }
            }
            else
            {
                limitDate = DocHelper.DocRc.PLAN_DATE;
                if (limitDate != null)
                {
                    message = string.Format("Плановая дата поручения не должна превышать плановую дату ({0:dd.MM.yyyy}) РК № {1}",
                        limitDate, DocHelper.DocRc.FREE_NUM);
                }
            }

            // Example: parent plan date the 20th and new plan date the 25th, changed in this edit,
            // gives -2 when RES_PLAN_MORE_PARENT is off and -1 when it is on.
            if (limitDate != null &&
                Res.PLAN_DATE != null && Res.IsDirty("PLAN_DATE") &&
                Res.PLAN_DATE > limitDate)
            {
                if (!SysContext.Current.SYS_PARMS.SystemParms.RES_PLAN_MORE_PARENT)
                {
                    message = message + "\r\nСохранить поручение?";

                    return -2;
                }
                else
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Resolution field names grouped under role names. These are public static arrays, so
        /// their elements can be replaced by any code that holds them.
        /// </summary>
        public static string[] AuthorAttributes =
        {
            "DUE",
            "ITEM_NUMBER",
            "RESOLUTION_TEXT",
            "ISN_CATEGORY",
            "RESOLUTION_DATE",
            "NOTIFY_AUTHOR",
            "PLAN_DATE",
            "CASCADE_CONTROL",
            "CONTROL_DUTY_FLAG",
            "LEFT_REZOLUTION",
            "CYCLE",
            "ISN_PARENT_RESOLUTION",
            "WEIGHT"
        };

        public static string[] ControllerAttributes =
        {
            "DUE_CONTROLLER",
            "FACT_DATE",
            "INTERIM_DATE",
            "RESUME",
            "SUMMARY",
            "NOTE",
            "CONTROL_STATE",
            "CONFIDENTIONAL",
            "ISN_STATUS_EXEC"
        };

        /// <summary>
        /// Unlike the two lists above, these names are fields of the reply records (REPLY_Entity),
        /// such as DUE, MAIN_FLAG and ORDER_EXEC as used by the Append methods.
        /// </summary>
        public static string[] AuthorReplyAttributes =
        {
            "DUE",
            "MAIN_FLAG",
            "ORDER_EXEC",
            "NOTE"
        };

        public static string[] ExecutorAttributes =
        {
            "REPLY_TEXT",
            "REPLY_DATE",
            "ISN_STATUS_REPLY"
        };
    }
}
