/*
 * Runs the save-time checks and side effects for one resolution, project or document item that
 * belongs to a registration card. BeforeSave loads the resolution rule, checks the user's rights
 * when the context asks for it, validates and normalises fields, replies, repeat rules, reminders
 * and files. Save then locks the card, checks the parent link, places the record in the sibling
 * tree by weight and layer, handles children on delete, stores the entity and file contents, and
 * runs the follow-up commands. BeforeSave must run first, because it sets the rule, the
 * weight-only flag and the delayed rights error that Save reads. The document, helpers and rules
 * are looked up lazily and cached in fields for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Res and ResOrig are typed views of the base entity pair. Every document-related property
    /// below is found through Res.ISN_REF_DOC.
    /// </summary>
    class RESOLUTION_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Lazily built helper for the owning card. It stays null when the card can be found
        /// neither in storage nor among the card handlers of this transaction.
        /// </summary>
        private DOC_RC_Helper _docHelper;
        private DOC_RC_Entity _currentDoc;
        private DOC_RC_Entity _originalDoc;
        private RESOLUTION_Entity _parentRes;
        private RESOLUTION_TRule _trule;
        private DOC_RC_TRule _docTrule;
        /// <summary>
        /// Null means not yet computed. The first read of DocInReg or CanEditDoc fills it and later
        /// reads reuse it.
        /// </summary>
        private bool? _docInReg;
        private bool? _canEditDoc;
        /// <summary>
        /// Set by VerifyRights: the record is inserted or deleted, or its WEIGHT or parent link
        /// changed. Other handlers read it through VerifiedWeightModify.
        /// </summary>
        private bool _weightModify;
        /// <summary>
        /// Set by VerifyRights when WEIGHT is the only change to the record and its children. In
        /// that mode rights errors raised through LogicTraceErrInVerify are stored, not thrown.
        /// </summary>
        private bool _onlyWeightModify;
        /// <summary>
        /// Holds the last rights message stored in weight-only mode. Save throws it unless a
        /// related handler in the same transaction justifies the reordering.
        /// </summary>
        private string _delayedLogicTraceErr;

        /// <summary>
        /// ResOrig can be null for a new record, as the null checks in BeforeSave and
        /// AdjustTreePosition allow.
        /// </summary>
        public RESOLUTION_Entity Res { get { return (RESOLUTION_Entity)Entity; } }
        public RESOLUTION_Entity ResOrig { get { return (RESOLUTION_Entity)Original; } }

        /// <summary>
        /// Uses the stored original card only when the card ISN is already permanent. For a
        /// temporary ISN, or when nothing is stored, it takes the card entity from a DOC_RC_TRIT
        /// handler in the same transaction with the same ISN_DOC.
        /// </summary>
        private DOC_RC_Helper DocHelper
        {
            get
            {
                if (_docHelper == null)
                {
                    DOC_RC_Entity doc = null;
                    SequenceMap map = GetSequenceMap();
                    if (!map.IsTemp(Res.ISN_REF_DOC))
                        doc = this.OriginalDoc;
                    if (doc == null)
                        doc = TIL.OfType<DOC_RC_TRIT>().Select(t => t.Entity).OfType<DOC_RC_Entity>().FirstOrDefault(d => d.ISN_DOC == Res.ISN_REF_DOC);
                    if (doc != null) _docHelper = Context.GetHelper<DOC_RC_Helper>(doc);
                }
                return _docHelper;
            }
        }

        /// <summary>
        /// Prefers the card as edited in this transaction. Otherwise it falls back to the stored
        /// original, so the result is reference-equal to OriginalDoc exactly when the card is not
        /// being saved alongside. Save and SaveSstu rely on that equality.
        /// </summary>
        private DOC_RC_Entity CurrentDoc
        {
            get
            {
                if (_currentDoc == null)
                {
                    _currentDoc = TIL.OfType<DOC_RC_TRIT>().Select(t => t.Entity).OfType<DOC_RC_Entity>().FirstOrDefault(d => d.ISN_DOC == Res.ISN_REF_DOC)
                                  // повторы резолюций могут указывать на старый документ
                                  ?? this.OriginalDoc;
                }
                return _currentDoc;
            }
        }

        /// <summary>
        /// Loaded once through DOC_Ref and cached. It holds the card's stored state, not the edited
        /// one.
        /// </summary>
        private DOC_RC_Entity OriginalDoc
        {
            get
            {
                if (_originalDoc == null)
                    _originalDoc = GetOriginal<DOC_RC_Entity>(Res.DOC_Ref);
                return _originalDoc;
            }
        }

        /// <summary>
        /// Returns null for a top-level record. A temporary parent ISN is first turned into its
        /// permanent value through the sequence map, then the parent is reloaded from storage, so
        /// it reflects what is already saved.
        /// </summary>
        private RESOLUTION_Entity ParentRes
        {
            get
            {
                if (_parentRes == null)
                {
                    if (Res.ISN_PARENT_RESOLUTION.HasValue)
                    {
                        var map = GetSequenceMap();
                        var isnParentRes = map.IsTemp(Res.ISN_PARENT_RESOLUTION)
                                               ? new RESOLUTION_Ref(map.GetFixed(Res.ISN_PARENT_RESOLUTION).Value)
                                               : Res.PARENT_RESOLUTION_Ref;
                        _parentRes = EntityHelper.Load<RESOLUTION_Entity>(isnParentRes, LoadOptions.Reload);
                    }
                }
                return _parentRes;
            }
        }

        /// <summary>
        /// Only BeforeSave assigns it, so it is null until then. Save and UpdateChilResolutions
        /// test it for null before reading its flags.
        /// </summary>
        private RESOLUTION_TRule Trule
        {
            get { return _trule; }
        }

        /// <summary>
        /// Rule of the card chosen by CurrentDoc, so it follows the in-transaction card when one
        /// exists.
        /// </summary>
        private DOC_RC_TRule DocTrule
        {
            get
            {
                if (_docTrule == null)
                    _docTrule = GetRule<DOC_RC_TRule>(CurrentDoc);
                return _docTrule;
            }
        }

        /// <summary>
        /// True when the card itself is being created, or when its rule is in the "registr" save
        /// mode. This selects which edit right CanEditDoc and CanEditDocRightName use.
        /// </summary>
        private bool DocInReg
        {
            get
            {
                if (_docInReg == null)
                    _docInReg = DocHelper.DocRc._State == EntityStateEnum.Inserted || DocTrule.rc_save_mode == "registr";
                return _docInReg.Value;
            }
        }

        /// <summary>
        /// Outside registration it uses the ordinary card edit right. During registration a card
        /// being inserted is always editable; an existing card needs the registration edit right.
        /// </summary>
        private bool CanEditDoc
        {
            get
            {
                if (_canEditDoc == null)
                {
                    if (!DocInReg)
                        _canEditDoc = DocHelper.CanEdit();
                    else
                    {
                        if (DocHelper.DocRc._State == EntityStateEnum.Inserted)
                            _canEditDoc = true;
                        else
                            _canEditDoc = DocHelper.CanEditRegister();
                    }
                }
                return _canEditDoc.Value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="original"></param>
        public RESOLUTION_TRIT(RESOLUTION_Entity entity, RESOLUTION_Entity original)
            : base(entity, original)
        {
        }

        /// <summary>
        /// True only for a record whose tree position changed and which passed its own rights
        /// checks with no stored message. Save of a sibling that changed only its weight uses this
        /// to accept its reorder.
        /// </summary>
        internal bool VerifiedWeightModify()
        {
            return _weightModify && string.IsNullOrEmpty(_delayedLogicTraceErr);
        }

        /// <summary>
        /// In weight-only mode it formats and keeps the message and returns, so verification goes
        /// on. A later call replaces an earlier message. In every other mode it throws at once.
        /// Checks that call LogicTrace.Err directly are never delayed.
        /// </summary>
        private void LogicTraceErrInVerify(string msg, params object[] args)
        {
            if (_onlyWeightModify)
            {
                _delayedLogicTraceErr = String.Format(msg, args);
                return;
            }
            throw LogicTrace.Err(msg, args);
        }

        /// <summary>
        /// Follows the same three branches as CanEditDoc, so an error names the right that was
        /// actually checked.
        /// </summary>
        protected string CanEditDocRightName
        {
            get
            {
                if (!DocInReg)
                    return "\"Редактирование РК\"";
                if (DocHelper.DocRc._State == EntityStateEnum.Inserted)
                    return "\"Регистрация документов\"";
                return "редактировать РК в режиме \"Регистрации\"";
            }
        }

        /// <summary>
        /// Проверяет права. 
        /// </summary>
        protected void VerifyRights()
        {
            // Example: a modified record with WEIGHT 3→4 and the same parent gives true; a
            // modified record with only its text changed gives false; any insert or delete gives
            // true.
            _weightModify = Res._State == EntityStateEnum.Modified && (Res.WEIGHT != ResOrig.WEIGHT ||
                                                                       Res.ISN_PARENT_RESOLUTION !=
                                                                       ResOrig.ISN_PARENT_RESOLUTION) ||
                            Res.IsState(EntityStateEnum.Deleted, EntityStateEnum.Inserted);
            // Needs WEIGHT to differ, nothing else on the record to differ, and no child in a
            // state other than Normal. Moving to another parent is therefore not weight-only and
            // is checked strictly.
            _onlyWeightModify = Res._State == EntityStateEnum.Modified && Res.WEIGHT != ResOrig.WEIGHT &&
                                !IsModifiedExceptFields(Res, ResOrig, "WEIGHT") &&
                                !Res.Children<EntityBase>(true, true).Any(ch => ch._State != EntityStateEnum.Normal);

            // Checks read access to the card first. In weight-only mode the message is stored and
            // the checks go on.
            if (!DocHelper.CanView())
                LogicTraceErrInVerify("РК не доступна пользователю на чтение.");

            // helper judges the new state of the record and helperOrig the stored state.
            // helperOrig is null only for inserts, and the branches below that use it run only for
            // records that already exist.
            RESOLUTION_Helper helper = DocHelper.CreateResolutionHelper(Res);
            RESOLUTION_Helper helperOrig = Res._State == EntityStateEnum.Inserted ? null : Context.GetHelper<RESOLUTION_Helper>(ResOrig);
            if (helperOrig != null && !helperOrig.CanView())
                LogicTraceErrInVerify("Поручение не доступно пользователю на чтение.");


            // Items are judged by card edit and controller rights; resolutions and projects, in
            // the else branch, by author rights.
            if (Res.KIND_RESOLUTION == KIND_RESOLUTION_Values.ITEM)
            {
                // Adding an item needs the card edit right and throws at once, even in weight-only
                // mode.
                if (Res._State == EntityStateEnum.Inserted)
                {
                    if (!CanEditDoc)
                        throw LogicTrace.Err("Нет права {0}.", CanEditDocRightName);
                }
                else if (Res._State == EntityStateEnum.Deleted || !HasChanges || IsModifiedExceptFields(Res, "ACCEPT_CONTROL"))
                {
                    // Reached on delete, on a save with no changes, or when anything other than
                    // ACCEPT_CONTROL changed. An item already under control needs the controller
                    // right on its stored state; any other item needs the card edit right.
                    if (ResOrig.ACCEPT_CONTROL == 1)
                    {
                        if (!helperOrig.IsController())
                            LogicTraceErrInVerify("Нет права \"Контроль исполнения поручений\".");
                    }
                    else if (!CanEditDoc)
                        LogicTraceErrInVerify("Нет права {0}.", CanEditDocRightName);
                }
                // Putting an item under control, whether as a new item or by switching the flag
                // from 0 with the same controller, needs the controller right on the new state. If
                // the controller also changed, BeforeSave later clears the flag instead.
                if (Res.ACCEPT_CONTROL == 1)
                {
                    if (Res._State == EntityStateEnum.Inserted || (ResOrig.ACCEPT_CONTROL.GetValueOrDefault() == 0 && ResOrig.DUE_CONTROLLER == Res.DUE_CONTROLLER))
                    {
                        if (!helper.IsController())
                            throw LogicTrace.Err("Нет права \"Контроль исполнения поручений\".");
                    }
                }
                // Reply and file rights are not checked on delete, because the whole item is
                // removed under the checks above.
                if (Res._State != EntityStateEnum.Deleted)
                {
                    Verify_ITEM_REPLY_Rights(DocHelper, helperOrig, helper);
                    Verify_ITEM_REF_FILE_Rights(DocHelper, helperOrig, helper);
                }
            }
            else
            {
                // An unsent, unapproved record is a project and may be entered with either the
                // resolution right or the project right. A sent or approved one needs the full
                // resolution right.
                if (Res._State == EntityStateEnum.Inserted)
                {
                    if (!Res.SEND_DATE.HasValue && Res.APPROVED != 1)
                    {
                        if (!helper.IsResAuthor() && !helper.IsResProjectAuthor())
                            throw LogicTrace.Err("Нет ни права \"Ввод резолюций\", ни права \"Ввод проектов резолюций\".");
                    }
                    else if (!helper.IsResAuthor())
                        throw LogicTrace.Err("Нет права \"Ввод резолюций\".");

                    // Without a send date the project file rules apply. A sent resolution goes
                    // through the reply and file rules for resolutions.
                    if (!Res.SEND_DATE.HasValue)
                        Verify_PROJECT_REF_FILE_Rights(DocHelper, helperOrig, helper);
                    else
                    {
                        Verify_RESOL_REPLY_Rights(DocHelper, helperOrig, helper);
                        Verify_RESOL_REF_FILE_Rights(DocHelper, helperOrig, helper);
                    }
                }
                else if (!ResOrig.SEND_DATE.HasValue) // изменение проекта
                {
                    // Editing a project needs one of the two author rights on its stored state.
                    if (!helperOrig.IsResAuthor() && !helperOrig.IsResProjectAuthor())
                        LogicTraceErrInVerify("Нет ни права \"Ввод резолюций\", ни права \"Ввод проектов резолюций\".");

                    // Changing the author of a project needs an author right on the new state. The
                    // one exception is a project that stays unsent while CB_FUNCTIONS is on and
                    // both the old and the new author are in the list read by AuthorsInCBTechList.
                    if (ResOrig.DUE != Res.DUE && !helper.IsResAuthor() && !helper.IsResProjectAuthor())
                    {
                        bool cbNotAuthorModifyCheck = !Res.SEND_DATE.HasValue && Context.SYS_PARAMS().IsOptionAvailable("CB_FUNCTIONS") &&
                                                      AuthorsInCBTechList();
                        if (!cbNotAuthorModifyCheck)
                            LogicTraceErrInVerify("Нет ни права \"Ввод резолюций\", ни права \"Ввод проектов резолюций\".");
                    }

                    // Approving or sending a project that was not approved needs the full
                    // resolution right.
                    if (ResOrig.APPROVED.GetValueOrDefault() == 0 && (Res.SEND_DATE.HasValue || Res.APPROVED == 1)
                        && !helper.IsResAuthor())
                        LogicTraceErrInVerify("Нет права \"Ввод резолюций\".");

                    // Sending an approved project is also allowed with the project right when it
                    // has permission '2'. A user with only the plain project right gets the more
                    // specific message; outside weight-only mode that first call throws.
                    if (ResOrig.APPROVED == 1 && Res.SEND_DATE.HasValue && !helper.IsResAuthor() && !helper.IsResProjectAuthor('2'))
                    {
                        if (helper.IsResProjectAuthor())
                            LogicTraceErrInVerify("Нет разрешения на операцию рассылки проекта резолюции у права \"Ввод проектов резолюций\".");
                        LogicTraceErrInVerify("Нет ни права \"Ввод резолюций\", ни права \"Ввод проектов резолюций\".");
                    }

                    // File rights are checked as for projects even when the project is being sent
                    // in this save.
                    if (Res._State != EntityStateEnum.Deleted)
                        Verify_PROJECT_REF_FILE_Rights(DocHelper, helperOrig, helper);
                }
                else // изменение резолюции
                {
                    // On a sent resolution, deleting it, saving it without changes, changing
                    // author attributes or changing repeat rules needs the resolution right.
                    // Changing only controller attributes also accepts the controller right.
                    if (Res._State == EntityStateEnum.Deleted || !HasChanges || IsFieldModified(Res, RESOLUTION_Helper.AuthorAttributes) ||
                        HasChanged(Res.REPEAT_RES_List))
                    {
                        if (!helperOrig.IsResAuthor())
                            LogicTraceErrInVerify("Нет права \"Ввод резолюций\".");
                    }
                    else if (IsFieldModified(Res, RESOLUTION_Helper.ControllerAttributes) && !helperOrig.IsResAuthor() && !helperOrig.IsController())
                    {
                        LogicTraceErrInVerify("Нет ни права \"Ввод резолюций\", ни права \"Контроль исполнения поручений\".");
                    }

                    // A change of author always needs the resolution right on the new state and
                    // throws at once, even in weight-only mode.
                    if (ResOrig.DUE != Res.DUE && !helper.IsResAuthor())
                        throw LogicTrace.Err("Нет права \"Ввод резолюций\".");

                    // Reply and file rights are checked only when the record is kept.
                    if (Res._State != EntityStateEnum.Deleted)
                    {
                        Verify_RESOL_REPLY_Rights(DocHelper, helperOrig, helper);
                        Verify_RESOL_REF_FILE_Rights(DocHelper, helperOrig, helper);
                    }
                }

                // Проверка назначения прав
                if ((Res._State == EntityStateEnum.Inserted || (Res._State == EntityStateEnum.Modified && Res.DUE != ResOrig.DUE))
                    && DocHelper.Entity._State != EntityStateEnum.Inserted && GetRule<DOC_RC_TRule>(DocHelper.Entity).rc_save_mode != "registr"
                    && Res.DUE.StartsWith("0."))
                {
                    // Reached for a new record or a changed author, on an existing card outside
                    // registration mode, when the author DUE starts with "0.". The two rights say
                    // whether the user may choose an author from outside the card's access cards
                    // for resolutions or for projects.
                    bool authorHasUnlimitedAccessResCard = Context.User().Rights.HasDeloRight(AbsoluteRight.AddResolutionIsUnlim);
                    bool authorHasUnlimitedAccessResProjectCard = Context.User().Rights.HasDeloRight(AbsoluteRight.AddResolutionProjectIsUnlim);

                    // A user with both unlimited rights skips the author membership check.
                    if (!authorHasUnlimitedAccessResCard || !authorHasUnlimitedAccessResProjectCard)
                    {
                        DEPARTMENT_Entity publicAuthorDo = Res.AUTHOR_Ref.Entity;
                        // The check applies only when the author's department is absent from the
                        // card's REF_ACCESS_CARD_List. An author that does not resolve to a
                        // department skips it.
                        if (publicAuthorDo != null &&
                            !DocHelper.Entity.REF_ACCESS_CARD_List.Any(
                                                        rac => rac.DUE == publicAuthorDo.DEPARTMENT_DUE))
                        {
                            // For an unsent record it is allowed when the matching unlimited right
                            // backs the user's author or project right. Otherwise it still passes
                            // only when CB_FUNCTIONS is on, it is not a modification with authors
                            // outside the list, and the user holds at least one unlimited right.
                            // Example: CB on, an insert, only the project unlimited right, and
                            // only the resolution author right: it passes.
                            if (!Res.SEND_DATE.HasValue)
                            {
                                if (!((helper.IsResAuthor() && authorHasUnlimitedAccessResCard) ||
                                    (helper.IsResProjectAuthor() && authorHasUnlimitedAccessResProjectCard)))
                                    if (!Context.SYS_PARAMS().IsOptionAvailable("CB_FUNCTIONS") ||
                                        Res._State == EntityStateEnum.Modified && !AuthorsInCBTechList() ||
                                        !authorHasUnlimitedAccessResCard && !authorHasUnlimitedAccessResProjectCard)
                                        throw LogicTrace.Err("В качестве автора резолюции не может быть указано должностное лицо, которое не принадлежит картотекам РК.");

                            }
                            else if (!(helper.IsResAuthor() && authorHasUnlimitedAccessResCard))
                                throw LogicTrace.Err("В качестве автора резолюции не может быть указано должностное лицо, которое не принадлежит картотекам РК.");
                        }
                    }
                }
            }
            // Reminder and signature checks run for every kind of record that is kept.
            if (Res._State != EntityStateEnum.Deleted)
            {
                Verify_REMINDER_Rights(helper);
                Verify_REF_FILE_EDS_Rights();
            }
        }

        /// <summary>
        /// Операции перед сохранением.
        /// </summary>
        public override void BeforeSave()
        {
            // The base step runs first. The rule is loaded next so that VerifyRights and later
            // Save can read Trule.
            base.BeforeSave();

            _trule = GetRule<RESOLUTION_TRule>(Res);

            // Rights are checked only when the context asks. Without it the weight-only flags stay
            // false and nothing is delayed.
            if (Context.VerifyRights)
                VerifyRights();

            if (Res._State == EntityStateEnum.Inserted || Res._State == EntityStateEnum.Modified)
            {
                // Validates the record's own key with no parent entity.
                ValidateChildKeys(null, Res, "Основные сведения", "ISN_RESOLUTION", null);

                // A new record gets the default confidentiality only when the caller did not set
                // the field explicitly.
                if (Res._State == EntityStateEnum.Inserted && !Res.IsDirty("CONFIDENTIONAL"))
                    Res.CONFIDENTIONAL = (int)KIND_CONFIDENTIONAL_Values.NO;

                // Items must not be confidential, and a missing ACCEPT_CONTROL defaults to NO.
                if (Res.IsItem)
                {
                    CheckItemRequiredFields();
                    if (Res.CONFIDENTIONAL != (int)KIND_CONFIDENTIONAL_Values.NO)
                        throw AppTrace.Err("Поле \"Признак конфиденциальности\" не должно быть заполнено.");
                    if (Res.ACCEPT_CONTROL == null)
                        Res.ACCEPT_CONTROL = (int)ACCEPT_CONTROL_Values.NO;
                    // Changing the controller of an item under control clears the flag.
                    // CheckModifiedFields accepts this because it allows clearing the flag when
                    // DUE_CONTROLLER changed.
                    if (Res.ACCEPT_CONTROL == (int)ACCEPT_CONTROL_Values.YES && IsFieldModified(Res, "DUE_CONTROLLER"))
                        Res.ACCEPT_CONTROL = (int)ACCEPT_CONTROL_Values.NO;
                }
                else if (Res.IsResProject)
                    CheckResolutionProjestFields();
                else
                    CheckResolutionFields();

                // Runs after the kind-specific checks, so a new record's required fields are
                // checked before the rules for changes.
                CheckModifiedFields();

                // Plan, interim and fact dates keep only their date part. Example: 12:30 on a day
                // becomes midnight of that day.
                if (Res.PLAN_DATE != null)
                    Res.PLAN_DATE = Res.PLAN_DATE.Value.Date;

                if (Res.INTERIM_DATE != null)
                    Res.INTERIM_DATE = Res.INTERIM_DATE.Value.Date;

                if (Res.FACT_DATE != null)
                    Res.FACT_DATE = Res.FACT_DATE.Value.Date;
            }
            else if (Res._State == EntityStateEnum.Deleted)
            {
                // Deleting a sent record is refused under the protection parameter if any stored
                // reply already has a REPLY_DATE.
                if (ResOrig.SEND_DATE.HasValue && SysContext.Current.SYS_PARMS.SystemParms.ResolutionReplyDeleteProtected)
                {
                    if (ResOrig.REPLY_List.Exists(r => r.REPLY_DATE != null))
                        throw LogicTrace.Err("Удаление поручения запрещено при наличии отчетов исполнителей.");
                }
            }
            // Each reply is checked. Only replies that are not deleted count as executors. New
            // replies copy the record's PLAN_DATE after the plan date was cut to a day.
            bool hasExec = false;
            foreach (var reply in Res.REPLY_List)
            {
                CheckReply(reply);
                hasExec = hasExec || reply._State != EntityStateEnum.Deleted;

                if (reply.IsState(EntityStateEnum.Inserted))
                    reply.PLAN_DATE = Res.PLAN_DATE;

                // Only a new reply is tested for a duplicate executor: another live reply with the
                // same DUE and a different ISN_REPLY makes it fail.
                if (reply._State == EntityStateEnum.Inserted && Res.REPLY_List.Any(arep => arep._State != EntityStateEnum.Deleted && arep.DUE == reply.DUE && arep.ISN_REPLY != reply.ISN_REPLY))
                    throw LogicTrace.Err("В реквизите \"Исполнители поручения\" не должно быть несколько записей для одного должностного лица.");
            }
            // An empty or fully deleted reply list is accepted only for projects.
            if (!hasExec && !Res.IsResProject)
                throw LogicTrace.Err("Не указаны исполнители поручения.");


            EntityTRIT.AdjustOrdernumNull(Res.REPLY_List, "ORDER_EXEC");

            // The first send of a modified project forces APPROVED to 1. This runs before the
            // default below, so a sent record never gets 0.
            if (Res._State == EntityStateEnum.Modified)
            {
                if (!ResOrig.SEND_DATE.HasValue && Res.SEND_DATE.HasValue && Res.APPROVED != 1)
                    Res.APPROVED = 1;
            }
            // An unsent record with no approval value becomes an unapproved project with 0.
            if ((Res._State == EntityStateEnum.Inserted || Res._State == EntityStateEnum.Modified)
                && !Res.SEND_DATE.HasValue && !Res.APPROVED.HasValue)
                Res.APPROVED = 0;

            // The send date is cut to whole seconds only when it is new or differs from the stored
            // one at second precision. Example: stored 10:00:00, new 10:00:00.400 compare equal
            // after truncation, so the field is not reassigned.
            if (Res.SEND_DATE != null && (ResOrig == null || ResOrig.SEND_DATE == null
                                          || DbDateTime.TruncateToSec(ResOrig.SEND_DATE.Value) != DbDateTime.TruncateToSec(Res.SEND_DATE.Value)))
                Res.SEND_DATE = DbDateTime.TruncateToSec(Res.SEND_DATE.Value);

            EntityTRIT.AdjustOrdernum1(Res.REPLY_List, "ORDER_EXEC");

            // The child checks run after the reply checks and after the field defaults above.
            Validate_REPEAT_RES(Res);
            Validate_REF_FILE(Res);
            Validate_REMINDER();
            Validate_PROLONGATION();
        }

        private void Validate_PROLONGATION()
        {
        }

       
        /// <summary>
        /// Caches the DUE list of department entries of the user list under a fixed key for one
        /// minute. When the list is missing, an empty list is cached, so the result is false. Both
        /// the stored and the new author DUE must be present. It reads ResOrig, and it is only
        /// called for modified records.
        /// </summary>
        private bool AuthorsInCBTechList()
        {
            var cacheKey = "USER_LIST#Перенаправление_проекта_резолюции";
            var cacheValue = WorkContext.Current.Cache[cacheKey];
            IEnumerable<string> dueUserList = null;
            if (cacheValue == null || !(cacheValue is IEnumerable<string>))
            {
                var query = new Query<USER_LISTS_Entity>();
                query.SetCriterion(ul => ul.CLASSIF_ID, USER_LISTS_Helper.ClassifId("DEPARTMENT"));
                query.SetCriterion(ul => ul.ISN_LCLASSIF, -99L);
                query.SetCriterion(ul => ul.LIST_KIND, 1);
                query.SetCriterion(ul => ul.NAME, "#Перенаправление_проекта_резолюции");

                var usrList = EntityHelper.Search(query).FirstOrDefault();

                if (usrList != null)
                {
                    var userQuery = new Query<DEPARTMENT_Entity>(LoadMode.ForSave);
                    userQuery.SA.Criteria.Add("LISTITEM.ISN_LIST", usrList.ISN_LIST.ToString());

                    dueUserList = EntityHelper.Search(userQuery).Select(dep => dep.DUE).ToArray();
                }
                else
                    dueUserList = new List<string>();

                WorkContext.Current.Cache.Insert(cacheKey, dueUserList, TimeSpan.FromMinutes(1));
            }
            else
                dueUserList = (IEnumerable<string>) cacheValue;
            return dueUserList.Contains(ResOrig.DUE) && dueUserList.Contains(Res.DUE);
        }

        /// <summary>
        /// A deleted signature on a kept file is accepted only when its certificate is the SES one,
        /// or when the context holds a true parameter under the key built from its ISN. Signatures
        /// on files being deleted are not checked here.
        /// </summary>
        private void Verify_REF_FILE_EDS_Rights()
        {
            var foreignEds = Res.REF_FILE_List
               .Where(f => f._State != EntityStateEnum.Deleted).SelectMany(f => f.REF_FILE_EDS_List);
            foreach (var ed in foreignEds)
            {
                bool ident = ed.ID_CERTIFICATE == SecurityHelper.ID_CERTIFICATE_SES;
                if (ed._State == EntityStateEnum.Deleted && !ident && !Context.GetParam<bool>(" REF_FILE_EDS-" + ed.ISN_REF_FILE_EDS))
                    throw LogicTrace.Err("Не удалось проверить закрытый ключ, с помощью которого ЭП была сделана.");
            }
        }

        /// <summary>
        /// The card's helper and helperOrig arguments are not read. Decisions use helper (the new
        /// state) and CanEditDoc.
        /// </summary>
        private void Verify_ITEM_REPLY_Rights(DOC_RC_Helper docHelper,
            RESOLUTION_Helper helperOrig, RESOLUTION_Helper helper)
        {
            foreach (var rep in Res.REPLY_List)
            {
                // A new reply on an existing item under control needs the controller right.
                // Otherwise it needs the card edit right. With REP_SELF on, a reply arriving with
                // executor fields already filled also needs the right to report on that reply.
                if (rep._State == EntityStateEnum.Inserted)
                {
                    if (Res._State != EntityStateEnum.Inserted && Res.ACCEPT_CONTROL == 1)
                    {
                        if (!helper.IsController())
                            throw LogicTrace.Err("Нет права \"Контроль исполнения поручений\".");
                    }
                    else if (!CanEditDoc)
                        throw LogicTrace.Err("Нет права {0}.", CanEditDocRightName);

                    if (Context.SYS_PARAMS().SystemParms.REP_SELF &&
                        RESOLUTION_Helper.ExecutorAttributes.Any(attr => rep[attr] != null) && !helper.CanReply(rep))
                        throw LogicTrace.Err("Нет права \"Исполнение поручений\".");
                }
                else if (rep._State == EntityStateEnum.Deleted || IsModifiedExceptFields(rep, RESOLUTION_Helper.ExecutorAttributes))
                {
                    if (Res.ACCEPT_CONTROL == (int)ACCEPT_CONTROL_Values.YES)
                    {
                        if (!helper.IsController())
                            throw LogicTrace.Err("Нет права \"Контроль исполнения поручений\".");
                    }
                    else if (!CanEditDoc)
                        throw LogicTrace.Err("Нет права {0}.", CanEditDocRightName);
                }
                // Changes to executor attributes of an existing reply: with REP_SELF only the
                // reporting right counts; otherwise under control the controller or the reporting
                // right is enough, and without control the card edit or the reporting right is
                // enough.
                if (rep._State == EntityStateEnum.Modified && IsFieldModified(rep, RESOLUTION_Helper.ExecutorAttributes))
                {
                    if (Context.SYS_PARAMS().SystemParms.REP_SELF)
                    {
                        if (!helper.CanReply(rep))
                            throw LogicTrace.Err("Нет права \"Исполнение поручений\".");
                    }
                    else if (Res.ACCEPT_CONTROL == (int)ACCEPT_CONTROL_Values.YES)
                    {
                        if (!helper.IsController() && !helper.CanReply(rep))
                            throw LogicTrace.Err("Нет ни права \"Исполнение поручений\", ни права \"Контроль исполнения поручений\".");
                    }
                    else if (!CanEditDoc && !helper.CanReply(rep))
                        throw LogicTrace.Err("Нет ни права \"Исполнение поручений\", ни права {0}.",
                                CanEditDocRightName);
                }
            }
        }

        /// <summary>
        /// The resolution version of the reply rules, where the resolution right takes the place of
        /// the card edit right.
        /// </summary>
        private void Verify_RESOL_REPLY_Rights(DOC_RC_Helper docHelper,
            RESOLUTION_Helper helperOrig, RESOLUTION_Helper helper)
        {
            foreach (var rep in Res.REPLY_List)
            {
                if (rep._State == EntityStateEnum.Inserted)
                {
                    // Adding a reply to an existing resolution needs the resolution right. For a
                    // new resolution the insert checks in VerifyRights already covered it.
                    if (Res._State != EntityStateEnum.Inserted && !helper.IsResAuthor())
                        throw LogicTrace.Err("Нет права \"Ввод резолюций\".");

                    if (Context.SYS_PARAMS().SystemParms.REP_SELF &&
                        RESOLUTION_Helper.ExecutorAttributes.Any(attr => rep[attr] != null) && !helper.CanReply(rep))
                        throw LogicTrace.Err("Нет права \"Исполнение поручений\".");
                }
                else if (rep._State == EntityStateEnum.Deleted || IsFieldModified(rep, RESOLUTION_Helper.AuthorReplyAttributes))
                {
                    if (!helper.IsResAuthor())
                        throw LogicTrace.Err("Нет права \"Ввод резолюций\".");
                }
                // Without REP_SELF any one of the reporting, resolution or controller rights
                // allows changes to executor attributes.
                if (rep._State == EntityStateEnum.Modified && IsFieldModified(rep, RESOLUTION_Helper.ExecutorAttributes))
                {
                    if (Context.SYS_PARAMS().SystemParms.REP_SELF)
                    {
                        if (!helper.CanReply(rep))
                            throw LogicTrace.Err("Нет права \"Исполнение поручений\".");
                    }
                    else if (!helper.CanReply(rep) && !helper.IsResAuthor() && !helper.IsController())
                    {
                        throw LogicTrace.Err("Нет ни права \"Исполнение поручений\", ни права \"Ввод резолюций\", ни права \"Контроль исполнения поручений\".");
                    }
                }
            }
        }

        /// <summary>
        /// A file with no CATEGORY, or a hard copy, belongs to the item itself. Any other CATEGORY
        /// holds a reply ISN as a string and ties the file to that reply.
        /// </summary>
        private void Verify_ITEM_REF_FILE_Rights(DOC_RC_Helper docHelper,
            RESOLUTION_Helper helperOrig, RESOLUTION_Helper helper)
        {
            foreach (var rf in Res.REF_FILE_List)
            {
                // Item-level files follow the same controller or card edit choice as replies.
                // Changed and deleted files use the control flag even on new items, whereas
                // inserts test it only for existing items.
                if (rf.CATEGORY == null || rf.IsResHardCopy)
                {
                    if (rf._State == EntityStateEnum.Inserted)
                    {
                        if (Res._State != EntityStateEnum.Inserted && Res.ACCEPT_CONTROL == 1)
                        {
                            if (!helper.IsController())
                                throw LogicTrace.Err("Нет права \"Контроль исполнения поручений\".");
                        }
                        else if (!CanEditDoc)
                            throw LogicTrace.Err("Нет права {0}.", CanEditDocRightName);
                    }
                    else if (rf._State != EntityStateEnum.Normal)
                    {
                        if (Res.ACCEPT_CONTROL == 1)
                        {
                            if (!helper.IsController())
                                throw LogicTrace.Err("Нет права \"Контроль исполнения поручений\".");
                        }
                        else if (!CanEditDoc)
                            throw LogicTrace.Err("Нет права {0}.", CanEditDocRightName);
                    }
                }
                else if (rf._State != EntityStateEnum.Normal)
                {
                    // SingleOrDefault throws if two replies share the ISN. When no reply matches,
                    // rel is null and none of the conditions below can throw.
                    var rel = Res.REPLY_List.SingleOrDefault(r => r.ISN_REPLY.ToString() == rf.CATEGORY);
                    if (Context.SYS_PARAMS().SystemParms.REP_SELF)
                    {
                        if (rel != null && !helper.CanReply(rel))
                            throw LogicTrace.Err("Нет права \"Исполнение поручений\".");
                    }
                    else
                    {
                        if (Res._State != EntityStateEnum.Inserted && Res.ACCEPT_CONTROL == 1)
                        {
                            if (!helper.IsController() && rel != null && !helper.CanReply(rel))
                                throw LogicTrace.Err("Нет ни права \"Контроль исполнения поручений\", ни права \"Исполнение поручений\".");
                        }
                        else if (!CanEditDoc && rel != null && !helper.CanReply(rel))
                            throw LogicTrace.Err("Нет ни права {0}, ни права \"Исполнение поручений\".",
                                CanEditDocRightName);
                    }
                }
                // The source check runs for every file, unchanged ones included.
                RefFileHelper.Verify_Source_REF_FILE_Rights(rf, Context);
            }
        }

        /// <summary>
        /// Resolution files: record-level ones need the resolution right. A reply-level one needs
        /// the reporting right under REP_SELF; otherwise any of the three rights is enough, or a
        /// CATEGORY with no matching reply.
        /// </summary>
        private void Verify_RESOL_REF_FILE_Rights(DOC_RC_Helper docHelper,
            RESOLUTION_Helper helperOrig, RESOLUTION_Helper helper)
        {
            foreach (var rf in Res.REF_FILE_List)
            {
                if (rf._State != EntityStateEnum.Normal)
                {
                    if (rf.CATEGORY == null || rf.IsResHardCopy)
                    {
                        if (!helper.IsResAuthor())
                            throw LogicTrace.Err("Нет права \"Ввод резолюций\".");
                    }
                    else
                    {
                        var rel = Res.REPLY_List.SingleOrDefault(r => r.ISN_REPLY.ToString() == rf.CATEGORY);
                        if (Context.SYS_PARAMS().SystemParms.REP_SELF)
                        {
                            if (rel != null && !helper.CanReply(rel))
                                throw LogicTrace.Err("Нет права \"Исполнение поручений\".");
                        }
                        else if (!helper.IsResAuthor() && !helper.IsController() &&
                                 (rel != null && !helper.CanReply(rel)))
                        {
                            throw LogicTrace.Err("Нет ни права \"Ввод резолюций\", ни права \"Контроль исполнения поручений\", ни права \"Исполнение поручений\".");
                        }
                    }
                }
                RefFileHelper.Verify_Source_REF_FILE_Rights(rf, Context);
            }
        }

        /// <summary>
        /// On projects only hard copies that are not unchanged need the resolution right. Other
        /// files get only the source check.
        /// </summary>
        private void Verify_PROJECT_REF_FILE_Rights(DOC_RC_Helper docHelper,
            RESOLUTION_Helper helperOrig, RESOLUTION_Helper helper)
        {
            foreach (var rf in Res.REF_FILE_List)
            {
                if (rf._State != EntityStateEnum.Normal && rf.IsResHardCopy && !helper.IsResAuthor())
                    throw LogicTrace.Err("Нет права \"Ввод резолюций\".");

                RefFileHelper.Verify_Source_REF_FILE_Rights(rf, Context);
            }
        }

        /// <summary>
        /// Adding reminders is checked once per save, on the first new reminder anywhere in the
        /// record. Changing the read marks is checked once per reply, on the first reminder in it
        /// whose READ_DATE or READ_WHO changed. Reminders of deleted replies are skipped.
        /// </summary>
        private void Verify_REMINDER_Rights(RESOLUTION_Helper helper)
        {
            bool modifyInit = false;    // Было ли уже выполнено измение поля

            foreach (REPLY_Entity rep in Res.REPLY_List)
            {
                if (rep._State != EntityStateEnum.Deleted)
                {
                    bool modifyRead = false;    // Было ли уже выполнено измение поля
                    REPLY_Entity origRepCopy = null;
                    foreach (REMINDER_Entity rem in rep.REMINDER_List)
                    {
                        // Resolutions accept the resolution or controller right. Items use the
                        // control flag to choose between the controller and the card edit right.
                        // Other kinds pass, but the flag is still set.
                        if (rem._State == EntityStateEnum.Inserted && !modifyInit)
                        {
                            if (Res.KIND_RESOLUTION == KIND_RESOLUTION_Values.REZOLUTION)
                            {
                                if (!helper.IsResAuthor() && !helper.IsController())
                                    throw LogicTrace.Err("Нет ни права \"Ввод резолюций\", ни права \"Контроль исполнения поручений\".");
                            }
                            else
                                if (Res.KIND_RESOLUTION == KIND_RESOLUTION_Values.ITEM)
                                {
                                    if (Res.ACCEPT_CONTROL == (int)ACCEPT_CONTROL_Values.YES)
                                    {
                                        if (!helper.IsController())
                                            throw LogicTrace.Err("Нет права \"Контроль исполнения поручений\".");
                                    }
                                    else if (!CanEditDoc)
                                        throw LogicTrace.Err("Нет права {0}.", CanEditDocRightName);
                                }
                            modifyInit = true;
                        }

                        if (rem._State == EntityStateEnum.Modified && !modifyRead)
                        {
                            // The stored reply is looked up only once per reply and only when a
                            // changed reminder is found. The matching stored reminder is then
                            // compared by ISN_REMINDER.
                            if (origRepCopy == null)
                                origRepCopy = ResOrig == null ? null : ResOrig.REPLY_List.FirstOrDefault(e => e.ISN_REPLY == rep.ISN_REPLY);
                            if (IsFieldModified(rem, origRepCopy == null ? null : origRepCopy.REMINDER_List.FirstOrDefault(e => e.ISN_REMINDER == rem.ISN_REMINDER),
                                "READ_DATE", "READ_WHO"))
                            {
                                if (!helper.CanReply(rep))
                                    throw LogicTrace.Err("Нет права \"Исполнение поручений\"");
                                modifyRead = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called with Res, so res and Res are the same record here.
        /// </summary>
        private void Validate_REPEAT_RES(RESOLUTION_Entity res)
        {
            // проверка на наличие данных на форме посторного
            if (Res.KIND_RESOLUTION == KIND_RESOLUTION_Values.ITEM)
            {
                // Items may not insert or change repeat rules; deleting them is allowed.
                if (Res.REPEAT_RES_List.Any(r => r.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified)))
                    throw AppTrace.Err("Нельзя добавлять данные в разделе \"Правила повторения резолюции\" в пункте РК.");
            }

            // не допустимо наличие больше одной записи сразу
            if (res.REPEAT_RES_List.Count(r => r._State != EntityStateEnum.Deleted) > 1)
                throw AppTrace.Err("В разделе \"Правила повторения резолюции\" не должно быть больше одной записи.");
            // The count check above allows at most one live rule, so SingleOrDefault finds at most
            // one insert or one change here.
            REPEAT_RES_Entity rpt = res.REPEAT_RES_List.SingleOrDefault(r => r._State == EntityStateEnum.Inserted);
            if (rpt != null)
            {
                // A new rule points at this record by default. Any other value for
                // ISN_ACTIVE_RESOLUTION is refused, and INTERVAL_TYPE must be 1, 2 or 3.
                ValidateChildKeys(Res, rpt, "Правила повторения резолюции", "ISN_REPEAT_RES", "ISN_RESOLUTION");
                if (rpt.ISN_ACTIVE_RESOLUTION == null)
                    rpt.ISN_ACTIVE_RESOLUTION = rpt.ISN_RESOLUTION;
                else if (rpt.ISN_ACTIVE_RESOLUTION != rpt.ISN_RESOLUTION)
                    throw AppTrace.Err("При создании записи в разделе \"Правила повторения резолюции\" значение поля \"Внутренний код текущей резолюции\" должно совпадать со значением поля \"Внутренний код\" резолюции.");
                EntityTRIT.ValidateValueEnum(rpt.INTERVAL_TYPE, "Тип интервала", "Правила повторения резолюции", 1, 2, 3);
            }
            // A changed rule may not change its ISN_ACTIVE_RESOLUTION and may be edited only from
            // the record it points at.
            REPEAT_RES_Entity rptOrig = res.REPEAT_RES_List.SingleOrDefault(r => r._State == EntityStateEnum.Modified);
            if (rptOrig != null)
            {
                // check foriegn keys
                ValidateChildKeys(Res, rptOrig, "Правила повторения резолюции", "ISN_REPEAT_RES", "ISN_RESOLUTION");
                // проверка неименняемости поля "ISN_ACTIVE_RESOLUTION"
                if (rptOrig.ISN_ACTIVE_RESOLUTION != null)
                {
                    if (IsFieldModified(rptOrig, "ISN_ACTIVE_RESOLUTION"))
                        throw AppTrace.Err("Нельзя изменять значение поля \"Внутренний код текущей резолюции\" в разделе \"Правила повторения резолюции\".");
                    if (rptOrig.ISN_ACTIVE_RESOLUTION != res.ISN_RESOLUTION)
                        throw LogicTrace.Err("Нельзя модифицировать данные в реквизите \"Правила повторения резолюции\" на не текущей резолюции.");
                }
                EntityTRIT.ValidateValueEnum(rptOrig.INTERVAL_TYPE, "Тип интервала", "Правила повторения резолюции", 1, 2, 3);
            }

            // A rule may be deleted only from the record it points at, or when it points at
            // nothing.
            if (res.REPEAT_RES_List.Any(r => r._State == EntityStateEnum.Deleted &&
                    r.ISN_ACTIVE_RESOLUTION != null && r.ISN_ACTIVE_RESOLUTION != res.ISN_RESOLUTION))
                throw LogicTrace.Err("Нельзя модифицировать данные в реквизите \"Правила повторения резолюции\" на не текущей резолюции.");
        }

        /// <summary>
        /// Runs after VerifyRights, so new reminders get their insert time, cut to seconds, and the
        /// current user only after the rights checks. A deleted reminder always fails the save.
        /// </summary>
        private void Validate_REMINDER()
        {
            foreach (REMINDER_Entity rem in Res.REPLY_List.SelectMany(rep => rep.REMINDER_List))
            {
                if (rem._State == EntityStateEnum.Inserted)
                {
                    rem.INS_DATE = DbDateTime.TruncateToSec(DbDateTime.Now);
                    rem.INS_WHO = Context.User().ISN_LCLASSIF;
                }
                if (rem._State == EntityStateEnum.Deleted)
                    throw AppTrace.Err("Удаление напоминаний исполнителям поручений не допустимо.");
            }
        }

        /// <summary>
        /// confObject is true under CB functions when the card's security class is not
        /// confidential. modifySecurityLevel is true when the card is new or its level changed.
        /// Because the insert test comes first, OriginalDoc is read only for an existing card.
        /// </summary>
        private void Validate_REF_FILE(RESOLUTION_Entity res)
        {
            bool confObject = CBFunctions && CurrentDoc.SECURITY_CL_Ref.Entity.CONFIDENTIONAL != 1;
            bool modifySecurityLevel = confObject && (CurrentDoc._State == EntityStateEnum.Inserted || CurrentDoc.SECURLEVEL != OriginalDoc.SECURLEVEL);
            EntityTRIT.AdjustOrdernumNull(Res.REF_FILE_List, "ORDERNUM");

            foreach (var rf in Res.REF_FILE_List)
            {
                // Keys of every file are checked, deleted ones included. The other checks skip
                // deleted files.
                ValidateChildKeys(Res, rf, "Файлы", "ISN_REF_FILE", "ISN_REF_DOC");

                if (!rf.IsState(EntityStateEnum.Deleted))
                {
                    // Only changed files are compared with their stored copy. New files pass null.
                    var origRf = rf._State == EntityStateEnum.Modified
                        ? ResOrig.Get<REF_FILE_Entity>(ResOrig.REF_FILE_List, e => e.ISN_REF_FILE == rf.ISN_REF_FILE)
                        : null;

                    RefFileHelper.Validate_REF_FILE_Common(rf, origRf);

                    bool resHardCopy = rf.IsResHardCopy;
                    SECURITY_CL_Entity security = null;

                    if (rf.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))
                    {
                        EntityTRIT.ValidateValueRequired(rf.NAME, rf.Meta["NAME"].Caption, rf.Parent.Caption);
                        EntityTRIT.ValidateValueRequired(rf.DESCRIPTION, rf.Meta["DESCRIPTION"].Caption, rf.Parent.Caption);

                        // A missing KIND_DOC becomes RES; any other value is refused.
                        if (rf["KIND_DOC"] == null)
                            rf.KIND_DOC = KIND_DOC.RES;
                        else if (rf.KIND_DOC != KIND_DOC.RES)
                            throw AppTrace.Err("Не допустимое значение поля \"{1}\" в реквизите \"{0}\".",
                                rf.Parent.Caption, rf.Meta["KIND_DOC"].Caption);

                        // Lock and no-delete flags may not be set through this record. Their user
                        // references are always cleared on new and changed files.
                        if (rf.IsDirty("LOCK_FLAG") && rf.LOCK_FLAG != 0)
                            throw AppTrace.Err("Поле \"{1}\" в реквизите \"{0}\" не должно быть заполнено.", rf.Parent.Caption, rf.Meta["LOCK_FLAG"].Caption);
                        rf.SetVal("ISN_USER_LOCK", null);

                        if (rf.IsDirty("DONTDEL_FLAG") && rf.DONTDEL_FLAG != 0)
                            throw AppTrace.Err("Поле \"{1}\" в реквизите \"{0}\" не должно быть заполнено.", rf.Parent.Caption, rf.Meta["DONTDEL_FLAG"].Caption);
                        rf.SetVal("ISN_USER_DONTDEL", null);

                        if (rf.IsDirty("IS_HIDDEN") && rf.IS_HIDDEN != null)
                            throw AppTrace.Err("Не допустимое значение поля \"{1}\" в реквизите \"{0}\".", rf.Parent.Caption, rf.Meta["IS_HIDDEN"].Caption);
                        if (rf.IsDirty("APPLY_EDS") && rf.APPLY_EDS != null)
                            throw AppTrace.Err("Не допустимое значение поля \"{1}\" в реквизите \"{0}\".", rf.Parent.Caption, rf.Meta["APPLY_EDS"].Caption);

                        // A new file without SEND_ENABLED gets 1. The value must then be present
                        // and be 0 or 1.
                        if (rf.IsState(EntityStateEnum.Inserted) && rf.SEND_ENABLED == null)
                            rf.SEND_ENABLED = 1;
                        EntityTRIT.ValidateValueRequired(rf.SEND_ENABLED, rf.Meta["SEND_ENABLED"].Caption, rf.Parent.Caption);
                        EntityTRIT.ValidateValueEnum(rf.SEND_ENABLED, rf.Meta["SEND_ENABLED"].Caption, rf.Parent.Caption, 0, 1);

                        // A new ordinary file with level 0 takes the card's level. Hard copies are
                        // exempt from the level and access mode requirements below.
                        bool defaultSecurityLevel = !resHardCopy && rf.IsState(EntityStateEnum.Inserted) && rf.SECURLEVEL == 0;
                        if (defaultSecurityLevel)
                            rf.SECURLEVEL = CurrentDoc.SECURLEVEL;
                        if (!resHardCopy)
                            EntityTRIT.ValidateValueRequired(rf.SECURLEVEL, rf.Meta["SECURLEVEL"].Caption, rf.Parent.Caption, 0);

                        // When the level was just inherited, or a new file has access mode 0, the
                        // mode comes from the security class. Example: a class with CONFIDENTIONAL
                        // 1 gives CONF_ONLY; any other class gives FULL. Level 0 loads no class,
                        // so the mode is left as it is.
                        if (defaultSecurityLevel || (rf.IsState(EntityStateEnum.Inserted) && rf.ACCESS_MODE == 0))
                        {
                            if (security == null && rf.SECURLEVEL != 0)
                                security = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            if (security != null)
                                rf.ACCESS_MODE = security.CONFIDENTIONAL == 1
                                                        ? (int)KIND_ACCESS_Values.CONF_ONLY
                                                        : (int)KIND_ACCESS_Values.FULL;
                        }
                        if (!resHardCopy)
                            EntityTRIT.ValidateValueRequired(rf.ACCESS_MODE, rf.Meta["ACCESS_MODE"].Caption, rf.Parent.Caption, 0);

                        // When the level or mode changed and the class is confidential,
                        // ACCESS_MODE must be 4 or 5.
                        if (IsFieldModified(rf, origRf, "SECURLEVEL", "ACCESS_MODE"))
                        {
                            if (security == null && rf.SECURLEVEL != 0)
                                security = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            if (security != null && security.CONFIDENTIONAL == 1)
                                EntityTRIT.ValidateValueEnum(rf["ACCESS_MODE"],
                                    rf.Meta["ACCESS_MODE"].Caption, rf.Parent.Caption, 4, 5);
                        }
                    }

                    // On a card that is not confidential, no ordinary file may carry a
                    // confidential class. When the card's level changed this includes unchanged
                    // files, and their class is loaded here.
                    if (!resHardCopy && confObject && (modifySecurityLevel ||
                            rf.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified)))
                    {
                        if (security == null)
                            security = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                        if (security.CONFIDENTIONAL == 1)
                            throw LogicTrace.Err(
                                "Невозможно выполнить операцию сохранения (записи), поскольку РК без ограничительного грифа, не может иметь ДСП-файлы.");
                    }

                    foreach (var ed in rf.REF_FILE_EDS_List)
                    {
                        ValidateChildKeys(rf, ed, "ЭП Файла", "ISN_REF_FILE_EDS", "ISN_REF_FILE");
                    }

                    // FULL access drops every access list entry of the file. Other modes validate
                    // the list with a flag that is true for DUE_ONLY and LEVEL_EXCEPT.
                    if (rf.ACCESS_MODE == (int)KIND_ACCESS_Values.FULL)
                        EntityUpdateHelper.DeleteChildren(rf, rf.REF_FILE_ACCESS_List.Select(rfa => rfa.Ref));
                    if (rf.ACCESS_MODE != (int)KIND_ACCESS_Values.FULL)
                    {
                        EntityTRIT.ValidateValueRequired(rf.REF_FILE_ACCESS_List, rf.Meta["REF_FILE_ACCESS_List"].Caption, rf.Parent.Caption,
                              rf.ACCESS_MODE == (int)KIND_ACCESS_Values.DUE_ONLY || rf.ACCESS_MODE == (int)KIND_ACCESS_Values.LEVEL_EXCEPT
                              , rf.ACCESS_MODE);
                    }
                    // New and changed access entries need a department DUE.
                    foreach (var rfa in rf.REF_FILE_ACCESS_List)
                    {
                        ValidateChildKeys(rf, rfa, "Список доступа к файлу", "ISN_REF_FILE_ACCESS", "ISN_REF_FILE");
                        if (rfa.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))
                        {
                            EntityTRIT.ValidateValueRequired(rfa.DUE_DEP, rfa.Meta["DUE_DEP"].Caption, rf.Meta["REF_FILE_ACCESS_List"].Caption);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to modified records: kind and the left flag are fixed, and a sent record
        /// cannot go back to being a project.
        /// </summary>
        private void CheckModifiedFields()
        {
            if (Res._State == EntityStateEnum.Modified)
            {
                if (IsFieldModified(Res, "KIND_RESOLUTION"))
                    throw AppTrace.Err("Нельзя изменять вид поручения.");
                if (IsFieldModified(Res, "LEFT_REZOLUTION"))
                    throw AppTrace.Err("Нельзя изменять признак рассылаемости.");

                if (ResOrig.SEND_DATE.HasValue && !Res.SEND_DATE.HasValue)
                    throw AppTrace.Err("Нельзя делать из нормальной резолюции проект.");

                if (ResOrig.ACCEPT_CONTROL == 1)
                {
                    // Clearing the control flag is refused unless the controller also changed.
                    // That is the case BeforeSave produces for items.
                    if (Res.ACCEPT_CONTROL.GetValueOrDefault() == 0 && !IsFieldModified(Res, "DUE_CONTROLLER"))
                        throw AppTrace.Err("Признак \"Принято на контроль\" нельзя отменять.");
                }

                // Under the reply protection parameter, a sent record with any stored report locks
                // its text, author and date. It also locks the plan date unless the document group
                // allows prolongation, that is RES_PROLONGATION is 1.
                if (ResOrig.SEND_DATE != null && ResOrig.REPLY_List.Any(r => r.REPLY_DATE != null)
                        && Context.SYS_PARAMS().SystemParms.RESOLUTION_REPLY_PROTECTED)
                {
                    if (IsFieldModified(Res, ResOrig, "RESOLUTION_TEXT", "DUE", "RESOLUTION_DATE") ||
                         IsFieldModified(Res, ResOrig, "PLAN_DATE") &&
                             CurrentDoc.DOCGROUP_Ref.Entity.RES_PROLONGATION != 1)
                        throw LogicTrace.Err("Редактирование поручения запрещено при наличии отчетов исполнителей.");
                }
            }
        }

        /// <summary>
        /// An item has no author, no parent and no notify or cycle flags, but it needs a number and
        /// a send date. When under control it also needs a controller.
        /// </summary>
        private void CheckItemRequiredFields()
        {
            if (!string.IsNullOrEmpty(Res.DUE))
                throw AppTrace.Err("Указан автор для пункта документа.");

            if (string.IsNullOrEmpty(Res.ITEM_NUMBER))
                throw LogicTrace.Err("Поле \"Пункт №\" обязательно для заполнения.");

            if (Res.SEND_DATE == null)
                throw LogicTrace.Err("Не указана дата рассылки пункта.");

            if (Res.ISN_PARENT_RESOLUTION != null)
                throw AppTrace.Err("Пункт не может быть подчинен другому поручению.");

            if (Res.NOTIFY_AUTHOR == 1)
                throw LogicTrace.Err("Взведен флаг уведомления автора для пункта документа.");

            if (Res.CYCLE == "1")
                throw LogicTrace.Err("Взведен флаг 'зацикливания' для пункта документа.");

            if (Res.ACCEPT_CONTROL == (int)ACCEPT_CONTROL_Values.YES && Res.DUE_CONTROLLER == null)
                throw AppTrace.Err("Поле \"Контролер\" обязательно для заполнения для принятых на контроль пунктов.");
        }

        /// <summary>
        /// A project needs an author, and its LEFT_REZOLUTION must not be 1.
        /// </summary>
        private void CheckResolutionProjestFields()
        {
            if (string.IsNullOrEmpty(Res.DUE))
                throw LogicTrace.Err("Поле \"Автор\" обязательно для заполнения.");

            if (Res.LEFT_REZOLUTION == 1)
                throw LogicTrace.Err("Проект резолюции должен быть рассылаемым.");
        }

        /// <summary>
        /// A resolution needs an author and a date, plus a controller whenever CONTROL_STATE has
        /// any value.
        /// </summary>
        private void CheckResolutionFields()
        {
            if (string.IsNullOrEmpty(Res.DUE))
                throw LogicTrace.Err("Поле \"Автор\" обязательно для заполнения.");

            if (!Res.RESOLUTION_DATE.HasValue)
                throw LogicTrace.Err("Поле \"От\" обязательно для заполнения.");

            if (Res.CONTROL_STATE != null && string.IsNullOrEmpty(Res.DUE_CONTROLLER))
                throw LogicTrace.Err("Поле \"Контролер\" обязательно для заполнения.");
        }

        /// <summary>
        /// Runs for every reply, deleted ones included, so even a deleted reply needs its executor
        /// DUE.
        /// </summary>
        private void CheckReply(REPLY_Entity reply)
        {
            if (string.IsNullOrEmpty(reply.DUE))
                throw AppTrace.Err("Поле \"Исполнитель\" обязательно для заполнения.");

            // Запрет построчных изменений при наличии отчетов
            if (ResOrig != null)
            {
                if (ResOrig.SEND_DATE != null)
                {
                    // When the stored record was sent and has a report, and protection is on, an
                    // existing record may not add or remove replies or change ORDER_EXEC or
                    // MAIN_FLAG.
                    if (ResOrig.REPLY_List.Any(r => r.REPLY_DATE != null) &&
                        (Res._State == EntityStateEnum.Modified || Res._State == EntityStateEnum.Normal)
                        && (reply._State == EntityStateEnum.Inserted || reply._State == EntityStateEnum.Deleted ||
                            IsFieldModified(reply, "ORDER_EXEC", "MAIN_FLAG"))
                        && Context.SYS_PARAMS().SystemParms.RESOLUTION_REPLY_PROTECTED)
                    {
                        throw LogicTrace.Err("Редактирование поручения запрещено при наличии отчетов исполнителей.");
                    }
                }
            }

            // With the parameter on, executor fields of an existing reply are locked when the
            // stored record has CONTROL_STATE 2.
            if (reply._State == EntityStateEnum.Modified && Context.SYS_PARAMS().SystemParms.REPLY_CTRL_RESOLUTION_PROTECTED)
            {
                if (ResOrig.CONTROL_STATE == 2 &&
                    IsFieldModified(reply, RESOLUTION_Helper.ExecutorAttributes))
                    throw LogicTrace.Err("Редактирование отчета исполнителя запрещено. Поручение снято с контроля.");
            }
        }


        /// <summary>
        /// Left-pads each run of digits to ten characters, so that comparing the strings as text
        /// orders item numbers numerically. Example: "2.10" becomes "0000000002.0000000010", which
        /// sorts after "0000000002.0000000009". Runs of ten or more digits stay as they are.
        /// </summary>
        private string PadedNum(string num)
        {
            string result = "";
            int digits = 0;

            // Scans from the end. A run is padded when a non-digit closes it on the left, and once
            // more after the loop when the string starts with a digit.
            for (int i = num.Length - 1; i != -1; i--)
            {
                if (char.IsDigit(num[i]))
                    digits++;
                else
                    if (digits != 0)
                    {
                        result = "00000000000".Substring(0, Math.Max(10 - digits, 0)) + result;
                        digits = 0;
                    }
                result = num[i] + result;
            }
            if (digits != 0) result = "00000000000".Substring(0, Math.Max(10 - digits, 0)) + result;

            return result;
        }

        /// <summary>
        /// Изменяет порядок обработки поручений документа.
        /// </summary>
        private void AdjustTreePosition()
        {
            // устанавливаем уровень вложенности этой резолюции в дереве (количество родителей + 1)
            Res.LAYER = Res.ISN_PARENT_RESOLUTION != null ? ParentRes.LAYER + 1  // subresolution
                                                          : 1;                   // toplevel resolution

            // находим поручения по этому документу (можно было бы использовать doc.REF_RESOLUT_List,
            // но cобытие уже сработало и список мог изменится, поэтому посылаем запрос)
            var query = new Query<RESOLUTION_Entity>();
            // Siblings are queried from storage with permanent ISNs. A top-level record matches
            // the "isnull" parent criterion, so only other top-level records of the card count.
            query.SA.UseBindParams = true;
            query.SetCriterion(r => r.ISN_REF_DOC, GetFixed(Res.ISN_REF_DOC));
            query.SetCriterion(r => r.ISN_PARENT_RESOLUTION,
                Res.ISN_PARENT_RESOLUTION != null ? GetFixed(Res.ISN_PARENT_RESOLUTION).ToString() : "isnull");
            var allRes = EntityHelper.Search(query);

            // если вес еще не установлен
            if (Res.WEIGHT == null)
            {
                // выбираем пункты для пунктов РК и рассылаемые для объектов резолюций РК или резолюции исполнителей
                // и упорядочиваем по весу
                string paddedItemNumber = "";
                // Items are ordered only among items by padded number. Resolutions are ordered
                // among sent siblings, which include items since items always have a send date.
                // Projects are compared with all siblings.
                IEnumerable<RESOLUTION_Entity> levelQuery = allRes;
                if (Res.IsItem)
                {
                    levelQuery = levelQuery.Where(r => r.KIND_RESOLUTION == KIND_RESOLUTION_Values.ITEM);
                    paddedItemNumber = PadedNum(Res.ITEM_NUMBER);
                }
                else if (Res.IsResolution)
                    levelQuery = levelQuery.Where(r => r.SEND_DATE != null);
                var thisLevel = levelQuery
                    .OrderBy(r => r.WEIGHT)
                    .ToArray();

                // A project goes after the heaviest sibling. Missing weights count as 0, so with
                // no siblings the weight becomes 1.
                if (Res.IsResProject)
                {
                    // вес проекта - следующий за последним
                    long maxWeight = thisLevel.Select(r => Convert.ToInt32(r.WEIGHT)).DefaultIfEmpty().Max();
                    Res.WEIGHT = maxWeight + 1;
                }
                else
                {
                    // newPlayer marks a project being sent now, and regResolution a record whose
                    // own ISN is still temporary. In both cases a date tie is not broken by ISN,
                    // so the record goes after the records with the same date.
                    bool newPlayer = ResOrig != null && Res.SEND_DATE != null && ResOrig.SEND_DATE == null;
                    bool regResolution = GetSequenceMap().IsTemp(Res.ISN_RESOLUTION);
                    long tempWeight = 0L;
                    long maxWeight = 0L;
                    bool result = false;

                    // для резолюций, если пункт документа "верхний" и нет других резолюций, вес = максимальный + 1
                    if (Res.IsResolution && Res.ISN_PARENT_RESOLUTION == null && !thisLevel.Any())
                    {
                        // A top-level resolution with no sent sibling resolution starts after the
                        // heaviest top-level item.
                        maxWeight = allRes.Where(r => r.KIND_RESOLUTION == KIND_RESOLUTION_Values.ITEM)
                            .Select(r => Convert.ToInt32(r.WEIGHT)).DefaultIfEmpty().Max();
                    }

                    foreach (var relatedRes in thisLevel)
                    {
                        // For a resolution every item sibling has an empty paddedItemNumber here
                        // and counts as earlier, so resolutions follow items. The loop stops at
                        // the first sibling that should come after this record.
                        result = relatedRes.IsItem
                            ? paddedItemNumber != "" && paddedItemNumber.CompareTo(PadedNum(relatedRes.ITEM_NUMBER)) == -1
                            : relatedRes.RESOLUTION_DATE > Res.RESOLUTION_DATE ||
                              (relatedRes.RESOLUTION_DATE == Res.RESOLUTION_DATE && !newPlayer && !regResolution
                               && relatedRes.ISN_RESOLUTION > Res.ISN_RESOLUTION);
                        tempWeight = relatedRes.WEIGHT.Value;
                        if (result) break;
                        maxWeight = tempWeight;
                    }

                    if (!result)
                        tempWeight = maxWeight + 1;

                    // The record takes the slot right after the last earlier sibling, or the next
                    // sibling's weight when that is smaller. Example: weights 1, 2, 5 with the
                    // break at 5 give min(3, 5) = 3. With weights 1, 2, 3 and the break at 3, the
                    // result is 3 and it collides.
                    Res.WEIGHT = Math.Min(maxWeight + 1, tempWeight);
                }
            }
            // On a collision, marks every sibling from that weight upward while the weights run
            // without a gap. Example: with the new weight 3 and siblings 3, 4, 6, the records at 3
            // and 4 are registered as changed, and 6 stops the walk.
            if (allRes.Any(r => r.WEIGHT == Res.WEIGHT && r.ISN_RESOLUTION != Res.ISN_RESOLUTION))
            {
                // если есть поручения с таким весом, отмечаем их (и идущие подряд за ними) как изменённые
                long? nextWeight = Res.WEIGHT;
                foreach (var relatedRes in allRes.OrderBy(r => r.WEIGHT).Where(r => r.WEIGHT >= Res.WEIGHT))
                {
                    if (relatedRes.WEIGHT > nextWeight)
                        break;
                    EntityHelper.RegisterChanged(relatedRes.Ref);
                    nextWeight++;
                }
            }
        }

        /// <summary>
        /// New files that point at a reply by a temporary ISN in CATEGORY get the permanent ISN.
        /// long.Parse throws if such a CATEGORY is not numeric.
        /// </summary>
        public override void FixForeignKeys(EntityBase entity, SequenceMap map)
        {
            var refFile = entity as REF_FILE_Entity;
            if (refFile != null && 
                refFile._State == EntityStateEnum.Inserted && 
                refFile.CATEGORY != null && 
                !refFile.IsResHardCopy && 
                map.IsTemp(long.Parse(refFile.CATEGORY)))
            {
                refFile.CATEGORY = map.GetFixed(long.Parse(refFile.CATEGORY)).ToString();
            }
            else if (refFile != null &&
                refFile._State == EntityStateEnum.Inserted &&
                refFile.IsResHardCopy &&
                !string.IsNullOrWhiteSpace(refFile.DESCRIPTION))
            {
                // For a new hard copy, the text before the first dot in DESCRIPTION is taken as an
                // ISN. Example: "123.txt" with 123 temporary and mapped to 9001 becomes
                // "9001.txt". A description without a number, or with a permanent one, is left as
                // it is.
                string copyDescr = refFile.DESCRIPTION;
                string copyDescrRest = String.Empty;
                int dotPos = refFile.DESCRIPTION.IndexOf(".", StringComparison.InvariantCultureIgnoreCase);
                if (dotPos >= 0)
                {
                    copyDescrRest = copyDescr.Substring(dotPos);
                    copyDescr = copyDescr.Substring(0, dotPos);
                }

                long isn;
                if (
                    copyDescr.Length > 0 &&
                    long.TryParse(copyDescr, out isn) &&
                    map.IsTemp(isn))
                {
                    refFile.DESCRIPTION = map.GetFixed(isn).ToString() + copyDescrRest;
                }
            }

            // The base mapping runs after the field rewrites above.
            base.FixForeignKeys(entity, map);
        }

#region SetNextLevelResolutionToTop
        /// <summary>
        /// Устанавливает РП на верхний подчиненный уровень относительно текущего РП
        /// </summary>
        /// <param name="allRes">Коллекция из всех РП для РК. Неупорядочена по дереву РК </param>
        /// <param name="thisLevel">Коллекция из РП нижнего подчиненного уровня относительно текущего РП. (Могут быть дочерние для других родительских РП.)</param>
        /// <param name="maxWeight">Максимальный вес поручений верхнего подчиненного уровня относительно текущего РП.</param>
        /// <param name="layer">Поле дочерних для thisLevel РП <see cref="Briraria.Delo96.Api.RESOLUTION_Entity.LAYER"/> </param>
        private void UpdateChilResolutions(IEnumerable<RESOLUTION_Entity> allRes, IEnumerable<RESOLUTION_Entity> thisLevel,
            long maxWeight, int layer)
        {
            // The recursion stops at the first empty level.
            if (!thisLevel.Any())
                return;
            
            foreach (var rel in thisLevel)
            {
                // Only direct children of the deleted record are moved to its parent. They get
                // weights after maxWeight, in the order of thisLevel. Example: maxWeight 4 and two
                // children give weights 5 and 6.
                if (rel.ISN_PARENT_RESOLUTION == Res.ISN_RESOLUTION)
                {
                    rel.ISN_PARENT_RESOLUTION = Res.ISN_PARENT_RESOLUTION;  // ReParenting...
                    maxWeight++;                                            // ... and Resorting...
                    rel.WEIGHT = maxWeight;                                 // ... to pop up to subresolution parent level... 
                }
                // The first level gets the deleted record's layer, and each deeper level one more,
                // so the whole subtree moves up one layer.
                rel.LAYER = layer;
                // Each moved record is sent as a modified entity, then to the res_save command.
                // The last argument is 1 unless the rule sets not_fill_ref_send.
                WorkContext.Current.Head.Execute("RESOLUTION_Entity$Modified", CommandArgsFromEntity(rel));
                WorkContext.Current.Head.Execute("res_save", rel.ISN_RESOLUTION,
                    Context.ViewContext().CURRENT_CAB, Trule == null || !Trule.not_fill_ref_send ? 1 : 0);

                EntityHelper.RegisterChanged(rel.Ref);
            }
            // Grandchildren are found among the whole card's records. They keep their parents, so
            // the maxWeight of -1 is never used for them.
            var nextLevel = allRes.Where(r => thisLevel.Any(pr => r.ISN_PARENT_RESOLUTION == pr.ISN_RESOLUTION))
                .ToArray();
            UpdateChilResolutions(allRes, nextLevel, -1L, layer + 1);
        }
#endregion

#region DeleteChildResolutions

        /// <summary>
        /// Удаляет РП нижнего подчиненного уровня, для РП текущего уровня <paramref name="thisLevel"/>
        /// </summary>
        /// <param name="allRes">Коллекция из всех РП для РК. Неупорядочена по дереву РК </param>
        /// <param name="thisLevel">Коллекция из РП нижнего подчиненного уровня относительно текущего РП.
        /// (Могут быть дочерние для других родительских РП.)</param>
        private void DeleteChildResolutions(IEnumerable<RESOLUTION_Entity> allRes, IEnumerable<RESOLUTION_Entity> thisLevel)
        {
            // Works deepest first: the next level is handled before this one, so a child is always
            // deleted before its parent.
            if (!thisLevel.Any())
                return;
            var nextLevel = allRes.Where(r => thisLevel.Any(pr => r.ISN_PARENT_RESOLUTION == pr.ISN_RESOLUTION))
                .ToArray();
            DeleteChildResolutions(allRes, nextLevel);
            foreach (var rel in thisLevel)
            {
                WorkContext.Current.Head.Execute("RESOLUTION_Entity$Deleted", CommandArgsFromEntity(rel));

                EntityHelper.RegisterChanged(rel.Ref);
            }
        }
#endregion

        /// <summary>
        /// Passes null and permanent ISNs through and maps temporary ones.
        /// </summary>
        private long? GetFixed(long? isn)
        {
            if (isn == null)
                return null;
            var map = GetSequenceMap();
            return map.IsTemp(isn) ? map.GetFixed(isn) : isn;
        }

        public override void Save()
        {
            // A weight-only change that failed a rights check is still accepted when another
            // handler in the same transaction, on the same card, made a verified position change
            // under the same current or stored parent. Its own handler never counts, because its
            // stored message makes VerifiedWeightModify false.
            if (_onlyWeightModify && !string.IsNullOrEmpty(_delayedLogicTraceErr) && !TIL.OfType<RESOLUTION_TRIT>().Any(t =>
                    t.VerifiedWeightModify() && t.Res.ISN_REF_DOC == Res.ISN_REF_DOC &&
                                    (t.Res.ISN_PARENT_RESOLUTION == Res.ISN_PARENT_RESOLUTION ||
                                     t.ResOrig != null && t.ResOrig.ISN_PARENT_RESOLUTION == Res.ISN_PARENT_RESOLUTION)))
                throw LogicTrace.Err(_delayedLogicTraceErr);

            var viewContext = Context.ViewContext();
            // Locks by card ISN, so saves of resolutions of one card run one after another while
            // the tree is adjusted.
            WorkContext.Current.Head.GetDBLock("DOC_RC_FOR_RESOLUTION_TRIT_SAVE:" + Res.ISN_REF_DOC);

            if (Res.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))
            {
                if (Res.ISN_PARENT_RESOLUTION != null)
                {
                    if (Res.ISN_RESOLUTION == Res.ISN_PARENT_RESOLUTION)
                        throw AppTrace.Err("Нельзя делать резолюцию подчиненной самой себе.");

                    // Missing parents are reported with data that names the broken reference.
                    if (ParentRes == null)
                    {
                        var ex = LogicTrace.Err("Отсутствует родительское поручение на которое ссылается данное поручение.");
                        ex.Data.Add("ErrorKind", "InvalidEntityRef");
                        ex.Data.Add("EntityName", "RESOLUTION");
                        ex.Data.Add("ISN_RESOLUTION", Res.ISN_PARENT_RESOLUTION.ToString());
                        throw ex;
                    }
                    // Compares with the permanent card ISN, because ParentRes was loaded from
                    // storage.
                    var isnRefDoc = GetFixed(Res.ISN_REF_DOC);
                    if (ParentRes.ISN_REF_DOC != isnRefDoc)
                        throw AppTrace.Err("Родительское поручение на которое ссылается данное поручение принадлежит другой РК.");

                    if (Res._State == EntityStateEnum.Modified &&
                        IsFieldModified(Res, "ISN_PARENT_RESOLUTION"))
                    {
                        // The stored command gets the new parent as isn_child and this record as
                        // isn_parent. An "err" of 1 means the new parent lies under this record. A
                        // null result converts to 0 and passes.
                        CmdArguments args = new CmdArguments("isn_child", Res.ISN_PARENT_RESOLUTION, "isn_parent", Res.ISN_RESOLUTION, "err", null);
                        WorkContext.Current.Head.Execute("ResolutionParentCycle",
                            args);
                        if (Convert.ToInt32(args["err"]) == 1)
                            throw AppTrace.Err("Нельзя делать резолюцию подчиненной своей дочерней резолюции.");
                    }
                }

                // The tree position is rebuilt for new records, for missing weight or layer, and
                // for changes that alter the parent or the weight or that send a project. Example:
                // a modified sent record whose only change is its text keeps its place.
                if (Res.WEIGHT == null || Res.LAYER == 0 || Res._State == EntityStateEnum.Inserted ||
                    Res._State == EntityStateEnum.Modified && !(Res.ISN_PARENT_RESOLUTION == ResOrig.ISN_PARENT_RESOLUTION
                        && (Res.SEND_DATE == null || ResOrig.SEND_DATE != null)
                        && ResOrig.WEIGHT == Res.WEIGHT))
                {
                    // корректировка положения поручения в дереве: вес (порядок обработки) и уровень
                    AdjustTreePosition();
                }

                if (ResOrig != null)
                {
                    // When control ends (state 1 to 2), the direct children with cascade control
                    // that are still under control are registered as changed. Every deeper
                    // descendant of those is registered too, with no filter. The walk ends when a
                    // level is empty.
                    if (ResOrig.CONTROL_STATE == 1 && Res.CONTROL_STATE == 2)
                    {
                        var query = new Query<RESOLUTION_Entity>();
                        query.SA.UseBindParams = true;
                        query.SetCriterion(r => r.ISN_REF_DOC, Res.ISN_REF_DOC);
                        var allRes = EntityHelper.Search(query);
                        RESOLUTION_Entity[] nextLevel = allRes.Where(r => r.ISN_PARENT_RESOLUTION == Res.ISN_RESOLUTION
                            && r.CASCADE_CONTROL == 1 && r.CONTROL_STATE == 1).ToArray();
                        while (nextLevel.Length != 0)
                        {
                            foreach (var rel in nextLevel) EntityHelper.RegisterChanged(rel.Ref);
                            nextLevel = allRes.Where(r => nextLevel.Any(pr => r.ISN_PARENT_RESOLUTION == pr.ISN_RESOLUTION)).ToArray();
                        }
                    }
                }
            }
            else if (Entity._State == EntityStateEnum.Deleted)
            {
                // Children are ordered by weight so that, when moved up, they keep their relative
                // order.
                var query = new Query<RESOLUTION_Entity>();
                query.SA.UseBindParams = true;
                query.SetCriterion(r => r.ISN_REF_DOC, Res.ISN_REF_DOC);
                var allRes = EntityHelper.Search(query);

                var thisLevel = allRes.Where(r => r.ISN_PARENT_RESOLUTION == Res.ISN_RESOLUTION).OrderBy(r=>r.WEIGHT.GetValueOrDefault()).ToArray();
                // With the rule's delete_children flag the subtree is deleted. Otherwise children
                // join the deleted record's siblings after the heaviest of them, 0 when none has a
                // weight.
                if (Trule != null && Trule.delete_children)
                    DeleteChildResolutions(allRes, thisLevel);
                else
                {
                    long maxWeight = allRes.Where(r => r.ISN_PARENT_RESOLUTION == Res.ISN_PARENT_RESOLUTION)
                        .Max(r => r.WEIGHT).GetValueOrDefault();
                    UpdateChilResolutions(allRes, thisLevel, maxWeight, Res.LAYER);
                }
            }
                
            RefFileHelper.TakeREF_FILEFromTEMP_RC(Entity);

            List<RESOLUTION_Entity> repeatedResolutions = null;
            if (Entity._State != EntityStateEnum.Deleted)
            {
                // When a repeat rule changed, the records of the card sharing that rule are
                // collected before the base save and registered as changed afterwards.
                var repeatedResolution = Res.REPEAT_RES_List.FirstOrDefault(rpt => !(rpt.IsState(EntityStateEnum.Normal)));
                if (repeatedResolution != null)
                {
                    var query = new Query<RESOLUTION_Entity>(LoadMode.ForSave);
                    query.SetCriterion(res => res.ISN_REF_DOC, Res.ISN_REF_DOC.ToString());
                    query.SetCriterion(res => res.ISN_REPEAT_RES, repeatedResolution.ISN_REPEAT_RES.ToString());
                    repeatedResolutions = EntityHelper.Search(query);
                }
            }

            // Это сохраняет ТРИТ.
            base.Save();

            DateTime? sendDate = null;
            
            // A delete reruns the card save command in "full" mode. A kept record writes its file
            // and signature contents instead.
            if (Entity._State == EntityStateEnum.Deleted)
            {
                WorkContext.Current.Head.Execute("rc_save",
                    Res.ISN_REF_DOC, Res.KIND_DOC, viewContext.CURRENT_CARD, viewContext.CURRENT_CAB, "full");
            }
            else
            {
                foreach (REF_FILE_Entity refFile in Res.REF_FILE_List)
                {
                    // With use_temp_rc_files, temporary card content is written as a resolution
                    // file. Afterwards every content of type REF_FILE_Entity is marked DOC_TEMP_RC
                    // again.
                    if (Trule!=null && Trule.use_temp_rc_files && refFile["$Contents"] is REF_FILE_Entity && (refFile["$Contents"] as REF_FILE_Entity).KIND_DOC==KIND_DOC.DOC_TEMP_RC)
                    {
                        (refFile["$Contents"] as REF_FILE_Entity).KIND_DOC=KIND_DOC.RES;
                    }
                    RefFileHelper.WriteContents(refFile);

                    if (refFile["$Contents"] is REF_FILE_Entity)
                    {
                        (refFile["$Contents"] as REF_FILE_Entity).KIND_DOC = KIND_DOC.DOC_TEMP_RC;
                    }

                    foreach (REF_FILE_EDS_Entity eds in refFile.REF_FILE_EDS_List)
                    {
                        RefFileHelper.WriteContents(eds);
                    }
                }
            }

            if (Entity._State != EntityStateEnum.Deleted)
            {
                // sendDate is set only for kept records. It later serves as the send time passed
                // to the sending command.
                sendDate = DbDateTime.Now;
                WorkContext.Current.Head.Execute("res_save", Res.ISN_RESOLUTION,
                    viewContext.CURRENT_CAB, Trule == null || !Trule.not_fill_ref_send ? 1 : 0);

                RefFileHelper.MoveReadProtFromTEMP_RC(Res.REF_FILE_List);

                // On the first send, and only when the user's ScratchResol parameter is on, the
                // card's resolutions selected by a reply DUE equal to this author are registered
                // as changed.
                if (Res.SEND_DATE != null && (
                        Res._State == EntityStateEnum.Inserted ||
                        ResOrig.SEND_DATE == null))
                {
                    if (Context.User() != null && Context.User().Parms.ScratchResol)
                    {
                        var query = new Query<RESOLUTION_Entity>(LoadMode.ForSave);
                        query.SetCriterion(res => res.ISN_REF_DOC, Res.ISN_REF_DOC.ToString());
                        query.SetCriterion(res => res.REPLY_List[0].DUE, Res.DUE);
                        var replies = EntityHelper.Search(query);
                        foreach (var reply in replies)
                            EntityHelper.RegisterChanged(reply.Ref);
                    }
                }
            }


            if (repeatedResolutions != null)
            {
                foreach (var ret in repeatedResolutions)
                    EntityHelper.RegisterChanged(ret.Ref);
            }

            SaveSstu();

            #region Очистка назначенных отправителей рассылки


            // автоочистка поля DUE_SENDING_DEP в рассылке документа
            if (CBFunctions)
            {
                // Under CB functions the assigned senders are cleared on insert, on delete, on
                // first send, on an author change, or on any change in the executor set. A
                // modified reply is compared with its stored copy by DUE.
                if (Res.IsState(EntityStateEnum.Inserted, EntityStateEnum.Deleted)
                        || Res._State == EntityStateEnum.Modified
                            && ResOrig != null
                            && ((Res.SEND_DATE.HasValue && !ResOrig.SEND_DATE.HasValue) || Res.DUE != ResOrig.DUE)
                        || Res.REPLY_List.Any(r => r.IsState(EntityStateEnum.Inserted, EntityStateEnum.Deleted)
                                || r._State == EntityStateEnum.Modified
                                    && IsFieldModified(r, ResOrig.REPLY_List.First(rr => rr.ISN_REPLY == r.ISN_REPLY), "DUE")
                        ))
                {
                    WorkContext.Current.Head.Execute("Clear_DUE_SENDING_DEP", Res.ISN_REF_DOC);

                    // если документ изменяется в этой же транзакции, очищаем назначенных отправителей
                    // в ещё не отправленных записях рассылки
                    if (!ReferenceEquals(CurrentDoc, OriginalDoc))
                    {
                        // Only unsent records without their own DUE_DEP lose DUE_SENDING_DEP.
                        foreach (var refSend in CurrentDoc.REF_SEND_List)
                            if (refSend.SEND_DATE == null && String.IsNullOrEmpty(refSend.DUE_DEP) && !String.IsNullOrEmpty(refSend.DUE_SENDING_DEP))
                                refSend.DUE_SENDING_DEP = null;
                    }
                }
            }

            #endregion


            // Without CB functions, a change in the executor set of a kept record updates the
            // sending department from this resolution. The department is the parent of the current
            // person.
            if (!CBFunctions && sendDate != null && Res.REPLY_List.Any(r =>
                r.IsState(EntityStateEnum.Inserted, EntityStateEnum.Deleted)
                || r._State == EntityStateEnum.Modified
                    && IsFieldModified(r, ResOrig.REPLY_List.First(rr => rr.ISN_REPLY == r.ISN_REPLY), "DUE")
            ))
            {
                string senderDue = viewContext?.CURRENT_PERSON;

                // With no current person, or no parent department, the command is skipped.
                if (!string.IsNullOrEmpty(senderDue))
                {
                    senderDue = ClassifTree.GetParentDue(viewContext.CURRENT_PERSON);
                }

                if (!string.IsNullOrEmpty(senderDue))
                {
                    WorkContext.Current.Head.Execute("REF_SEND_Update_DUE_SENDING_DEP_from_RESOLUTION",
                                                     Res.ISN_RESOLUTION,
                                                     ContextUser?.ISN_LCLASSIF, DbDateTime.TruncateToSec(sendDate.Value),
                                                     senderDue);
                }
            }

            // The card is always registered as changed last, after every command above.
            EntityHelper.RegisterChanged(Res.DOC_Ref);
        }

        private void SaveSstu()
        {
            // Runs only for a sent REZOLUTION that is kept, on an INP or LET card, with an author
            // DUE starting with "0.", when the document group needs this processing.
            if (Res._State == EntityStateEnum.Deleted || Res.KIND_RESOLUTION != KIND_RESOLUTION_Values.REZOLUTION || Res.SEND_DATE == null || !(CurrentDoc.KIND_DOC == KIND_DOC.INP || CurrentDoc.KIND_DOC == KIND_DOC.LET) || !Res.DUE.StartsWith("0."))
                return;
            if (!SstuHelper.IsSstuNeededAr(CurrentDoc.DOCGROUP_Ref.Entity))
                return;
            var authorDep = EntityHelper.Load<DEPARTMENT_Entity>(Res.AUTHOR_Ref);
            // An author department whose NOTE holds "#ФПСО", or that has no linked organisation
            // with a non-empty BRIRARIA_GUID_SSTU value, ends the processing.
            if (authorDep == null || authorDep.NOTE != null && authorDep.NOTE.Contains("#ФПСО"))
                return;
            var authorOrgDep = ClassifHelper.GetDepartmentLinkFromDepartment(authorDep.DUE);
            if (authorOrgDep == null)
                return;
            var authorOrg = authorOrgDep?.LINK_ORGANIZ_Ref?.Entity;
            if (authorOrg == null || authorOrg.AR_ORGANIZ_VALUE_List.Count < 1)
                return;
            object outValue;
            var sstuGuid = (string)(authorOrg.AR_ORGANIZ_VALUE_List[0].TryGetValue("BRIRARIA_GUID_SSTU", out outValue) ? outValue : null);
            if (string.IsNullOrEmpty(sstuGuid))
                return;
            var authorOrgDepRef = (DEPARTMENT_Ref)authorOrgDep.Ref;

            // Live replies to "0." executors are grouped by their organisation department. The
            // author's own organisation and departments whose NOTE holds "#ФПСО" are left out.
            var replyGroups = Res.REPLY_List.Where(e => e._State != EntityStateEnum.Deleted && e.DUE.StartsWith("0.")).
                Select(rep => new { OrgDep = ClassifHelper.GetDepartmentLinkFromDepartment(rep.DUE), Rep = rep }).
                Where(e => e.OrgDep != null && !authorOrgDepRef.SameAs(e.OrgDep) && (string.IsNullOrEmpty(e.OrgDep.NOTE) || !e.OrgDep.NOTE.Contains("#ФПСО"))).
                GroupBy(e => e.OrgDep.Ref, new EntityHelper.EntityRefEqualityComparer<EntityBaseRef>());

            var lastVishedRubricList = new List<long>();
            List<SSTU_DECISION_HISTORY_Entity> allDecisions = null;
            List<string> docRubricNames = null;
            // A new or just-sent record handles every group. An older record handles only groups
            // made entirely of new replies.
            var newRes = Res._State == EntityStateEnum.Inserted || (Res._State == EntityStateEnum.Modified && ResOrig.SEND_DATE == null && Res.SEND_DATE != null);
            foreach (var grp in replyGroups)
            {
                if (!newRes && grp.Any(e => e.Rep._State != EntityStateEnum.Inserted))
                    continue;
                // An executor organisation without the GUID value is skipped.
                var execOrg = grp.First().OrgDep.LINK_ORGANIZ_Ref?.Entity;
                if (execOrg == null || execOrg.AR_ORGANIZ_VALUE_List.Count < 1)
                    continue;
                object execOutValue;
                var execSstuGuid = (string)(execOrg.AR_ORGANIZ_VALUE_List[0].TryGetValue("BRIRARIA_GUID_SSTU", out execOutValue) ? execOutValue : null);
                if (string.IsNullOrEmpty(execSstuGuid))
                    continue;

                // Reads dotted digit codes from reply notes. Example: "1.2.3" is taken, while "12"
                // has no dot and does not match. The "По компетенции" phrase lets a group go on
                // without codes.
                var rubricCodes = new Regex(@"(((\d+\.)+(\d)*)[0-9.]*)+", RegexOptions.CultureInvariant);
                var noteRubric = grp.Select(e => e.Rep.NOTE).Where(note => !String.IsNullOrEmpty(note)).SelectMany(note => rubricCodes.Matches(note)).Select(s => s.Groups[1].Value).ToList();
                var isOldSkdBehaviorEnabled = grp.Any(e => e.Rep.NOTE != null && e.Rep.NOTE.Contains("По компетенции"));

                if (!noteRubric.Any() && !isOldSkdBehaviorEnabled)
                    continue;

                // Decision history and the group's attribute names are loaded once per call and
                // shared by all groups.
                if (allDecisions == null)
                {
                    var query = new Query<SSTU_DECISION_HISTORY_Entity>();
                    query.SetCriterion(e => e.ISN_DOC, CurrentDoc.ISN_DOC);
                    allDecisions = EntityHelper.Search(query);
                }
                if (docRubricNames == null)
                    docRubricNames = ClassifHelper.GetRubricARDescriptList(CurrentDoc.DOCGROUP_Ref)
                        .Select(a => a.API_NAME).ToList();

                // True when the card is not being edited in this transaction. Only then is a
                // snapshot record written below.
                var executorToIn = CurrentDoc == OriginalDoc;
                // Rubrics whose code appears in the notes are used. With no match, the phrase
                // falls back to every rubric of the card.
                var rubricList = CurrentDoc.REF_RUBRIC_List
                    .Where(rub => noteRubric.Contains(rub.RUBRIC_Ref.Entity.RUBRIC_CODE)).ToList();
                if (!rubricList.Any() && !isOldSkdBehaviorEnabled)
                    continue;
                if (!rubricList.Any())
                    rubricList = CurrentDoc.REF_RUBRIC_List;

                foreach (var rub in rubricList)
                {
                    // A rubric is handled only if the author's organisation already has a history
                    // entry for it.
                    var sstu = allDecisions.FirstOrDefault(h => h.ISN_REF_RUBRIC == rub.ISN_REF_RUBRIC && h.BRIRARIA_SSTU_ORGANIZ == authorOrg.CLASSIF_NAME);
                    if (sstu == null)
                        continue;
                    // Uses the first live rubric value. On the first visit of a rubric without
                    // one, a new value is created.
                    var newRul = rub.AR_RUBRIC_VALUE_List.FirstOrDefault(e => e._State != EntityStateEnum.Deleted);
                    var noRubricValue = newRul == null;
                    var alreadyVisited = lastVishedRubricList.Contains(rub.ISN_REF_RUBRIC);
                    if (noRubricValue && !alreadyVisited)
                    {
                        newRul = new AR_RUBRIC_VALUE_Entity { ISN_REF_RUBRIC = rub.ISN_REF_RUBRIC };
                        newRul._State = EntityStateEnum.Inserted;
                    }
                    // The author's entry is marked as passed on to the executor organisation, with
                    // its GUID.
                    sstu.BRIRARIA_SSTU_STATUS = "Направлено по компетенции";
                    sstu.BRIRARIA_SSTU_ITEM = noRubricValue ? (int?)null : (int?)newRul["BRIRARIA_SSTU_ITEM"];
                    sstu.BRIRARIA_SSTU_NEED_REPORT = 1;
                    sstu.BRIRARIA_SSTU_ACTIONS = 0;
                    sstu.BRIRARIA_SSTU_NO_REPLY = (DateTime?)null;
                    sstu.BRIRARIA_SSTU_SEND_REPORT = null;
                    sstu.BRIRARIA_SSTU_BATCH = null;
                    sstu.BRIRARIA_SSTU_LINK = null;
                    sstu.TRANSFER = execOrg.CLASSIF_NAME;
                    sstu.DEPARTMENT_ID = execSstuGuid;
                    sstu.UPD_DATE = DbDateTime.Now;
                    sstu.UPD_WHO = null;
                    WorkContext.Current.Head.Execute("SSTU_DECISION_HISTORY_Entity$" + (sstu._State == EntityStateEnum.Inserted ? "Added" : "Modified"),
                        CommandArgsFromEntity(sstu));
                    // The first group that reaches a rubric updates the rubric value, setting only
                    // the attributes present in the group's list, and records the visit. Later
                    // groups only create or update the history entry for their own organisation.
                    if (!alreadyVisited)
                    {
                        newRul.SetVal("BRIRARIA_SSTU_STATUS", "Находится на рассмотрении");
                        newRul.SetVal("BRIRARIA_SSTU_ITEM", noRubricValue ? null : newRul["BRIRARIA_SSTU_ITEM"]);
                        newRul.SetVal("BRIRARIA_SSTU_NEED_REPORT", 1);
                        if (docRubricNames.Contains("BRIRARIA_SSTU_ACTIONS"))
                            newRul.SetVal("BRIRARIA_SSTU_ACTIONS", 0);
                        if (docRubricNames.Contains("BRIRARIA_SSTU_NO_REPLY"))
                            newRul.SetVal("BRIRARIA_SSTU_NO_REPLY", null);
                        if (docRubricNames.Contains("BRIRARIA_SSTU_ORGANIZ"))
                            newRul.SetVal("BRIRARIA_SSTU_ORGANIZ", execOrg.CLASSIF_NAME);
                        if (docRubricNames.Contains("BRIRARIA_SSTU_SEND_REPORT"))
                            newRul.SetVal("BRIRARIA_SSTU_SEND_REPORT", null);
                        if (docRubricNames.Contains("BRIRARIA_SSTU_BATCH"))
                            newRul.SetVal("BRIRARIA_SSTU_BATCH", null);
                        if (docRubricNames.Contains("BRIRARIA_SSTU_LINK"))
                            newRul.SetVal("BRIRARIA_SSTU_LINK", null);
                        WorkContext.Current.Head.Execute("AR_RUBRIC_VALUE_Entity$" + (newRul._State == EntityStateEnum.Inserted ? "Added" : "Modified"),
                            CommandArgsFromEntity(newRul));

                        lastVishedRubricList.Add(rub.ISN_REF_RUBRIC);
                        if (executorToIn)
                        {
                            var decr = SstuHelper.GetSstuShot(rub, newRul);
                            decr.UPD_WHO = ContextUser.ISN_LCLASSIF;
                            WorkContext.Current.Head.Execute("SSTU_DECISION_HISTORY_Entity$" + (decr._State == EntityStateEnum.Inserted ? "Added" : "Modified"),
                                CommandArgsFromEntity(decr));
                        }
                    }
                    else
                    {
                        // History created here is not added to allDecisions. The grouping gives
                        // one group per organisation, so each organisation is handled once per
                        // rubric.
                        var execHistory = allDecisions.FirstOrDefault(h => h.ISN_REF_RUBRIC == rub.ISN_REF_RUBRIC && h.BRIRARIA_SSTU_ORGANIZ == execOrg.CLASSIF_NAME);
                        if (execHistory == null)
                        {
                            execHistory = EntityUpdateHelper.CreateEmpty<SSTU_DECISION_HISTORY_Entity>();
                            execHistory._State = EntityStateEnum.Inserted;
                            execHistory.ISN_DOC = rub.ISN_REF_DOC;
                            execHistory.ISN_REF_RUBRIC = rub.ISN_REF_RUBRIC;
                            execHistory.BRIRARIA_SSTU_ORGANIZ = execOrg.CLASSIF_NAME;
                        }
                        execHistory.BRIRARIA_SSTU_STATUS = "Находится на рассмотрении";
                        execHistory.BRIRARIA_SSTU_ACTIONS = 0;
                        execHistory.BRIRARIA_SSTU_NO_REPLY = (DateTime?)null;
                        execHistory.BRIRARIA_SSTU_ITEM = noRubricValue ? (int?)null : (int?)newRul["BRIRARIA_SSTU_ITEM"];
                        execHistory.BRIRARIA_SSTU_NEED_REPORT = 1;
                        execHistory.BRIRARIA_SSTU_SEND_REPORT = null;
                        execHistory.BRIRARIA_SSTU_BATCH = null;
                        execHistory.BRIRARIA_SSTU_LINK = null;
                        execHistory.TRANSFER = null;
                        execHistory.DEPARTMENT_ID = null;
                        execHistory.UPD_DATE = DbDateTime.Now;
                        execHistory.UPD_WHO = null;
                        WorkContext.Current.Head.Execute("SSTU_DECISION_HISTORY_Entity$" + (execHistory._State == EntityStateEnum.Inserted ? "Added" : "Modified"),
                            CommandArgsFromEntity(execHistory));
                    }
                }
            }
        }

        public override void AfterSave()
        {
            base.AfterSave();
        }

        public override EventHandler AfterCommit
        {
            get
            {
                // Files to remove after commit: deleted files, or, when the record is deleted,
                // every file that was not added in this save.
                var blockedFiles = Res.REF_FILE_List
                    .Where(rf =>
                        rf._State == EntityStateEnum.Deleted
                        || Res._State == EntityStateEnum.Deleted && rf._State != EntityStateEnum.Inserted
                        );
                return RefFileHelper.GetDeleteOnCommit(blockedFiles);
            }
        }
    }
}
