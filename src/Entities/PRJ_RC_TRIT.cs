/*
 * Validates and saves a PRJ_RC_Entity card together with its child lists: executors, addressees,
 * visas and signatures, files, links, additional attributes, rubrics, forum entries and dossier
 * links. BeforeSave runs the rights checks first, then the deletion rules, then the data-integrity
 * checks, number assignment and mandatory-field checks. Save then carries out registration, batch
 * deletion, removal of superseded signatures, automatic moves to registration and number fixation
 * around base.Save. The instance holds lazily built state: helpers over the current and original
 * card, the version batch and the numbering helper. The rule object is fetched only in BeforeSave,
 * so Save and anything that reads Trule or Nc depend on BeforeSave having run first on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Platform.Identity;
using System.Collections;
using Briraria.Delo.Model;
using Briraria.Platform.Logging;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Common;
using Briraria.Delo.CryptographyNew;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Handles saving of one card; Entity, Original, Context, TIL, HasChanges and the field-change
    /// helpers used below are inherited from Delo96ApiTRIT.
    /// </summary>
    internal class PRJ_RC_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Original is null for a newly added card, which is why many checks below test PrjOrig for
        /// null before reading it.
        /// </summary>
        public PRJ_RC_TRIT(PRJ_RC_Entity entity, PRJ_RC_Entity original)
            : base(entity, original)
        {
        }

        /// <summary>
        /// Casts the inherited Entity; every check in this class reads the card through this
        /// property.
        /// </summary>
        private PRJ_RC_Entity Prj
        {
            get { return (PRJ_RC_Entity)Entity; }
        }

        /// <summary>
        /// Null when no original exists, for example for an added card.
        /// </summary>
        private PRJ_RC_Entity PrjOrig
        {
            get { return (PRJ_RC_Entity)Original; }
        }

        private PRJ_RC_Helper _helper;
        /// <summary>
        /// Built once over the edited card, so rights checks made through Helper judge the state
        /// being saved, not the stored one.
        /// </summary>
        private PRJ_RC_Helper Helper
        {
            get
            {
                if (_helper == null)
                {
                    _helper = new PRJ_RC_Helper(Context, Prj);
                }
                return _helper;
            }
        }

        private PRJ_RC_Helper _helperOrig;
        /// <summary>
        /// Obtained through Context.GetHelper over the original card and cached, so checks made
        /// through HelperOrig judge the rights the user holds on the stored state.
        /// </summary>
        private PRJ_RC_Helper HelperOrig
        {
            get
            {
                if (_helperOrig == null)
                {
                    _helperOrig = Context.GetHelper<PRJ_RC_Helper>(PrjOrig);
                }
                return _helperOrig;
            }
        }

        private List<PRJ_RC_Entity> _versionsBatch;

        /// <summary>
        /// Loads, once per instance, every PRJ_RC row that shares this card's ISN_PRJ_BATCH, with
        /// full records; CurrentVersion picks from it and Save uses it to mark every version in the
        /// batch as changed.
        /// </summary>
        private List<PRJ_RC_Entity> VersionsBatch
        {
            get
            {
                if (_versionsBatch == null)
                {
                    Query<PRJ_RC_Entity> q = new Query<PRJ_RC_Entity>(LoadMode.AllRecord);
                    q.SetCriterion(p => p.ISN_PRJ_BATCH, Prj.ISN_PRJ_BATCH);
                    _versionsBatch = q.Search();
                }
                return _versionsBatch;
            }
        }

        private PRJ_RC_Entity _currentVersion;

        private PRJ_RC_Entity CurrentVersion
        {
            get
            {
                // Recomputed on each call while it stays null; when the batch is empty it returns
                // null, which Validate_PRJ_RC reads as the card being the first version.
                if (_currentVersion == null && VersionsBatch.Any())
                {
                    // The matched row is resolved through its Ref rather than used directly, so
                    // the returned object is the entity held by that reference.
                    _currentVersion = ((PRJ_RC_Ref)VersionsBatch.FirstOrDefault(p => p.CURRENT_FLAG == 1).Ref).Entity;
                }
                return _currentVersion;
            }
        }

        private Helpers.NumcreationPrj _nc;

        /// <summary>
        /// Builds the number-template helper once, with a replacement map taken from the rule;
        /// because the result is cached, a read before BeforeSave has set _trule would cache an
        /// empty map for the rest of the save.
        /// </summary>
        protected Helpers.NumcreationPrj Nc
        {
            get
            {
                if (_nc == null)
                {
                    var replaces = new Dictionary<String, String>();
                    if (Trule != null && Trule.NumReplaces != null)
                    {
                        // NumReplaces is read as flat key/value pairs, so an odd length cannot be
                        // paired and is rejected before any pair is read.
                        if (Trule.NumReplaces.Length % 2 != 0)
                        {
                            throw AppTrace.Err("Переданный массив замен в номере сожержит нечётное количество элеметов.");
                        }
                        // The loop steps by two; for example ["A","1","B","2"] gives {A→1, B→2},
                        // and a repeated key keeps the value of its last pair.
                        for (int i = 0; i < Trule.NumReplaces.Length; i++, i++)
                        {
                            replaces[Trule.NumReplaces[i]] = Trule.NumReplaces[i + 1];
                        }
                    }
                    _nc = new Helpers.NumcreationPrj(Prj, replaces);
                }
                return _nc;
            }
        }

        private SECURITY_CL_Entity _securlevel;

        /// <summary>
        /// The card's security class, read once; Validate_REF_FILE compares its CONFIDENTIONAL
        /// value against the restrictive constant and hands it to new files that inherit the card's
        /// level.
        /// </summary>
        public SECURITY_CL_Entity Securlevel
        {
            get
            {
                if (_securlevel == null)
                {
                    _securlevel = Prj.SECURITY_CL_Ref.Entity;
                }
                return _securlevel;
            }
        }

        private PRJ_RC_TRule _trule;

        /// <summary>
        /// Only BeforeSave assigns _trule, so this returns null before BeforeSave has run; Save
        /// reads Trule.isn_doc_reg and Trule.restoreVersion directly.
        /// </summary>
        private PRJ_RC_TRule Trule
        {
            get
            {
                return _trule;
            }
        }

        private bool? _userHasVisaSignProjectOff;
        /// <summary>
        /// True when any SaveRule in the transaction item list has a runtime type name starting
        /// with "FinalyzeBufMessage"; computed once and then used as an alternative to the user's
        /// own visa or sign right in the checks below.
        /// </summary>
        internal bool UserHasVisaSignProjectOff
        {
            get
            {
                if (!_userHasVisaSignProjectOff.HasValue)
                {
                    _userHasVisaSignProjectOff = TIL.OfType<SaveRule>().Any(t => t.GetType().Name.StartsWith("FinalyzeBufMessage"));
                }
                return _userHasVisaSignProjectOff.Value;
            }
        }

        /// <summary>
        /// Runs in a fixed order: base checks, then the rule lookup, then the rights checks (only
        /// when Context.VerifyRights), then the deletion rules with an early return, then data
        /// integrity, number assignment, FREE_NUM validation and mandatory rules; any failure
        /// throws and stops the save.
        /// </summary>
        public override void BeforeSave()
        {
            base.BeforeSave();
            // Fetched first because nearly every branch below reads Trule, and Save reuses the
            // same value.
            _trule = GetRule<PRJ_RC_TRule>(Prj);

            // When VerifyRights is false, every rights check in this block is skipped, but the
            // deletion and integrity checks further down still run.
            if (Context.VerifyRights)
            {
                // A version restore is handled as if the card were being created, so it needs the
                // same creation rights as a new record.
                if (Prj._State == EntityStateEnum.Added || Trule.restoreVersion)
                {
                    // Tells a new version joining an existing batch apart from a new card. For
                    // example, ISN_PRJ 20 with ISN_PRJ_BATCH 10 gives true; a first version where
                    // ISN_PRJ equals ISN_PRJ_BATCH and no restore is asked gives false; a null
                    // ISN_PRJ with a batch set gives true.
                    bool toSearch = Prj["ISN_PRJ_BATCH"] != null && (Prj["ISN_PRJ"] == null || Prj.ISN_PRJ != Prj.ISN_PRJ_BATCH || Trule.restoreVersion);

                    if (toSearch)
                    {
                        // For a new version, view and work rights are judged on the batch's
                        // current version, because the new record has no stored state to check
                        // against yet.
                        var hCur = Context.GetHelper<PRJ_RC_Helper>(CurrentVersion);

                        if (!hCur.CanView())
                        {
                            throw LogicTrace.Err("РКПД не доступна пользователю на чтение.");
                        }
                        if (!hCur.CanWorkWithPrj())
                        {
                            throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Работа с РКПД\".");
                        }
                    }
                    // Whether or not a batch already exists, the new state must leave at least one
                    // executor with the manage-executors flag for whom the user holds
                    // project-execution rights.
                    if (!Helper.CanManageExec())
                    {
                        throw LogicTrace.Err("Необходим хотя бы один исполнитель с правом \"Управление исполнителями\", для которого вам предоставлено право \"Исполнение проектов\".");
                    }
                    // Only a brand-new batch needs the create right for its document group;
                    // joining versions were already checked against the current version above.
                    if (!toSearch)
                    {
                        if (!Context.User().Rights.HasAddProjectForDocgroup(Prj.DUE_DOCGROUP))
                        {
                            throw LogicTrace.Err("Нет права \"Создание РКПД\" для данной группы документов.");
                        }
                    }
                }
                else
                {
                    // For an existing card, the view right on the stored state is skipped only
                    // when the save makes no changes and carries a registration request.
                    if (HasChanges || !Trule.isn_doc_reg.HasValue)
                    {
                        if (!HelperOrig.CanView())
                        {
                            throw LogicTrace.Err("РКПД не доступна пользователю на чтение.");
                        }
                    }
                    if (HasChanges || Trule.isn_doc_reg.HasValue)
                    {
                        // The work-with-project right is needed for deletion, for any card field
                        // change other than PRJ_STAGE, for changes in the listed child
                        // collections, or for deleting a version entry; a stage-only change is
                        // left to the approval checks further down.
                        if (Prj._State == EntityStateEnum.Deleted ||
                            IsModifiedExceptFields(Prj, "PRJ_STAGE") ||
                            HasChanged(Prj.PRJ_REF_SEND_List) ||
                            HasChanged(Prj.REF_LINK_List) ||
                            HasChanged(Prj.AR_PRJ_VALUE_List) ||
                            HasChanged(Prj.PRJ_REF_RUBRIC_List) ||
                            HasChanged(Prj.DOS_PRJ_List) ||
                            Prj.PRJ_VERSION_List.Any(v => v._State == EntityStateEnum.Deleted))
                        {
                            if (!HelperOrig.CanWorkWithPrj())
                            {
                                throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Работа с РКПД\".");
                            }
                        }
                    }
                    // Проверяем права на исполнителей.
                    foreach (var exec in Prj.PRJ_EXEC_List.Where(we => we._State != EntityStateEnum.NotModified))
                    {
                        // A modified executor whose only changed field is FOLDER_FLAG needs only
                        // the execution right for that person; adding, deleting or any other edit
                        // falls to the manage-executors checks in the else branch.
                        if (exec._State == EntityStateEnum.Modified &&
                            !IsModifiedExceptFields(exec, "FOLDER_FLAG"))
                        {
                            if (!Context.User().Rights.HasExecProjectFor(exec.DUE_PERSON))
                            {
                                throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя РКПД.");
                            }
                        }
                        else
                        {
                            if (!HelperOrig.CanManageExec()) //по измененной записи проверяется текущее
                            {
                                throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Управление Исполнителями\".");
                            }
                            // The second check, on the edited state, keeps an edit from removing
                            // the last executor the user can manage through.
                            if (!Helper.CanManageExec())
                            {
                                throw LogicTrace.Err("Необходим хотя бы один исполнитель с правом \"Управление исполнителями\", для которого вам предоставлено право \"Исполнение проектов\".");
                            }
                        }
                    }

                    // проверяем права на файлы проекта
                    if (Prj.REF_FILE_List.Where(f => f.CATEGORY == null).Any(f => f._State != EntityStateEnum.NotModified) &&
                        !HelperOrig.CanWorkWithFiles())
                    {
                        // Reached only when main files (CATEGORY null) changed and the stored
                        // state does not grant the files right; then every changed main file must
                        // pass IsMainCleanCopyFileConversion against the newly added clean copy,
                        // or the save is refused.
                        REF_FILE_Entity specFile = GetMainCleanCopyAdded();

                        foreach (var rf in Prj.REF_FILE_List.Where(f => f.CATEGORY == null && f._State != EntityStateEnum.NotModified))
                        {
                            if (!IsMainCleanCopyFileConversion(rf, specFile))
                                throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Работа с файлами РКПД\".");
                        }
                    }
                }
                // The stage, registration, signature and file-source checks below apply only to
                // cards that are not being deleted.
                if (Prj._State != EntityStateEnum.Deleted)
                {
                    // Moving into ToReg or Registering from a lower stage (or from no original),
                    // or moving back below ToReg out of either, counts as organising approval and
                    // needs that right.
                    if (((Prj.PRJ_STAGE == PrjStage.ToReg || Prj.PRJ_STAGE == PrjStage.Registering) &&
                         (PrjOrig == null || PrjOrig.PRJ_STAGE < PrjStage.ToReg)) ||
                        (Prj.PRJ_STAGE < PrjStage.ToReg &&
                         PrjOrig != null &&
                          (PrjOrig.PRJ_STAGE == PrjStage.ToReg || PrjOrig.PRJ_STAGE == PrjStage.Registering)))
                    {
                        if (!Helper.CanManageApproval())
                        {
                            // The one exception: an existing card moved to stage 5 with a newly
                            // added PRJ_RETURN row passes without the approval right if the user
                            // may register documents in the card's group.
                            if (!(PrjOrig != null &&
                                  Prj.PRJ_STAGE == 5 &&
                                  Prj.PRJ_RETURN_List.Any(e => e._State == EntityStateEnum.Added) &&
                                  new DOC_RC_Helper(Context, null).CanRegister(Prj.DOCGROUP_Ref)))
                            {
                                throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\".");
                            }
                        }
                    }

                    // A save carrying a registration ISN also needs the document-registration
                    // right for the card's group.
                    if (Trule.isn_doc_reg.HasValue && !new DOC_RC_Helper(Context, null).CanRegister(Prj.DOCGROUP_Ref))
                    {
                        throw LogicTrace.Err("Нет права \"Регистрация документов\".");
                    }

                    // These three checks cover visa/sign rows, files attached to visa/sign rows,
                    // and deletion of file signatures, in that order.
                    Verify_VISA_SIGN_Rights();
                    Verify_VISA_SIGN_REF_FILE_Rights();
                    Verify_REF_FILE_EDS_Rights();

                    // The source check runs for every file in the list, whatever its state.
                    foreach (var f in Prj.REF_FILE_List)
                    {
                        RefFileHelper.Verify_Source_REF_FILE_Rights(f, Context);
                    }

                    // Moving the card to another document group needs the create right in the
                    // target group as well.
                    if (PrjOrig != null &&
                        Prj.DUE_DOCGROUP != PrjOrig.DUE_DOCGROUP &&
                        !Context.User().Rights.HasAddProjectForDocgroup(Prj.DUE_DOCGROUP))
                    {
                        throw LogicTrace.Err("Нет права \"Создание РКПД\" для данной группы документов.");
                    }
                }

                // Only rows in Modified state are compared, each against its original found
                // through HelperOrig.FindChild, and a different DUE_PERSON is refused.
                if (Prj._State == EntityStateEnum.Modified ||
                    HasChanged(Prj.PRJ_VISA_SIGN_List))
                {
                    foreach (var wvs in Prj.PRJ_VISA_SIGN_List.Where(wvs => wvs._State == EntityStateEnum.Modified))
                    {
                        var origwvs = HelperOrig.FindChild<PRJ_VISA_SIGN_Entity>(wvs);
                        if (origwvs.DUE_PERSON != wvs.DUE_PERSON)
                        {
                            throw AppTrace.Err("Изменение должностного лица в реквизите \"Визы и подписи\" не допустимо.");
                        }
                    }
                }

                // A context parameter keyed by this card's ISN_PRJ asks for executor signatures;
                // when it is set, the approval-management right is required.
                if (Context.GetParam<bool>(" PRJ_APPLY_EXEC_EDS:" + Prj.ISN_PRJ))
                {
                    if (!Helper.CanManageApproval())
                        throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\".");
                }

                // The parameter lists DUE_PERSON values separated by '|'; for example "A|B"
                // selects the visa/sign rows of persons A and B, and each selected row must pass
                // Verify_EditVisaSignInfoRights. Save reads the same parameter again to clean up
                // old signatures.
                if (!string.IsNullOrEmpty(Context.GetParam<string>(" PRJ_APPLY_EDS:" + Prj.ISN_PRJ)))
                {
                    string[] vsDueList = Context.GetParam<string>(" PRJ_APPLY_EDS:" + Prj.ISN_PRJ).Split('|');
                    var visaSignPart = Prj.PRJ_VISA_SIGN_List.Where(vs => vsDueList.Any(s => s == vs.DUE_PERSON)).ToList();
                    visaSignPart.ForEach(vs => Verify_EditVisaSignInfoRights(vs));
                }
                // Связанное с РКПД досье (PRJ_RC_REF_DOS)
                foreach (var e in Prj.DOS_PRJ_List.Where(e => e.IsState(EntityStateEnum.Added, EntityStateEnum.Modified)))
                {
                    // Each added or modified dossier link needs the global right to edit dossiers,
                    // checked before the dossier itself is looked at.
                    if (!ContextUserRights.HasDeloRight(AbsoluteRight.WorkWithDossier))
                    {
                        throw LogicTrace.Err("Нет права \"Редактирование досье\".");
                    }
                    var dossier = e.DOSSIER_Ref.Entity;
                    if (dossier != null)
                    {
                        // When the dossier resolves, its own helper must also allow editing its
                        // composition; an unresolved dossier is left to Validate_DOS_PRJ to
                        // report.
                        var helper = new DOSSIER_Helper(Context, dossier);
                        // дополнительная проверка для РК и РКПД
                        if (!helper.CanEditRc())
                            throw LogicTrace.Err("Нет права редактировать состав связуемого досье.");
                    }
                }
            }

            #region Проверки при удалении РКПД

            // Deletion runs outside the VerifyRights block, so these rules hold even when rights
            // checking is off; both read the original card.
            if (Entity._State == EntityStateEnum.Deleted)
            {
                if (PrjOrig.CURRENT_FLAG != 1)
                {
                    throw LogicTrace.Err("Нельзя удалять РКПД не из текущуей версии.");
                }
                // When the rule asks for the number to be returned to the pool but the system
                // blocks reuse of deleted numbers, the deletion is refused rather than done
                // without returning the number.
                if (Trule.return_num && Context.SYS_PARAMS().SystemParms.PRJ_BLOCK_DELETED_NUMBERS)
                {
                    throw LogicTrace.Err("Нельзя использовать номера удаляемых РКПД.");
                }

                // A deleted card skips all data validation below; Save then deletes the whole
                // batch.
                return;
            }
            #endregion

            // For an added card every child validator below runs, whatever its change flags say.
            bool isAdded = Entity._State == EntityStateEnum.Added;

            #region Проверка целостности данных при сохранении

            {
                // Without a restore, changes may only be saved on the version whose CURRENT_FLAG
                // is 1.
                if (!isAdded && HasChanges && Prj.CURRENT_FLAG != 1 && !Trule.restoreVersion)
                {
                    throw LogicTrace.Err("Нельзя редактировать не текущую версию РКПД.");
                }
                // Проверяем статус
                if (Prj.PRJ_STAGE > PrjStage.Registered || Prj.PRJ_STAGE < PrjStage.Projecting)
                {
                    // The stage must lie between Projecting and Registered inclusive.
                    throw AppTrace.Err("Неверное значение поля \"Статус РКПД\".");
                }
                // Registered can only be reached through the registration path in Save, which sets
                // it when Trule.isn_doc_reg is present; a client cannot create or set it directly,
                // though a card that is already registered may keep it.
                if (Prj.PRJ_STAGE == PrjStage.Registered)
                {
                    if (Prj._State == EntityStateEnum.Added)
                    {
                        throw AppTrace.Err("Нельзя создавать проект со статусом \"Зарегистрирован\".");
                    }
                    if (PrjOrig.PRJ_STAGE < PrjStage.Registered)
                    {
                        throw AppTrace.Err("Нельзя устанавливать напрямую статус РКПД \"Зарегистрирован\" - нужно использовать PRJ_RC_TRule.isn_doc_reg.");
                    }
                }
                // A registered card is frozen; changes that only touch folder flags or delete
                // version entries are still allowed.
                if (PrjOrig != null && PrjOrig.PRJ_STAGE == PrjStage.Registered && HasChangesExceptFolderFlagsAndVersionList())
                {
                    throw AppTrace.Err("Нельзя редактировать РКПД со статусом \"Зарегистрирован\".");
                }
                if (PrjOrig != null)
                {
                    // While the card stays in ToReg or Registering it is frozen in the same way; a
                    // move out of those stages is not blocked here.
                    if (PrjOrig.PRJ_STAGE == PrjStage.ToReg || PrjOrig.PRJ_STAGE == PrjStage.Registering)
                    {
                        if (Prj.PRJ_STAGE == PrjStage.ToReg || Prj.PRJ_STAGE == PrjStage.Registering)
                        {
                            if (HasChangesExceptFolderFlagsAndVersionList())
                            {
                                throw AppTrace.Err("Нельзя редактировать РКПД со статусом \"На регистрации\".");
                            }
                        }
                    }
                }
                // если ПРОЕКТ передавалиб "На регистрацию", то нужно проверить, а все ли подписи заполнены
                if ((IsFieldModified(Prj, "PRJ_STAGE") && Prj.PRJ_STAGE >= PrjStage.ToReg) || Trule.isn_doc_reg.HasValue)
                {
                    // When the stage moves to ToReg or beyond, or registration is asked for, every
                    // non-deleted sign row must have SIGN_TYPE 1. For example, three sign rows
                    // with two of SIGN_TYPE 1 give 3 > 2 and the save is refused.
                    var signList = Prj.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == VisaSignKind.SIGN && vs._State != EntityStateEnum.Deleted);
                    if (signList.Count() > signList.Count(vs => vs.SIGN_TYPE == 1))
                        throw LogicTrace.Err("Нельзя регистрировать проект если он не подписан.");
                }

                // "Оригинал в электронном виде" можно менять до утверждения
                if (!isAdded && IsFieldModified(Prj, "E_DOCUMENT") && Prj.PRJ_STAGE > PrjStage.Approved)
                {
                    // Applies only to existing cards, so a new card may start with either value
                    // whatever its stage.
                    throw LogicTrace.Err("Проект документа утверждён: изменение признака \"Оригинал в электронном виде\" невозможно.");
                }

                // Реквизиты РКПД
                if (isAdded || Entity.IsState(EntityStateEnum.Modified))
                {
                    // Card-level fields are checked for new cards and whenever the card row itself
                    // is modified; changes that only touch child lists skip this.
                    Validate_PRJ_RC();
                }
                // Валидация исполнителей
                if (isAdded || HasChanged(Prj.PRJ_EXEC_List))
                {
                    Validate_PRJ_EXEC();
                }
                // Валидация адресатов
                if (isAdded || HasChanged(Prj.PRJ_REF_SEND_List))
                {
                    Validate_PRJ_REF_SEND();
                }
                // Валидация виз и подписей
                if (isAdded || HasChanged(Prj.PRJ_VISA_SIGN_List))
                {
                    Validate_PRJ_VISA_SIGN();
                }
                // Валидация вложений
                if (isAdded || HasChanged(Prj.REF_FILE_List) || (CBFunctions && Entity.IsState(EntityStateEnum.Modified) && IsFieldModified(Prj, PrjOrig, "SECURLEVEL")))
                {
                    // Files are also rechecked when CBFunctions is on and the card's SECURLEVEL
                    // changes, because their access levels must still fit the new card level.
                    Validate_REF_FILE();
                }
                // Валидация связанных РК/РКПД
                if (isAdded || HasChanged(Prj.REF_LINK_List))
                {
                    Validate_REF_LINK();
                }
                // Валидация дополниельных реквизитов
                if (isAdded || HasChanged(Prj.AR_PRJ_VALUE_List))
                {
                    Validate_AR_RRJ_VALUE();
                }
                // Валидация рубрик
                if (isAdded || HasChanged(Prj.PRJ_REF_RUBRIC_List))
                {
                    Validate_PRJ_REF_RUBRIC();
                }
                // Валидация обсуждения
                if (isAdded || HasChanged(Prj.PRJ_FORUM_List))
                {
                    Validate_PRJ_FORUM();
                }
                // Валидация Связанного с РКПД досье (PRJ_RC_REF_DOS)
                if (isAdded || HasChanged(Prj.DOS_PRJ_List))
                {
                    Validate_DOS_PRJ();
                }

                // Always called; it does its own work only when version protection is switched on
                // in the system parameters.
                Validate_PRJ_VERSION();

                // Numbers are assigned only when a first version is created; later versions and
                // edits keep the FREE_NUM they already carry.
                if (isAdded && Prj.PRJ_VERSION == 1)
                {
                    ProcessRegistrationRules();
                    // заполняем порядковый номер, если не был указан
                    string num;
                    // With order numbering, a zero ORDER_NUM gets the next number from GetNum,
                    // while a number given by the client must have been reserved in the current
                    // session (ISL_SID); without a session id the given number is accepted
                    // unchecked.
                    if (Nc.UseOrderNum())
                    {
                        if (Prj.ORDER_NUM == 0)
                        {
                            Prj.ORDER_NUM = GetNum();
                        }
                        else
                        {
                            if (Context != null && Context.ISL_SID.HasValue)
                            {
                                // получим ISN_DG_DOCNUMBERFLAG1
                                CmdArguments arguments = new CmdArguments("due_dg", Prj.DUE_DOCGROUP, "isn_dg_docnumberflag1", null);

                                // The command writes isn_dg_docnumberflag1 back into the same
                                // arguments object, which is read again by name when the
                                // reservation check is built.
                                WorkContext.Current.Head.Execute("GetIsnDgWithDocNumberFlag1", arguments);

                                // создание номера задействует функционал закрепления номера за кабинетом 
                                long oisn_org_dep = -1;
                                // When numbering is bound to an organisation, that organisation
                                // comes from the current card in the view context; otherwise -1 is
                                // passed.
                                if (Nc.UseOrgNum())
                                {
                                    CmdArguments argument = new CmdArguments("due_dep", Briraria.Delo.Common.RequestContextBaseExtender.ViewContext(Context).CURRENT_CARD, "isn_org_dep", null);

                                    WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", argument);

                                    oisn_org_dep = Convert.ToInt64(argument["isn_org_dep"]);
                                }
                                arguments = new CmdArguments("vc_docgr", Convert.ToInt64(arguments["isn_dg_docnumberflag1"]), "i_year", Prj.PRJ_DATE.Year,
                                    "vc_reserve_id", (Context.ISL_SID).ToString(), "vcl_num", Prj.ORDER_NUM, "aisn_num_base", oisn_org_dep);

                                object dbres = WorkContext.Current.Head.FetchScalar("check_session_prj_num2", arguments);

                                // A null, DBNull or non-positive result means the number is not
                                // reserved in this session.
                                if (dbres == null || dbres is DBNull || Convert.ToDecimal(dbres) <= 0)
                                {
                                    throw LogicTrace.Err("Номер не был зарезервирован в текущей сессии");
                                }
                            }
                        }
                    }
                    {
                        // The free number is built from the template after ORDER_NUM is settled;
                        // any template parts left without a value are listed in Unresolved and
                        // fail the save.
                        num = Nc.CalcFreeNum();
                        if (Nc.Unresolved.Count > 0)
                        {
                            throw LogicTrace.Err("Не заполнены реквизиты, входящие в шаблон номера: {0}", string.Join(", ", Nc.Unresolved.ToArray()));
                        }
                    }
                    Prj.FREE_NUM = num;
                }

                if (Entity.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
                {
                    // Runs for added and modified cards, whether or not the number was assigned
                    // above.
                    Validate_FREE_NUM();
                }

                // A new card is checked against every mandatory rule; an existing card only
                // against rules tied to the parts that changed.
                if (Context.ValidateMandatoryRules())
                {
                    List<String> rulesMandatoryRules = new List<string>();

                    if (Entity._State == EntityStateEnum.Added)
                    {
                        rulesMandatoryRules.AddRange(PRJ_RC_Helper.MandatoryRule.All);
                    }
                    else
                    {
                        if (HasChanged(Prj.AR_PRJ_VALUE_List))
                        {
                            // Дополнитыльные реквизиты обязательны только для первой версии документа или если была смена
                            // группы документов для следующих версий.
                            if (PrjOrig == null || Prj.DUE_DOCGROUP != PrjOrig.DUE_DOCGROUP)
                            {
                                // Additional attributes are required only for a first version or
                                // after a change of document group.
                                rulesMandatoryRules.Add("AR_M");
                            }
                        }
                        if (HasChanged(Prj.REF_FILE_List.Where(f => f.CATEGORY == null)))
                        {
                            rulesMandatoryRules.Add("FILE_M");
                        }
                        if (Entity.IsState(EntityStateEnum.Modified))
                        {
                            // These four rules are rechecked on any card modification, whichever
                            // fields actually changed.
                            rulesMandatoryRules.Add("ANNOTAT_M");
                            rulesMandatoryRules.Add("CONSISTS_M");
                            rulesMandatoryRules.Add("TERM_EXEC_M");
                            rulesMandatoryRules.Add("ISN_NOMENKL_M");
                        }
                        if (HasChanged(Prj.PRJ_REF_RUBRIC_List))
                        {
                            rulesMandatoryRules.Add("PRUB_M");
                        }
                        if (HasChanged(Prj.PRJ_REF_SEND_List))
                        {
                            rulesMandatoryRules.Add("PSND_M");
                        }
                        if (HasChanged(Prj.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == VisaSignKind.SIGN)))
                        {
                            rulesMandatoryRules.Add("SIGN_ISN_LIST_M");
                        }
                        if (HasChanged(Prj.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == VisaSignKind.VISA)))
                        {
                            rulesMandatoryRules.Add("VISA_ISN_LIST_M");
                        }
                    }

                    List<String> invalidRules = new List<String>();
                    // Убираем игнорируемые правила и запускаем проверку обязательности
                    Helper.ValidateMandatoryRules(rulesMandatoryRules.Except(Trule.SkipMandatoryRules ?? new String[0]), invalidRules);
                    if (invalidRules.Count != 0)
                    {
                        throw LogicTrace.Err("Отсутствуют значения в одном или нескольких реквизитах: {0}", string.Join(", ", invalidRules.ToArray()));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// True when the card row itself is changed or any descendant is changed, ignoring
        /// executors changed only in FOLDER_FLAG, visa/sign rows changed only in
        /// RESERVE_FOLDER_FLAG, and deleted version entries; for example a save that only sets
        /// FOLDER_FLAG on one executor gives false.
        /// </summary>
        private bool HasChangesExceptFolderFlagsAndVersionList()
        {
            return Prj._State != EntityStateEnum.NotModified ||
                        Prj.Children<EntityBase>(true)
                        .Where(e => !(e is PRJ_EXEC_Entity) ||
                                    e._State != EntityStateEnum.Modified || IsModifiedExceptFields(e, "FOLDER_FLAG"))
                        .Where(e => !(e is PRJ_VISA_SIGN_Entity) ||
                                    e._State != EntityStateEnum.Modified || IsModifiedExceptFields(e, "RESERVE_FOLDER_FLAG"))
                        .Where(e => !(e is PRJ_VERSION_Entity) || !(e._State == EntityStateEnum.Deleted))
                        .Where(e => e._State != EntityStateEnum.NotModified)
                        .Any();
        }

        /// <summary>
        /// Проверка запрета удалять старые версии РКПД, если у них существуют визирующие или ПРОДПИСывающие
        /// </summary>
        private void Validate_PRJ_VERSION()
        {
            // The whole check is off unless PrjVersionProtected is set.
            if (!Context.SYS_PARAMS().SystemParms.PrjVersionProtected) return;
            // удаляется версия
            foreach (var v in Prj.PRJ_VERSION_List.Where(v => v._State == EntityStateEnum.Deleted))
            {
                // Each deleted version entry is followed to its card, and deletion is refused if
                // that card has any non-deleted visa/sign row with REP_DATE filled.
                var refPrj = v.PRJ_RC_Ref.Entity;
                // есть визирующие / продпиывающие
                if (refPrj.PRJ_VISA_SIGN_List.Any(vs => vs._State != EntityStateEnum.Deleted && HasViserSignerValue(vs, "REP_DATE")))
                {
                    throw LogicTrace.Err("В системе запрещено удалять старые версии РКПД при наличии виз или подписей.");
                }
            }
        }

        /// <summary>
        /// Проверка прав на добавления/изменения визирующих и подписантов.
        /// </summary>
        private void Verify_VISA_SIGN_Rights()
        {
            // Rights are checked per row by state: added rows, deleted or otherwise edited rows,
            // and rows whose signer attributes changed.
            foreach (PRJ_VISA_SIGN_Entity vs in Prj.PRJ_VISA_SIGN_List)
            {
                if (vs._State == EntityStateEnum.Added)
                {
                    // Rows added together with a new card skip the parent-based check; only the
                    // signer-attribute rule below applies to them.
                    if (Prj._State != EntityStateEnum.Added)
                    {
                        // The parent is the non-deleted row whose DUE_PERSON equals this row's
                        // DUE_PERSON_PARENT; SingleOrDefault throws if more than one row matches.
                        var parentVS = (vs.DUE_PERSON_PARENT == null) ? null : Prj.PRJ_VISA_SIGN_List.SingleOrDefault(v => v._State != EntityStateEnum.Deleted && v.DUE_PERSON == vs.DUE_PERSON_PARENT);
                        // A top-level row needs the approval right; a child row can also be added
                        // by someone who holds the visa or sign right for the parent, or when the
                        // buffer rule is present.
                        if (parentVS == null)
                        {
                            if (!Helper.CanManageApproval()) { throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\"."); }
                        }
                        else if (!(Helper.UserHasVisaSignProject(parentVS) || UserHasVisaSignProjectOff || Helper.CanManageApproval()))
                        {
                            string operation = parentVS.KIND == VisaSignKind.SIGN ? "Подписывать" : "Визировать";
                            throw LogicTrace.Err("Нет ни права \"{0} проекты\", ни права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\".", operation);
                        }
                    }

                    // With SelfVisaSign on, filling any signer attribute on a new row needs the
                    // user's own right for that row.
                    if (Context.SYS_PARAMS().SystemParms.SelfVisaSign && PRJ_RC_Helper.ViserSignerAttributes.Any(attr => HasViserSignerValue(vs, attr)))
                    {
                        // что бы выставить ИНФОРМАЦИЮ визирующего нужно иметь право визировать за себя
                        string operation = vs.KIND == VisaSignKind.SIGN ? "Подписывать" : "Визировать";
                        if (!Helper.UserHasVisaSignProject(vs) && !UserHasVisaSignProjectOff) { throw LogicTrace.Err("Нет права \"{0} проекты\".", operation); }
                    }
                }
                else if (vs._State == EntityStateEnum.Deleted || IsModifiedExceptFields(vs, PRJ_RC_Helper.ViserSignerAttributes))
                {
                    // Deleted rows and rows changed outside the signer attributes follow the
                    // parent rule; for a deleted row the parent is searched among deleted rows
                    // first, because a cascade can remove parent and child together.
                    PRJ_VISA_SIGN_Entity parent = null;
                    if (vs.DUE_PERSON_PARENT != null)
                    {
                        if (vs._State == EntityStateEnum.Deleted)
                        {
                            // родитель мог быть удалён вместе с записью - ищем и среди удалённых
                            parent = Prj.PRJ_VISA_SIGN_List.SingleOrDefault(v => v._State == EntityStateEnum.Deleted && v.DUE_PERSON == vs.DUE_PERSON_PARENT);
                        }
                        parent = parent ?? Prj.PRJ_VISA_SIGN_List.SingleOrDefault(v => v._State != EntityStateEnum.Deleted && v.DUE_PERSON == vs.DUE_PERSON_PARENT);
                    }

                    if (parent == null)
                    {
                        if (!Helper.CanManageApproval()) { throw LogicTrace.Err("Нет права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\"."); }
                    }
                    else if (!(parent._State == EntityStateEnum.Deleted || Helper.UserHasVisaSignProject(parent) || UserHasVisaSignProjectOff || Helper.CanManageApproval()))
                    {
                        string operation = parent.KIND == VisaSignKind.SIGN ? "Подписывать" : "Визировать";
                        throw LogicTrace.Err("Нет ни права \"{0} проекты\", ни права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\".", operation);
                    }
                }
                // при модификации ФИО нужно иметь право визировать за себя
                if ((vs._State == EntityStateEnum.Modified && IsFieldModified(vs, PRJ_RC_Helper.ViserSignerAttributes)))
                {
                    // Editing signer attributes on an existing row is checked the same way as
                    // applying a visa or signature.
                    Verify_EditVisaSignInfoRights(vs);
                }
            }
        }

        /// <summary>
        /// Проверка права выставления визы/подписи
        /// </summary>
        /// <param name="vs"></param>
        private void Verify_EditVisaSignInfoRights(PRJ_VISA_SIGN_Entity vs)
        {
            // The operation name only picks the wording of the error message.
            string operation = vs.KIND == VisaSignKind.SIGN ? "Подписывать" : "Визировать";
            // With SelfVisaSign on, only the user's own right for the row or the buffer rule will
            // do; the approval right does not.
            if (Context.SYS_PARAMS().SystemParms.SelfVisaSign)
            {
                if (!Helper.UserHasVisaSignProject(vs) && !UserHasVisaSignProjectOff) { throw LogicTrace.Err("Нет права \"{0} проекты\".", operation); }
            }
            else
            {
                // Otherwise a top-level row passes with the approval right, the row's own right or
                // the buffer rule; a child row also passes with the right held for its parent.
                var parentVS = (vs.DUE_PERSON_PARENT == null) ? null : Prj.PRJ_VISA_SIGN_List.SingleOrDefault(v => v._State != EntityStateEnum.Deleted && v.DUE_PERSON == vs.DUE_PERSON_PARENT);
                if (parentVS == null)
                {
                    if (!(Helper.CanManageApproval() || Helper.UserHasVisaSignProject(vs) || UserHasVisaSignProjectOff)) { throw LogicTrace.Err("Нет ни права \"{0} проекты\", ни права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\".", operation); }
                }
                else if (!(Helper.UserHasVisaSignProject(parentVS) || UserHasVisaSignProjectOff || Helper.CanManageApproval() || Helper.UserHasVisaSignProject(vs)))
                {
                    string operationPar = parentVS.KIND == VisaSignKind.SIGN ? "Подписывать" : "Визировать";
                    throw LogicTrace.Err("Нет ни права \"{0} проекты\", ни права \"{1} проекты\" за \"родительское ДЛ\", ни права \"Исполнение проектов\" за исполнителя с правом \"Организация согласования и утверждения\".", operation, operationPar);
                }
            }
        }

        /// <summary>
        /// Проверяет, заполнен ли атрибут подписанта (для добавленной новой подписи/визы заполненными считаются значения дефолта)
        /// </summary>
        /// <returns></returns>
        private bool HasViserSignerValue(PRJ_VISA_SIGN_Entity vs, string attr)
        {
            // SIGN_TYPE and RESERVE_FOLDER_FLAG count as unset when 0, since 0 is what validation
            // writes by default; any other attribute counts as set when not null. For example,
            // REP_DATE null gives false and SIGN_TYPE 1 gives true.
            object val = vs[attr];
            if (attr == "SIGN_TYPE" && (int?)val == 0)
            {
                return false;
            }
            if (attr == "RESERVE_FOLDER_FLAG" && (int?)val == 0)
            {
                return false;
            }
            return val != null;
        }

        /// <summary>
        /// Проверка прав на добавления/изменения файлов отправленных с приложением на подпись/визу.
        /// </summary>
        private void Verify_VISA_SIGN_REF_FILE_Rights()
        {
            // When SelfVisaSign is off and the card is new or the stored state grants the approval
            // right, files attached to visa/sign rows need no further check.
            if (!Context.SYS_PARAMS().SystemParms.SelfVisaSign && (Prj._State == EntityStateEnum.Added || HelperOrig.CanManageApproval()))
            {
                return;
            }

            // A file with a CATEGORY belongs to the visa/sign row whose DUE_PERSON equals that
            // CATEGORY, and each changed file is checked with that row's rights.
            foreach (var rf in Prj.REF_FILE_List.Where(f => f.CATEGORY != null))
            {
                if (rf._State != EntityStateEnum.NotModified)
                {
                    PRJ_VISA_SIGN_Entity vs = Prj.PRJ_VISA_SIGN_List.SingleOrDefault(v => v.DUE_PERSON == rf.CATEGORY);
                    Verify_EditVisaSignInfoRights(vs);
                }
            }
        }

        /// <summary>
        /// Проверка прав на ЭП добавлябщиеся\удаляющиеся файлам
        /// </summary>
        private void Verify_REF_FILE_EDS_Rights()
        {
            // Only signatures on files that are not being deleted are looked at; deleting one
            // needs a context flag keyed by its ISN_REF_FILE_EDS, except when its certificate id
            // equals SecurityHelper.ID_CERTIFICATE_SES.
            foreach (var rfe in Prj.REF_FILE_List.Where(f => f._State != EntityStateEnum.Deleted).SelectMany(f => f.REF_FILE_EDS_List))
            {
                bool isSES = rfe.ID_CERTIFICATE == Delo96.Api.Entities.Helpers.SecurityHelper.ID_CERTIFICATE_SES;
                if (rfe._State == EntityStateEnum.Deleted && !isSES && !Context.GetParam<bool>(String.Format(" REF_FILE_EDS-{0}", rfe.ISN_REF_FILE_EDS)))
                {
                    throw LogicTrace.Err("Не удалось проверить закрытый ключ, с помощью которого ЭП была сделана.");
                }
            }
        }

        private void ProcessRegistrationRules()
        {
        }

        private void Validate_FREE_NUM()
        {
            // An empty number is refused even when numbering produced it, so the template must
            // yield some text.
            if (String.IsNullOrEmpty(Prj.FREE_NUM))
            {
                throw LogicTrace.Err("Не указан номер проекта.");
            }

            if (Entity.IsState(EntityStateEnum.Added) || IsFieldModified(Prj, "FREE_NUM"))
            {
                // Uniqueness is checked only when the group's PRJ_TEST_UNIQ_FLAG is 1 and the
                // number is new or changed; the error text comes from the helper's LastMessage.
                if (Prj.DOCGROUP_Ref.Entity.PRJ_TEST_UNIQ_FLAG == 1 && !Helper.IsFreeNumUnique())
                {
                    throw LogicTrace.Err(Helper.LastMessage);
                }
            }
        }


        private int GetNum()
        {
            // Uses the same document-group lookup and optional organisation lookup as the
            // reserved-number check in BeforeSave.
            CmdArguments arguments = new CmdArguments("due_dg", Prj.DUE_DOCGROUP, "isn_dg_docnumberflag1", null);

            WorkContext.Current.Head.Execute("GetIsnDgWithDocNumberFlag1", arguments);

            long isn_org_dep = -1;
            if (Nc.UseOrgNum())
            {
                CmdArguments argument = new CmdArguments("due_dep", Briraria.Delo.Common.RequestContextBaseExtender.ViewContext(Context).CURRENT_CARD, "isn_org_dep", null);

                WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", argument);

                isn_org_dep = Convert.ToInt64(argument["isn_org_dep"]);
            }
            // i_first 0 and null vc_reserve_id and vcl_num ask get_prj_num2 for the next number,
            // which comes back in vcl_num.
            arguments = new CmdArguments("vc_docgr", Convert.ToInt64(arguments["isn_dg_docnumberflag1"]), "i_year", Prj.PRJ_DATE.Year,
                "i_first", 0, "vc_reserve_id", null, "vcl_num", null,
                "aisn_num_base", isn_org_dep);

            WorkContext.Current.Head.Execute("get_prj_num2", arguments);

            // The number is read back from the same arguments object after the command runs.
            return Convert.ToInt32(arguments["vcl_num"]);
        }

        /// <summary>
        /// Проверка данных реквизитов РКПД
        /// </summary>
        private void Validate_PRJ_RC()
        {
            EntityTRIT.ValidateValueRequired(Prj["ISN_PRJ"], "Внутренний код РКПД", null, 0);
            // ISN_PRJ_BATCH may not change on an existing card; a batch is fixed once saved.
            ValidateValueNotChanged(Prj, "ISN_PRJ_BATCH", "Внутренний код пакета РКПД");
            EntityTRIT.ValidateValueRequired(Prj["ISN_PRJ_BATCH"], "Внутренний код пакета РКПД", null, 0);
            // PRJ_VERSION and CURRENT_FLAG may change only during a version restore.
            if (!Trule.restoreVersion)
            {
                ValidateValueNotChanged(Prj, "PRJ_VERSION", "Номер версии РКПД");
            }
            EntityTRIT.ValidateValueRequired(Prj["PRJ_VERSION"], "Номер версии РКПД", null, 0);
            if (!Trule.restoreVersion)
            {
                ValidateValueNotChanged(Prj, "CURRENT_FLAG", "Признак текущей версии");
            }

            // The first version opens the batch, so its batch id must equal its own id; for
            // example version 1 with ISN_PRJ 42 must have ISN_PRJ_BATCH 42.
            if (Prj.PRJ_VERSION == 1 && Prj.ISN_PRJ_BATCH != Prj.ISN_PRJ)
            {
                throw AppTrace.Err("Значение поля \"Внутренний код пакета РКПД\" для первой версии должно быть равно значению поля \"Внутренний код РКПД\".");
            }
            if (Prj.IsState(EntityStateEnum.Added))
            {
                // An empty batch means the record is the first version and must carry number 1.
                if (CurrentVersion == null && Prj.PRJ_VERSION != 1)
                {
                    throw AppTrace.Err("Значение поля \"Номер версии РКПД\" для первой версии должно быть равно 1.");
                }
                if (CurrentVersion != null)
                {
                    // A new version must number above the current one; with current version 3, the
                    // new record needs 4 or more.
                    if (Prj.PRJ_VERSION <= CurrentVersion.PRJ_VERSION)
                    {
                        throw AppTrace.Err("Значение поля \"Номер версии РКПД\" должно быть больше максимального номера в пакете.");
                    }
                    String statName = null;
                    switch (CurrentVersion.PRJ_STAGE)
                    {
                        case PrjStage.ToReg:
                            statName = "На регистрации";
                            break;
                        case PrjStage.Registering:
                            statName = "На регистрации";
                            break;
                        case PrjStage.Registered:
                            statName = "Зарегистрирован";
                            break;
                    }

                    // No new version may be added while the current one is on registration or
                    // registered; other stages leave statName null and pass.
                    if (!String.IsNullOrEmpty(statName))
                    {
                        throw LogicTrace.Err("Нельзя создавать новые версии РКПД т.к. ее статус \"{0}\".", statName);
                    }
                }
                // A newly added record always has to be the current version.
                if (Prj.CURRENT_FLAG != 1)
                {
                    throw AppTrace.Err("Неверное значение поля \"Признак текущей версии\".");
                }
            }

            // Проверяем общие данные
            EntityTRIT.ValidateValueRequired(Prj["SECURLEVEL"], "Доступ", null, 0);
            EntityTRIT.ValidateValueRequired(Prj.DUE_DOCGROUP, "Группа документов");
            var docGroup = Prj.DOCGROUP_Ref.Entity;
            // The document group must have RC_TYPE 3 and a nonzero IS_NODE.
            if (docGroup.RC_TYPE != 3) { throw AppTrace.Err("Значение поля \"Группа документов\" должно указывать на запись с типом \"Исходящие\"."); }
            if (docGroup.IS_NODE == 0)
            {
                throw AppTrace.Err("Значение поля \"Группа документов\" не может указывать на вершину в справочнике.");
            }
            // ISN_DOCVID gets the default 0 before the required check.
            EntityTRIT.SetDefaultVal(Prj, "ISN_DOCVID", 0);
            EntityTRIT.ValidateValueRequired(Prj["ISN_DOCVID"], "Вид документа");

            // The projects flag on the group is checked only for a new first version or when an
            // existing card moves to another group.
            if ((Prj._State == EntityStateEnum.Added && Prj.PRJ_VERSION == 1) ||
                (Prj._State == EntityStateEnum.Modified && Prj.DUE_DOCGROUP != PrjOrig.DUE_DOCGROUP))
            {
                if (docGroup.PRJ_NUM_FLAG != 1)
                {
                    throw AppTrace.Err("Значение поля \"Группа документов\" должно указывать на запись с отмеченным флагом \"Проекты документов\".");
                }
            }


            EntityTRIT.ValidateValueRequired(Prj["PRJ_DATE"], "Дата проекта");
            // PRJ_DATE is truncated to the date, so time parts never reach storage.
            if (Prj.PRJ_DATE.TimeOfDay != TimeSpan.Zero)
            {
                Prj.PRJ_DATE = Prj.PRJ_DATE.Date;
            }

            // A missing ORDER_NUM becomes 0, which the numbering in BeforeSave reads as "no number
            // given".
            if (Prj["ORDER_NUM"] == null)
            {
                Prj.ORDER_NUM = 0;
            }

            if (Prj.PLAN_DATE != null)
            {
                if (Prj.PLAN_DATE.Value.TimeOfDay != TimeSpan.Zero)
                {
                    Prj.PLAN_DATE = Prj.PLAN_DATE.Value.Date;

                    if (Prj.PLAN_DATE < Prj.PRJ_DATE)
                    {
                        throw LogicTrace.Err("Значение поля \"Плановая дата\" должно быть больше или равно значению поля \"Дата проекта\".");
                    }
                }
            }

            // AUTO_REG must be 0, 1 or 2; value 2 is allowed only when the group's PRJ_AUTO_REG is
            // also 2, checked when a new version differs from the current one or when the field is
            // edited.
            EntityTRIT.ValidateValueEnum(Prj.AUTO_REG, "Автоматически регистрировать РКПД", null, 0, 1, 2);
            if ((Prj._State == EntityStateEnum.Added && (CurrentVersion == null || CurrentVersion.AUTO_REG != Prj.AUTO_REG))
                || (Prj._State == EntityStateEnum.Modified && IsFieldModified(Prj, "AUTO_REG")))
            {
                if (Prj.AUTO_REG == 2 && docGroup.PRJ_AUTO_REG != 2)
                {
                    throw LogicTrace.Err("Параметр РКПД \"Автоматическая регистрация\" не может иметь взведенное значение, т.к. это запрещено для данной группы документов.");
                }
            }

            EntityTRIT.ValidateValueEnum(Prj.APPLY_EDS, "Применять ЭП", null, 0, 1);
            EntityTRIT.ValidateValueEnum(Prj.DEL_AFTER_REG, "Удалять РКПД после регистрации", null, 0, 1);
            // A null E_DOCUMENT is stored as 0 before its range check.
            if (Prj.E_DOCUMENT == null) Prj.E_DOCUMENT = 0;
            EntityTRIT.ValidateValueEnum(Prj.E_DOCUMENT, "Признак электронного документа", null, 0, 1);

            // Repeats the current-version rule for an original that is not current, with restore
            // as the only exception.
            if (PrjOrig != null && PrjOrig.CURRENT_FLAG != 1 && !Trule.restoreVersion)
            {
                throw LogicTrace.Err("Нельзя редактировать не текущую версию РКПД.");
            }
        }

        private void Validate_PRJ_EXEC()
        {
            // ORDERNUM is adjusted by EntityTRIT helpers before and after the checks, so the rows
            // reach storage with adjusted order numbers.
            EntityTRIT.AdjustOrdernumNull(Prj.PRJ_EXEC_List, "ORDERNUM");

            foreach (var exec in Prj.PRJ_EXEC_List)
            {
                // Each row's key and parent-key fields are checked against the card, deleted rows
                // included.
                ValidateChildKeys(Prj, exec, "Исполнители", "ISN_PRJ_EXEC", "ISN_PRJ");

                if (!exec.IsState(EntityStateEnum.Deleted))
                {
                    // Если запись значимая
                    EntityTRIT.ValidateValueRequired(exec.DUE_PERSON, "Должностное лицо", "Исполнители", "");

                    // The executor must have a nonzero IS_NODE.
                    if (exec.PERSON_Ref.Entity.IS_NODE == 0)
                    {
                        throw AppTrace.Err("Значение поля \"Должностное лицо\" в реквизите \"Исполнители\" не может указывать на подразделение.");
                    }
                    // The person on an executor row is fixed once saved; replacing it means
                    // deleting and adding a row.
                    if (exec._State == EntityStateEnum.Modified && IsFieldModified(exec, "DUE_PERSON"))
                    {
                        throw LogicTrace.Err("Изменение должностного лица в реквизите \"Исполнители\" не допустимо.");
                    }
                    // Проверка дублирующих записей должностных лиц 
                    if (exec._State == EntityStateEnum.Added &&
                        Prj.PRJ_EXEC_List.Any(exec2 => exec2._State != EntityStateEnum.Deleted && exec2.DUE_PERSON == exec.DUE_PERSON && exec2.ISN_PRJ_EXEC != exec.ISN_PRJ_EXEC))
                    {
                        // Only added rows are checked for duplicates, against every other
                        // non-deleted row with the same DUE_PERSON.
                        throw LogicTrace.Err("В реквизите \"Исполнители\" не должно быть несколько записей для одного должностного лица.");
                    }

                    // Each of the five flags must be present and 0 or 1.
                    EntityTRIT.ValidateValueRequired(exec["CAN_MANAGE_EXEC"], "Право управления исполнителями", "Исполнители");
                    EntityTRIT.ValidateValueEnum(exec.CAN_MANAGE_EXEC, "Право управления исполнителями", "Исполнители", 0, 1);
                    EntityTRIT.ValidateValueRequired(exec["CAN_WORK_WITH_PRJ"], "Право работы с РКПД", "Исполнители");
                    EntityTRIT.ValidateValueEnum(exec.CAN_WORK_WITH_PRJ, "Право работы с РКПД", "Исполнители", 0, 1);
                    EntityTRIT.ValidateValueRequired(exec["CAN_WORK_WITH_FILES"], "Право работы с файлами РКПД", "Исполнители");
                    EntityTRIT.ValidateValueEnum(exec.CAN_WORK_WITH_FILES, "Право работы с файлами РКПД", "Исполнители", 0, 1);
                    EntityTRIT.ValidateValueRequired(exec["CAN_MANAGE_APPROVAL"], "Право организации согласования и утверждения", "Исполнители");
                    EntityTRIT.ValidateValueEnum(exec.CAN_MANAGE_APPROVAL, "Право организации согласования и утверждения", "Исполнители", 0, 1);
                    EntityTRIT.ValidateValueRequired(exec["FOLDER_FLAG"], "Признак сохранения в кабинете", "Исполнители");
                    EntityTRIT.ValidateValueEnum(exec.FOLDER_FLAG, "Признак сохранения в кабинете", "Исполнители", 0, 1);
                }
            }
            // After renumbering, at least one non-deleted executor must have CAN_MANAGE_EXEC 1, so
            // the card never loses its last manager.
            EntityTRIT.AdjustOrdernum1(Prj.PRJ_EXEC_List, "ORDERNUM");

            // Проверяем права
            if (!Prj.PRJ_EXEC_List.Any(ex => !ex.IsState(EntityStateEnum.Deleted) && ex.CAN_MANAGE_EXEC == 1))
                throw LogicTrace.Err("У РКПД должен быть хотя бы один исполнитель с правом \"Управление исполнителями\".");
        }

        private void Validate_PRJ_REF_SEND()
        {
            EntityTRIT.AdjustOrdernumNull(Prj.PRJ_REF_SEND_List, "ORDERNUM");

            foreach (var snd in Prj.PRJ_REF_SEND_List)
            {
                // Each addressee row is key-checked, and its KIND_DOC is filled or checked by
                // ValidateChildKindDoc before the content rules.
                ValidateChildKeys(Prj, snd, "Адресаты", "ISN_PRJ_REF_SEND", "ISN_REF_DOC");
                ValidateChildKindDoc(snd, "KIND_DOC", "Адресаты");

                if (!snd.IsState(EntityStateEnum.Deleted))
                {
                    // Organisation, citizen and department exclude one another: an organisation
                    // needs no citizen, must be a non-node entry, and the contact must be one of
                    // its contacts.
                    if (!string.IsNullOrEmpty(snd.DUE_ORGANIZ))
                    {
                        if (snd.ISN_CITIZEN != null)
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Организация\" не может быть заполнено если заполнено поле \"Гражданин\".");

                        var org = snd.ORGANIZ_Ref.Entity;

                        if (org == null || org.IS_NODE == 0)
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Организация\" должно ссылаться на лист справочника \"Организации\".");

                        if (!org.CONTACT_List.Any(c => c.ISN_CONTACT == snd.ISN_CONTACT))
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Представитель\" должно ссылаться на представителя организации, указанной в поле \"Организация\".");
                    }
                    else
                    {
                        // Without an organisation, no contact and no SEND_PERSON may be given.
                        if (snd.ISN_CONTACT != null)
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Представитель\" не должно быть заполнено.");

                        if (!string.IsNullOrEmpty(snd.SEND_PERSON))
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Подписал\" не должно быть заполнено.");
                    }

                    // A department may not be combined with a citizen or an organisation.
                    if (!string.IsNullOrEmpty(snd.DUE_DEP))
                    {
                        if (snd.ISN_CITIZEN != null)
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Подразделение\" не может быть заполнено если заполнено поле \"Гражданин\".");
                        if (!string.IsNullOrEmpty(snd.DUE_ORGANIZ))
                            throw AppTrace.Err("В реквизите \"Адресаты\" поле \"Подразделение\" не может быть заполнено если заполнено поле \"Организация\".");
                    }
                }
            }
            EntityTRIT.AdjustOrdernum1(Prj.PRJ_REF_SEND_List, "ORDERNUM");
        }

        private void Validate_PRJ_VISA_SIGN()
        {
            // WEIGHT is adjusted before and after, and only added or modified rows go through the
            // per-row checks.
            EntityTRIT.AdjustOrdernumNull(Prj.PRJ_VISA_SIGN_List, "WEIGHT");

            foreach (var vs in Prj.PRJ_VISA_SIGN_List.Where(v => v.IsState(EntityStateEnum.Added, EntityStateEnum.Modified)))
            {
                ValidateChildKeys(Prj, vs, "Визы и подписи", "ISN_PRJ_VISA_SIGN", "ISN_PRJ");
                EntityTRIT.ValidateValueRequired(vs["KIND"], "Признак (виза или подпись)", "Визы и подписи");
                // KIND is required, fixed after saving, and must be SIGN or VISA.
                ValidateValueNotChanged(vs, "KIND", "Признак (виза или подпись)", "Визы и подписи");
                EntityTRIT.ValidateValueEnum(vs.KIND, "Признак (виза или подпись)", "Визы и подписи",
                    VisaSignKind.SIGN, VisaSignKind.VISA);
                EntityTRIT.ValidateValueRequired(vs.DUE_PERSON, "Должностное лицо", "Визы и подписи", "");

                // A person change is allowed only if the original person's contact ISN equals its
                // own ISN_ORGANIZ and the new person belongs to the same organisation; any failed
                // test, including an exception from a missing reference, ends in the not-changed
                // check, which refuses the change.
                if (vs.IsState(EntityStateEnum.Modified) && IsFieldModified(vs, "DUE_PERSON"))
                {
                    try
                    {
                        var origvs = PrjOrig.PRJ_VISA_SIGN_List.FirstOrDefault(v => v.ISN_PRJ_VISA_SIGN == vs.ISN_PRJ_VISA_SIGN);
                        if (origvs.PERSON_Ref.Entity.CONTACT_Ref.Entity.ISN_CONTACT !=
                            origvs.PERSON_Ref.Entity.CONTACT_Ref.Entity.ISN_ORGANIZ) { throw new Exception(); }
                        if (origvs.PERSON_Ref.Entity.CONTACT_Ref.Entity.ISN_ORGANIZ !=
                            vs.PERSON_Ref.Entity.CONTACT_Ref.Entity.ISN_ORGANIZ) { throw new Exception(); }
                    }
                    catch
                    {
                        ValidateValueNotChanged(vs, "DUE_PERSON", "Должностное лицо", "Визы и подписи");
                    }
                }

                // An added row may not repeat the DUE_PERSON of any other non-deleted row.
                if (vs._State == EntityStateEnum.Added &&
                    Prj.PRJ_VISA_SIGN_List.Any(vs2 => vs2 != vs && vs2._State != EntityStateEnum.Deleted && vs2.DUE_PERSON == vs.DUE_PERSON))
                {
                    throw LogicTrace.Err("В реквизите \"Визы и подписи\" не должно быть несколько записей для одного должностного лица.");
                }

                if (vs.PERSON_Ref.Entity.IS_NODE == 0)
                {
                    throw AppTrace.Err("Значение поля \"Должностное лицо\" в реквизите \"Визы и подписи\" не может указывать на подразделение.");
                }

                // Only visas may name a parent; the parent must have a nonzero IS_NODE and must
                // exist among the non-deleted rows.
                if (!string.IsNullOrEmpty(vs.DUE_PERSON_PARENT))
                {
                    if (vs.KIND != VisaSignKind.VISA)
                    {
                        throw AppTrace.Err("В реквизите \"Визы и подписи\" поле \"Направившее должностное лицо\" не должно быть заполнено.");
                    }
                    if (vs.PERSON_PARENT_Ref.Entity.IS_NODE == 0)
                    {
                        throw AppTrace.Err("Значение поля \"Направившее должностное лицо\" в реквизите \"Визы и подписи\" не может указывать на подразделение.");
                    }
                    if (!Prj.PRJ_VISA_SIGN_List.Any(v => v._State != EntityStateEnum.Deleted && v.DUE_PERSON == vs.DUE_PERSON_PARENT))
                    {
                        throw AppTrace.Err("В РКПД отсутствует родительская подпись или виза на которую ссылается подчиненная виза.");
                    }
                }

                EntityTRIT.ValidateValueRequired(vs["WAIT_FLAG"], "Признак разослано", "Визы и подписи");
                // A nonzero WAIT_FLAG needs a send number and either a term or a term date; a zero
                // flag clears those fields and RECEIVE_DATE.
                if (vs.WAIT_FLAG != 0)
                {
                    if (vs.WEIGHT_SND == null)
                    {
                        throw AppTrace.Err("Не заполнено поле \"Номер в посылке\" в реквизите \"Визы и подписи\".");
                    }
                    if (vs.TERM == null && vs.TERM_DATE == null)
                    {
                        throw AppTrace.Err("Не заполнены поля \"Срок\" и \"Плановая дата и время окончания срока ответа\" в реквизите \"Визы и подписи\".");
                    }
                }
                else
                {
                    if (vs.WEIGHT_SND != null)
                    {
                        vs.WEIGHT_SND = null;
                    }
                    if (vs.TERM != null)
                    {
                        vs.TERM = null;
                    }
                    if (vs.RECEIVE_DATE != null)
                    {
                        vs.RECEIVE_DATE = null;
                    }
                    if (vs.TERM_DATE != null)
                    {
                        vs.TERM_DATE = null;
                    }
                }
                EntityTRIT.ValidateValueRequired(vs["TERM_FLAG"], "Срок в днях", "Визы и подписи");
                // TERM_FLAG must be 0, 1 or 2.
                EntityTRIT.ValidateValueEnum(vs.TERM_FLAG, "Срок в днях", "Визы и подписи", 0, 1, 2);
                // A changed REP_DATE is truncated to whole seconds.
                if (vs.IsDirty("REP_DATE"))
                {
                    vs.REP_DATE = EntityTRIT.TruncateTimeToSeconds(vs.REP_DATE);
                }
                // A null SIGN_TYPE becomes 0; a signature then needs SIGN_TYPE 0–2, a nonzero type
                // once REP_DATE is set and no visa type, while a visa needs SIGN_TYPE 0 and a visa
                // type once REP_DATE is set.
                if (vs.SIGN_TYPE == null)
                {
                    vs.SIGN_TYPE = 0;
                }
                if (vs.KIND == VisaSignKind.SIGN)
                {
                    EntityTRIT.ValidateValueEnum(vs.SIGN_TYPE, "Тип подписи", "Визы и подписи", 0, 1, 2);
                    if (vs.REP_DATE != null && vs.SIGN_TYPE == 0)
                    {
                        throw AppTrace.Err("Не заполнено поле \"Тип подписи\" в реквизите \"Визы и подписи\".");
                    }
                    if (vs.ISN_VISA_TYPE != null)
                    {
                        throw AppTrace.Err("Значение поля \"Тип визы\" в реквизите \"Визы и подписи\" должно быть null.");
                    }
                }
                else // KIND == VisaSignKind.VISA
                {
                    if (vs.SIGN_TYPE != 0)
                    {
                        throw AppTrace.Err("Значение поля \"Тип подписи\" в реквизите \"Визы и подписи\" должно быть 0.");
                    }
                    if (vs.REP_DATE != null && vs.ISN_VISA_TYPE == null)
                    {
                        throw AppTrace.Err("Не заполнено поле \"Тип визы\" в реквизите \"Визы и подписи\".");
                    }
                }
                EntityTRIT.ValidateValueEnum(vs.RESERVE_FOLDER_FLAG, "Не удалять из кабинета", "Визы и подписи", 0, 1);
                // PROT_COMMENT may only be written when CBFunctions is on.
                if (vs.IsState(EntityStateEnum.Added, EntityStateEnum.Modified) &&
                    vs._DirtyFields.Contains("PROT_COMMENT") && vs["PROT_COMMENT"] != null && !CBFunctions)
                {
                    throw AppTrace.Err("Поле \"Комментарий протокола\" в реквизите \"Визы и подписи\" не должно быть заполнено.");
                }

                // For a person whose DUE does not start with "0.", ALLOW_FILE_CHANGE defaults to 0
                // and must stay 0.
                if (vs.IsState(EntityStateEnum.Added, EntityStateEnum.Modified) && !vs.DUE_PERSON.StartsWith("0."))
                {
                    EntityTRIT.SetDefaultVal(vs, "ALLOW_FILE_CHANGE", 0);
                    EntityTRIT.ValidateValueEnum(vs.ALLOW_FILE_CHANGE, "Разрешено изменение файлов", "Визы и подписи", 0);
                }
                else if (vs.IsState(EntityStateEnum.Added) && String.IsNullOrEmpty(vs.DUE_PERSON_PARENT))
                {
                    // Otherwise, for a new top-level row, the flag comes from a user parameter
                    // naming a user list. For example, a parameter value of 15 loads list 15, and
                    // if any document group in it has a DUE that prefixes the card's DUE_DOCGROUP,
                    // the flag becomes 1; otherwise it is 0.
                    String parmName = vs.KIND == VisaSignKind.SIGN ? "PRJ_ALLOW_SIGN_FILE_EDIT" : "PRJ_ALLOW_VISA_FILE_EDIT";

                    var prm = Context.SYS_PARAMS().USER_PARMS_List.FirstOrDefault(p => p.PARM_NAME == parmName);
                    long uListIsn = 0;
                    // A missing or empty parameter leaves uListIsn at 0, so no list is loaded and
                    // the flag is 0.
                    if (prm != null && !String.IsNullOrEmpty(prm.PARM_VALUE))
                    {
                        uListIsn = Convert.ToInt64(prm.PARM_VALUE);
                    }

                    USER_LISTS_Entity ul = uListIsn > 0 ? new USER_LISTS_Ref(uListIsn).Entity : null;

                    if (ul != null && USER_LISTS_Helper.GetClassifItems<DOCGROUP_CL_Entity>(ul).Any(l => Prj.DUE_DOCGROUP.StartsWith(l.DUE)))
                    {
                        vs.ALLOW_FILE_CHANGE = 1;
                    }
                    else
                    {
                        vs.ALLOW_FILE_CHANGE = 0;
                    }
                }
            }

            // With VisaSignProtected on, a deleted row with REP_DATE filled blocks the save.
            if (Context.SYS_PARAMS().SystemParms.VisaSignProtected)
            {
                foreach (var p in Prj.PRJ_VISA_SIGN_List.Where(p => p._State == EntityStateEnum.Deleted))
                {
                    if (HasViserSignerValue(p, "REP_DATE"))
                    {
                        throw LogicTrace.Err("В системе запрещено удалять визирующих и подписывающих после ввода информации о визировании и подписании.");
                    }
                }
            }

			// удаляем все дочерние визы удалённых визирующих и подписывающих
			foreach(var vs in Prj.PRJ_VISA_SIGN_List.Where(p => p._State == EntityStateEnum.Deleted).ToArray())
			{
				// The deleted rows are copied to an array first, because the cascade changes row
				// states while the list is being read.
				DeletePVSCascade(vs.DUE_PERSON);
			}

            EntityTRIT.AdjustOrdernum1(Prj.PRJ_VISA_SIGN_List, "WEIGHT");
        }

		private void DeletePVSCascade(string due_person)
		{
			// Marks every non-deleted row whose parent is the given person as Deleted, then
			// recurses on that row's person. For example, deleting A with B under A and C under B
			// deletes B and C; the non-deleted filter keeps rows from being visited twice.
			foreach(var vs in Prj.PRJ_VISA_SIGN_List.Where(p => p.DUE_PERSON_PARENT == due_person && p._State != EntityStateEnum.Deleted).ToArray())
			{
				vs._State = EntityStateEnum.Deleted;
				DeletePVSCascade(vs.DUE_PERSON);
			}
		}

        private void Validate_REF_FILE()
        {
            // Level checks apply only under CBFunctions and only when the card's own level is not
            // restrictive; toAddSecurlevel extends them to every file when the card's SECURLEVEL
            // changed.
            bool needValidateSecurlevel = CBFunctions && Securlevel.CONFIDENTIONAL != SECURITY_CL_Helper.CONFIDENTIONAL_RESTRICTIVE;
            bool toAddSecurlevel = needValidateSecurlevel &&
                                    Prj.IsState(EntityStateEnum.Modified) &&
                                    IsFieldModified(Prj, PrjOrig, "SECURLEVEL");

            EntityTRIT.AdjustOrdernumNull(Prj.REF_FILE_List, "ORDERNUM");

            foreach (var rf in Prj.REF_FILE_List)
            {
                // A missing KIND_DOC is filled with PRJ, and any other value is refused.
                if (rf["KIND_DOC"] == null)
                {
                    rf.KIND_DOC = KIND_DOC.PRJ;
                }
                else
                {
                    if (rf.KIND_DOC != KIND_DOC.PRJ)
                    {
                        throw AppTrace.Err("Не допустимое значение поля \"Вид РКПД\" в реквизите \"Файлы\".");
                    }
                }
                ValidateChildKeys(Prj, rf, "Файлы", "ISN_REF_FILE", "ISN_REF_DOC");

                if (!rf.IsState(EntityStateEnum.Deleted))
                {
                    // For modified files the stored copy is matched by ISN_REF_FILE, so common
                    // validation can compare old and new values.
                    REF_FILE_Entity origrf =
                        rf._State == EntityStateEnum.Modified && PrjOrig != null
                        ? PrjOrig.REF_FILE_List.FirstOrDefault(e => e.ISN_REF_FILE == rf.ISN_REF_FILE)
                        : null;

                    RefFileHelper.Validate_REF_FILE_Common(rf, origrf);

                    SECURITY_CL_Entity rfSecurlevel = null;

                    if (rf.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
                    {
                        EntityTRIT.ValidateValueRequired(rf.NAME, "Название файла", "Файлы");
                        EntityTRIT.ValidateValueRequired(rf.DESCRIPTION, "Описание", "Файлы");

                        // A CATEGORY must name the DUE_PERSON of a non-deleted visa/sign row,
                        // since that is how files are tied to rows.
                        if (!String.IsNullOrEmpty(rf.CATEGORY) && Prj.PRJ_VISA_SIGN_List.FirstOrDefault(vs => vs._State != EntityStateEnum.Deleted && vs.DUE_PERSON == rf.CATEGORY) == null)
                        {
                            throw AppTrace.Err("Не допустимое значение поля \"Категория\" в реквизите \"Файлы\".");
                        }

                        EntityTRIT.SetDefaultVal(rf, "LOCK_FLAG", 0);
                        EntityTRIT.ValidateValueRequired(rf["LOCK_FLAG"], "Запрещено редактировать", "Файлы");
                        EntityTRIT.ValidateValueEnum(rf.LOCK_FLAG, "Запрещено редактировать", "Файлы", 0, 1);
                        EntityTRIT.ValidateValueRequiredAndExistsByKind(rf.ISN_USER_LOCK, "Кто запретил редактировать", "Файлы", true, true, rf.LOCK_FLAG, 1);

                        // DONTDEL_FLAG may not be set through this path, and ISN_USER_DONTDEL is
                        // always cleared on added and modified files.
                        if (rf.IsDirty("DONTDEL_FLAG") && rf.DONTDEL_FLAG != 0)
                        {
                            throw AppTrace.Err("Поле \"Запрещено удалять\" в реквизите \"Файлы\" не должно быть заполнено.");
                        }
                        rf.SetVal("ISN_USER_DONTDEL", null);

                        // A new file without a level inherits the card's level and class; with no
                        // access mode it gets 4 for a restrictive level and 1 otherwise.
                        bool isNewDefaultFlags = rf.IsState(EntityStateEnum.Added) && rf.SECURLEVEL.GetValueOrDefault() == 0;
                        if (isNewDefaultFlags)
                        {
                            rf.SECURLEVEL = Prj.SECURLEVEL;
                            rfSecurlevel = Securlevel;
                        }

                        EntityTRIT.ValidateValueRequired(rf.SECURLEVEL, "Гриф доступа", "Файлы", 0);
                        if (isNewDefaultFlags || (rf.IsState(EntityStateEnum.Added) && rf.ACCESS_MODE.GetValueOrDefault() == 0))
                        {
                            if (rfSecurlevel == null)
                            {
                                rfSecurlevel = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            }
                            rf.ACCESS_MODE = (rfSecurlevel.CONFIDENTIONAL == SECURITY_CL_Helper.CONFIDENTIONAL_RESTRICTIVE) ? 4 : 1;
                        }
                        EntityTRIT.ValidateValueRequired(rf.ACCESS_MODE, "Доступ", "Файлы", 0);


                        // When level or access mode changed, a restrictive level allows only
                        // access modes 4 and 5.
                        if (IsFieldModified(rf, origrf, "SECURLEVEL", "ACCESS_MODE"))
                        {
                            if (rfSecurlevel == null)
                            {
                                rfSecurlevel = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            }
                            if (rfSecurlevel.CONFIDENTIONAL == SECURITY_CL_Helper.CONFIDENTIONAL_RESTRICTIVE)
                            {
                                EntityTRIT.ValidateValueEnum(rf["ACCESS_MODE"], "Доступ", "Файлы", 4, 5);
                            }
                        }

                        // New main files get defaults: not hidden, signatures applied and sending
                        // enabled; files attached to visa/sign rows may leave these null.
                        if (rf.IsState(EntityStateEnum.Added) && String.IsNullOrEmpty(rf.CATEGORY))
                        {
                            // В следующих реквизитах должно быть значения по умолчанию (заполняем только для новых записей и
                            // основных файлов).
                            if (rf.IS_HIDDEN == null) { rf.IS_HIDDEN = 0; }
                            if (rf.APPLY_EDS == null) { rf.APPLY_EDS = 1; }
                            if (rf.SEND_ENABLED == null) { rf.SEND_ENABLED = 1; }
                        }
                        if (String.IsNullOrEmpty(rf.CATEGORY))
                        {
                            // Основные файлы не входят в визы, и для них эти реквизиты заполнены ТРИТом.
                            EntityTRIT.ValidateValueRequired(rf.IS_HIDDEN, "Скрытый", "Файлы");
                            EntityTRIT.ValidateValueRequired(rf.APPLY_EDS, "Применять ЭП", "Файлы");
                            EntityTRIT.ValidateValueRequired(rf.SEND_ENABLED, "Рассылать", "Файлы");
                        }
                        EntityTRIT.ValidateValueEnum(rf.IS_HIDDEN, "Скрытый", "Файлы", 0, 1);
                        EntityTRIT.ValidateValueEnum(rf.APPLY_EDS, "Применять ЭП", "Файлы", 0, 1);
                        EntityTRIT.ValidateValueEnum(rf.SEND_ENABLED, "Рассылать", "Файлы", 0, 1);


                    }

                    // Under the level check, a changed file (or every file once the card's level
                    // changed) may not carry a restrictive level on a non-restrictive card.
                    if (needValidateSecurlevel)
                    {
                        if (toAddSecurlevel || rf.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
                        {
                            if (rfSecurlevel == null)
                            {
                                rfSecurlevel = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            }
                            if (rfSecurlevel.CONFIDENTIONAL == SECURITY_CL_Helper.CONFIDENTIONAL_RESTRICTIVE)
                            {
                                throw LogicTrace.Err("Невозможно выполнить операцию сохранения (записи), поскольку РКПД без ограничительного грифа, не может иметь ДСП-файлы.");
                            }
                        }
                    }

                    foreach (var rfe in rf.REF_FILE_EDS_List)
                    {
                        ValidateChildKeys(rf, rfe, "ЭП Файла", "ISN_REF_FILE_EDS", "ISN_REF_FILE");
                        if (rfe.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
                        {
                            // Signing dates on added or modified signatures are converted to local
                            // time.
                            rfe.SIGNING_DATE = rfe.SIGNING_DATE.Value.ToLocalTime();
                        }
                    }

                    // Access mode 1 removes every access-list entry of the file before the list
                    // rules run.
                    if (rf.ACCESS_MODE == 1)
                    {
                        EntityUpdateHelper.DeleteChildren(rf, rf.REF_FILE_ACCESS_List.Select(rfa => rfa.Ref));
                    }

                    // The access list is checked against the four selected-person and
                    // selected-user modes, and must be filled when the mode selects persons.
                    ValidateChildRequiredAndExistsByKind(rf.REF_FILE_ACCESS_List, "Список доступа к файлу",
                        rf.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_DUS ||
                        rf.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_DUS_WITHOUT_AUTOGRANT, rf.ACCESS_MODE,
                                                       RefFileHelper.ACCESS_MODE_SELECTED_DUS_WITHOUT_AUTOGRANT,
                                                       RefFileHelper.ACCESS_MODE_SELECTED_DUS,
                                                       RefFileHelper.ACCESS_MODE_SELECTED_USERS,
                                                       RefFileHelper.ACCESS_MODE_SELECTED_USERS_WITHOUT_AUTOGRANT);
                    foreach (var rfa in rf.REF_FILE_ACCESS_List)
                    {
                        ValidateChildKeys(rf, rfa, "Список доступа к файлу", "ISN_REF_FILE_ACCESS", "ISN_REF_FILE");
                        if (rfa.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
                        {
                            EntityTRIT.ValidateValueRequired(rfa.DUE_DEP, "Подразделение или ДЛ", "Список доступа к файлу");
                        }
                    }
                }
            }
            // Если проект не утвержден отменяем защиту на файлы
            if (PrjOrig != null && !HelperOrig.PrjFilesNotProtected())
            {
                // When the stored card's files are protected, a changed main file is allowed only
                // if it fits the clean-copy conversion exception; otherwise the error names the
                // original stage.
                REF_FILE_Entity specFile = GetMainCleanCopyAdded();
                foreach (var rf in Prj.REF_FILE_List.Where(f => f.CATEGORY == null && f._State != EntityStateEnum.NotModified))
                {
                    if (!IsMainCleanCopyFileConversion(rf, specFile))
                    {
                        throw LogicTrace.Err("В системе запрещено изменять файлы РКПД при статусе \"{0}\".", Helpers.PRJ_RC_Helper.GetStatusName(PrjOrig.PRJ_STAGE));
                    }
                }
            }

            EntityTRIT.AdjustOrdernum1(Prj.REF_FILE_List, "ORDERNUM");
        }

        private bool IsMainCleanCopyFileConversion(REF_FILE_Entity rf, REF_FILE_Entity specFile)
        {
            // Without a newly added clean copy there is no exception to grant.
            if (specFile == null) return false;
            // The clean copy itself and a file matching it by description pass; a modified
            // "#сборка" file whose original had ISN_FILE_TYPE 2 also passes, and any other file
            // passes only if it is modified in ORDERNUM and nothing else.
            if (rf != specFile && !IsMainFile(rf, specFile))
            {
                // Корректное ограничение для файла с маркером "#сборка".
                if (!(rf._State == EntityStateEnum.Modified && rf.TAG == "#сборка" && PrjOrig != null && PrjOrig.REF_FILE_List.Any(e => e.ISN_REF_FILE == rf.ISN_REF_FILE && e.ISN_FILE_TYPE == 2)))
                    return rf._State == EntityStateEnum.Modified && !IsModifiedExceptFields(rf, "ORDERNUM");
            }
            return true;
        }

        private bool IsMainFile(REF_FILE_Entity rf, REF_FILE_Entity specFile)
        {
            // Compares the clean copy's description, with its extension changed to ".docx" by
            // RefFileHelper, to this file's description, ignoring case under the current culture.
            return RefFileHelper.ChangeExtInDescription(specFile, ".docx").Equals(rf.DESCRIPTION, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Если не проект не согласован или не зарегистрирован и был добавлен основной файл, то возвращается основной файл.
        /// </summary>
        /// <returns></returns>
        private REF_FILE_Entity GetMainCleanCopyAdded()
        {
            // No exception once the stored card has reached Approved.
            if (PrjOrig != null && PrjOrig.PRJ_STAGE >= PrjStage.Approved)
            {
                return null;
            }
            // Also none when every visa/sign row is a signature with WAIT_FLAG 0, which includes a
            // card with no rows at all.
            if (Prj.PRJ_VISA_SIGN_List.All(vs => vs.KIND == VisaSignKind.SIGN && vs.WAIT_FLAG == 0))
            {
                return null;
            }

            // The clean copy is picked among non-deleted main files and returned only when it was
            // added in this save.
            var newMainFile = RefFileHelper.GetMainCleanCopy(Prj.REF_FILE_List.Where(f => f.CATEGORY == null && f._State != EntityStateEnum.Deleted));

            if (newMainFile != null && newMainFile._State == EntityStateEnum.Added)
            {
                return newMainFile;
            }
            return null;
        }

        private void Validate_REF_LINK()
        {
            EntityTRIT.AdjustOrdernumNull(Prj.REF_LINK_List, "ORDERNUM");

            foreach (var rl in Prj.REF_LINK_List)
            {
                // Each link row has its KIND_DOC filled or checked, and its keys checked against
                // the card, before the content rules.
                ValidateChildKindDoc(rl, "KIND_DOC", "Связки");
                ValidateChildKeys(Prj, rl, "Связки", "ISN_REF_LINK", "ISN_REF_DOC");

                if (!rl.IsState(EntityStateEnum.Deleted))
                {
                    EntityTRIT.ValidateValueRequired(rl["ISN_CLLINK"], "Тип связки", "Связки", 0);

                    // A link without a target document is a free-text link: its kind is cleared
                    // and its LINKED_NUM text is required.
                    if (rl.ISN_LINKED_DOC == null)
                    {
                        rl.KIND_LINKED_DOC = null;
                        EntityTRIT.ValidateValueRequired(rl.LINKED_NUM, "№ связанного документа", "Связки", 0);
                    }
                    else
                    {
                        EntityTRIT.ValidateValueRequired(rl["KIND_LINKED_DOC"], "Тип связанного объекта", "Связки", 0);
                        // A target link must have one of four kinds, may not point to this card,
                        // and may not carry a URL.
                        EntityTRIT.ValidateValueEnum(rl["KIND_LINKED_DOC"], "Тип связанного объекта", "Связки", (int)KIND_DOC.DOG, (int)KIND_DOC.RC, (int)KIND_DOC.PRJ, (int)KIND_DOC.DOC_FROM_OWN);
                        if (rl.LINKED_Ref != null && rl.LINKED_Ref.SameAs(Entity))
                        {
                            throw LogicTrace.Err("Запись в реквизите \"Связки\" не может связывать РКПД саму с собой.");
                        }
                        if (!String.IsNullOrEmpty(rl.URL_STR))
                        {
                            throw AppTrace.Err("Поле \"Сетевой адрес\" в реквизите \"Связки\" не должно быть заполнено.");
                        }

                        var linkEntityRef = rl.LINKED_Ref;
                        string linkDescription = "";

                        // The target card is loaded to build its description; a missing target
                        // throws an error whose Data entries name the kind of failure, the entity
                        // and its ISN.
                        if (linkEntityRef is DOC_RC_Ref)
                        {
                            var ent = EntityHelper.Load<DOC_RC_Entity>(linkEntityRef);
                            if (ent == null)
                            {
                                Exception ex = LogicTrace.Err("Не найдена связываемая РК/РКПД.");
                                ex.Data.Add("ErrorKind", "InvalidEntityRef");
                                ex.Data.Add("EntityName", "DOC_RC");
                                ex.Data.Add("ISN_DOC", rl.ISN_LINKED_DOC.ToString());
                                throw ex;
                            }
                            linkDescription = DOC_RC_Helper.GetLinkDescription(ent.FREE_NUM, ent.DOC_DATE, ent.DOCGROUP_Ref);
                        }
                        else if (linkEntityRef is PRJ_RC_Ref)
                        {
                            var ent = EntityHelper.Load<PRJ_RC_Entity>(linkEntityRef);
                            if (ent == null)
                            {
                                Exception ex = LogicTrace.Err("Не найдена связываемая РК/РКПД.");
                                ex.Data.Add("ErrorKind", "InvalidEntityRef");
                                ex.Data.Add("EntityName", "PRJ_RC");
                                ex.Data.Add("ISN_PRJ", rl.ISN_LINKED_DOC.ToString());
                                throw ex;
                            }
                            linkDescription = DOC_RC_Helper.GetLinkDescription(ent.FREE_NUM, ent.PRJ_DATE, ent.DOCGROUP_Ref);
                        }
                        else
                        {
                            throw AppTrace.Err("Не известный тип связываемого объекта. {0}", linkEntityRef.GetType());
                        }

                        // если пользователь не указал или указал пустоту - то проставляем описание автоматом
                        if (rl._State == EntityStateEnum.Added && String.IsNullOrEmpty(rl.LINKED_NUM) && (!rl.IsDirty("LINKED_NUM")))
                        {
                            // The built description is written only into added rows whose
                            // LINKED_NUM is empty and was not set explicitly.
                            rl.LINKED_NUM = linkDescription;
                        }
                    }

                    // Проверка на существующие записи.
                    if (rl.KIND_LINKED_DOC != null &&
                        Prj.REF_LINK_List.Any(arl => arl != rl &&
                                               arl._State != EntityStateEnum.Deleted &&
                                               arl.ISN_LINKED_DOC == rl.ISN_LINKED_DOC &&
                                               arl.KIND_LINKED_DOC == rl.KIND_LINKED_DOC &&
                                               arl.ISN_CLLINK == rl.ISN_CLLINK))
                    {
                        // Two non-deleted rows with the same target, target kind and link type are
                        // refused; free-text rows have no kind and are not compared.
                        throw LogicTrace.Err("Нельзя связывать объекты одним типом связки несколько раз.");
                    }
                }
            }
            EntityTRIT.AdjustOrdernum1(Prj.REF_LINK_List, "ORDERNUM");
        }

        private void Validate_AR_RRJ_VALUE()
        {
            // The additional-attributes list may hold at most one row; its keys are checked
            // without a row-key field name.
            if (Prj.AR_PRJ_VALUE_List.Count > 1)
            {
                throw AppTrace.Err("Раздел дополнительных реквизитов РКПД не может иметь больше одной записи.");
            }
            foreach (var ar in Prj.AR_PRJ_VALUE_List)
            {
                ValidateChildKeys(Prj, ar, "Дополнительные реквизиты РКПД", null, "ISN_PRJ");
            }
        }

        private void Validate_PRJ_REF_RUBRIC()
        {
            EntityTRIT.AdjustOrdernumNull(Prj.PRJ_REF_RUBRIC_List, "ORDERNUM");

            foreach (var rub in Prj.PRJ_REF_RUBRIC_List)
            {
                ValidateChildKeys(Prj, rub, "Рубрики", "ISN_PRJ_REF_RUBRIC", "ISN_REF_PRJ");
                EntityTRIT.ValidateValueRequired(rub.DUE_RUBRIC, "Тема", "Рубрики");
                // A rubric is fixed once saved, and an added row may not repeat another
                // non-deleted row's rubric.
                if (rub._State == EntityStateEnum.Modified && IsFieldModified(rub, "DUE_RUBRIC"))
                {
                    throw LogicTrace.Err("Изменение рубрики в реквизите \"Рубрики\" не допустимо.");
                }
                if (rub._State == EntityStateEnum.Added &&
                    Prj.PRJ_REF_RUBRIC_List.Any(rub2 => rub2._State != EntityStateEnum.Deleted &&
                                                               rub2.DUE_RUBRIC == rub.DUE_RUBRIC &&
                                                               rub2.ISN_PRJ_REF_RUBRIC != rub.ISN_PRJ_REF_RUBRIC))
                {
                    throw LogicTrace.Err("В реквизите \"Рубрики\" не должно быть несколько записей для одной рубрики.");
                }
            }
            EntityTRIT.AdjustOrdernum1(Prj.PRJ_REF_RUBRIC_List, "ORDERNUM");
        }

        private void Validate_PRJ_FORUM()
        {
            foreach (var fr in Prj.PRJ_FORUM_List)
            {
                // Forum rows get only the key checks.
                ValidateChildKeys(Prj, fr, "Обсуждение", "ISN_PRJ_FORUM", "ISN_PRJ");
            }
        }

        private void Validate_DOS_PRJ()
        {
            // Only changed dossier links are checked; for non-deleted ones DOS_NUM is copied from
            // the dossier's FREE_NUM, loading it through TIL when the reference has no entity yet.
            foreach (var e in Prj.DOS_PRJ_List.Where(p => !p.IsState(EntityStateEnum.NotModified)))
            {
                ValidateChildKeys(Prj, e, "Досье", "ISN_DOS_PRJ", "ISN_PRJ");

                EntityTRIT.ValidateValueRequired(e["ISN_DOSSIER"], "Внутренний код досье", "Досье", 0);

                // определим номера досье
                if (!e.IsState(EntityStateEnum.Deleted))
                {
                    var dosRef = e.DOSSIER_Ref.Entity ?? TIL.GetEntity<DOSSIER_Entity>(e.DOSSIER_Ref);
                    if (dosRef != null)
                    {
                        e.DOS_NUM = dosRef.FREE_NUM;
                    }
                    else
                    {
                        throw AppTrace.Err("Не найдено досье связанное с РКПД");
                    }
                }
            }
        }

        /// <summary>
        /// Операции по перефиксации ключевых полей
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="map"></param>
        public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
        {
            // An additional-attribute row is keyed by ISN_PRJ, so a temporary card id in it is
            // replaced with the fixed one as its primary key.
            if (entity is AR_PRJ_VALUE_Entity && map.IsTemp(entity["ISN_PRJ"]))
            {
                entity.SetVal("ISN_PRJ", map.GetFixed(entity["ISN_PRJ"]));
            }
            base.FixPrimaryKey(entity, map);
        }

        public override void FixForeignKeys(EntityBase entity, SequenceMap map)
        {
            // A first version's batch id equals its own new id, so the temporary value in
            // ISN_PRJ_BATCH must be replaced as a foreign key too.
            if (entity is PRJ_RC_Entity && map.IsTemp(entity["ISN_PRJ_BATCH"]))
            {
                entity.SetVal("ISN_PRJ_BATCH", map.GetFixed(entity["ISN_PRJ_BATCH"]));
            }
            base.FixForeignKeys(entity, map);
        }

        public override void Save()
        {
            // Registration: a card in Registering, or below ToReg with DEL_AFTER_REG 1, is
            // deleted; otherwise it becomes Registered and every link except the one to the
            // registered document is deleted.
            if (Trule.isn_doc_reg != null)
            {
                var toDelete = Prj.PRJ_STAGE == PrjStage.Registering || (Prj.PRJ_STAGE < PrjStage.ToReg && Prj.DEL_AFTER_REG == 1);
                if (toDelete)
                {
                    Prj._State = EntityStateEnum.Deleted;
                }
                else
                {
                    Prj.PRJ_STAGE = PrjStage.Registered;
                    foreach (var rl in Prj.REF_LINK_List)
                    {
                        if (rl.LINKED_DOC_Ref != null && rl.LINKED_DOC_Ref.ISN_DOC == Trule.isn_doc_reg.Value)
                        {
                            continue;
                        }
                        rl._State = EntityStateEnum.Deleted;
                    }
                }
            }
            else
            {
                // Without registration and without changes there is nothing to write.
                if (!HasChanges) { return; }
            }



            #region удаление записи

            // Удаление версии РКПД в связи с регистрацией
            if (Prj.IsState(EntityStateEnum.Deleted))
            {
                // Deleting any version deletes the whole batch through PRJ_RC_Delete_Batch.
                WorkContext.Current.Head.Execute("PRJ_RC_Delete_Batch", Prj.ISN_PRJ_BATCH);

                // возвращаем занятый номер в пул
                if (Trule.return_num && PrjOrig.ORDER_NUM != 0 && Nc.UseOrderNum() && !Nc.UseOrgNum())
                {
                    WorkContext.Current.Head.Execute("RETURN_PRJ_NUM", new object[] { "R", 
                                                                                      PrjOrig.DUE_DOCGROUP,
                                                                                      PrjOrig.PRJ_DATE.Year,
                                                                                      PrjOrig.ORDER_NUM,
                                                                                      "0",
                                                                                      -1});
                }
                return;
            }
            #endregion

            #region Удаление значения поля REAL_ISN_PRJ, если ссылка указывает сама на себя.

            var ar = Prj.AR_PRJ_VALUE_List.FirstOrDefault();
            // A modified additional-attribute row with a null or zero REAL_ISN_PRJ is saved as an
            // insert instead of an update.
            if (ar != null && ar._State == EntityStateEnum.Modified)
            {
                if (ar["REAL_ISN_PRJ"] == null || ar.REAL_ISN_PRJ == 0)
                {
                    ar._State = EntityStateEnum.Added;
                }
            }
            #endregion

            #region Проверка "избыточности" подписей

            // Applies when executor signatures are requested and the stored card had no child or
            // waiting rows (or is new), and this save adds or changes a top-level waiting row.
            if (Prj.APPLY_EXEC_EDS == 1 &&
                (PrjOrig == null ||
                (PrjOrig != null && PrjOrig.PRJ_VISA_SIGN_List.All(wpvs => wpvs.DUE_PERSON_PARENT == null && wpvs.WAIT_FLAG == 0))))
            {
                if (Prj.PRJ_VISA_SIGN_List.Any(wpvs => wpvs.IsState(EntityStateEnum.Added, EntityStateEnum.Modified) &&
                                                          wpvs.DUE_PERSON_PARENT == null && wpvs.WAIT_FLAG != 0))
                {
                    if (Context.GetParam<bool>(@" PRJ_APPLY_EXEC_EDS:" + Prj.ISN_PRJ))
                    {
                        // Only main files that take signatures are scanned, and only the current
                        // user's kind-1 signatures on them.
                        var refFiles = Prj.REF_FILE_List.Where(rf => rf.CATEGORY == null && rf.APPLY_EDS == 1);
                        foreach (var rf in refFiles)
                        {
                            var oldEds = rf.REF_FILE_EDS_List.Where(
                                rfe =>
                                rfe.ISN_SIGN_KIND == 1 &&
                                rfe.ISN_USER == Context.User().ISN_LCLASSIF);

                            // Signatures with temporary ids were created in this transaction; only
                            // when at least one exists are the user's older stored ones deleted.
                            int toAddCount = oldEds.Where(rfe => rfe._State != EntityStateEnum.Deleted && GetSequenceMap().IsTemp(rfe.ISN_REF_FILE_EDS)).Count();

                            if (toAddCount > 0)
                            {
                                RemoveOldEds(oldEds);
                            }
                        }
                    }
                }
            }

            #endregion

            if (PrjOrig != null)
            {
                // For each person listed in the parameter, the row is paired with every main file
                // and with the files in its own category.
                if (!string.IsNullOrEmpty(Context.GetParam<string>(" PRJ_APPLY_EDS:" + Prj.ISN_PRJ)))
                {
                    string[] vsDueList = Context.GetParam<string>(" PRJ_APPLY_EDS:" + Prj.ISN_PRJ).Split('|');
                    var applyingForVisaSigns = Prj.PRJ_VISA_SIGN_List.Where(vs => vsDueList.Any(s => s == vs.DUE_PERSON));

                    var rfeds = applyingForVisaSigns.SelectMany(vs => Prj.REF_FILE_List.Where(rf => rf.CATEGORY == null || rf.CATEGORY == vs.DUE_PERSON), (vs, rf) => new { vs, rf }).ToList();

                    foreach (var pair in rfeds)
                    {
                        // Удаляем подписанные вами файлы если они уже существуют
                        var visaSignEds = pair.rf.REF_FILE_EDS_List.Where(rfe => (rfe.ISN_SIGN_KIND == 3 ||
                                                                                  rfe.ISN_SIGN_KIND == 2 ||
                                                                                   rfe.ISN_SIGN_KIND == 1) &&
                                                                                      rfe.ISN_USER == Context.User().ISN_LCLASSIF);

                        int toAddCount = visaSignEds.Where(rfe => rfe._State != EntityStateEnum.Deleted && GetSequenceMap().IsTemp(rfe.ISN_REF_FILE_EDS)).Count();

                        // A pair is skipped when the user added no new signature on that file of
                        // kind 1, 2 or 3, unless the row's SIGN_TYPE is 2.
                        if (toAddCount <= 0 && pair.vs.SIGN_TYPE != 2)
                            continue;

                        // Only stored signatures matching that row per EdsBelongToVisaSign are
                        // marked deleted; new ones stay.
                        RemoveOldEds(FilterVisaSignEds(pair.rf, pair.vs));

                    }
                }
            }


            if (Context.GetParam<bool>("SendRegisterIfAutoRegPrj"))
            {
                // изменим статус
                if (Prj.AUTO_REG == 2 && Prj.PRJ_STAGE < PrjStage.ToReg)
                {
                    if (Prj.PRJ_VISA_SIGN_List.Any(pvs => pvs.KIND == VisaSignKind.SIGN))
                    {
                        if (!Prj.PRJ_VISA_SIGN_List.Any(pvs => pvs.KIND == VisaSignKind.SIGN && pvs.SIGN_TYPE != 1))
                        {
                            Prj.AUTO_REG = 1;
                            Prj.PRJ_STAGE = Prj.DEL_AFTER_REG == 1 ? PrjStage.Registering : PrjStage.ToReg;
                        }
                    }
                }
            }

            // Files held in the temporary store are taken over by this card before it is written.
            RefFileHelper.TakeREF_FILEFromTEMP_RC(Entity);

            if (IsFieldModified(Prj, PrjOrig, "PRJ_STAGE", "ISN_PRJ_STAGE"))
            {
                // TO_REG_DATE is set to the database time when the stage reaches ToReg or beyond,
                // and cleared when it falls below, only when a stage field changed.
                Prj.TO_REG_DATE = Prj.PRJ_STAGE >= PrjStage.ToReg ? DbDateTime.Now : (DateTime?)null;
            }

            // A card that loses its current flag gives up its dossier links: added ones are not
            // inserted and stored ones are deleted.
            if (Prj.CURRENT_FLAG == 0 && Prj._State == EntityStateEnum.Modified && Prj.CURRENT_FLAG != PrjOrig.CURRENT_FLAG)
            {
                foreach (var e in Prj.DOS_PRJ_List.Where(e => e._State != EntityStateEnum.Deleted))
                {
                    e._State = e._State == EntityStateEnum.Added ? EntityStateEnum.NotModified : EntityStateEnum.Deleted;
                }
            }

            // File and signature contents are written only after base.Save, followed by the
            // prj_save command for this card.
            base.Save();

            foreach (var rf in Prj.REF_FILE_List)
            {
                RefFileHelper.WriteContents(rf);
                foreach (var rfe in rf.REF_FILE_EDS_List)
                {
                    RefFileHelper.WriteContents(rfe);
                }
            }

            WorkContext.Current.Head.Execute("prj_save", Prj.ISN_PRJ);

            // A new card with an order number marks that number as used, with the same
            // organisation lookup as at assignment.
            if (Prj._State == EntityStateEnum.Added && Prj.ORDER_NUM > 0)
            {
                long oisn_org_dep = -1;
                if (Nc.UseOrgNum())
                {
                    CmdArguments argument = new CmdArguments("due_dep", Briraria.Delo.Common.RequestContextBaseExtender.ViewContext(Context).CURRENT_CARD, "isn_org_dep", null);

                    WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", argument);

                    oisn_org_dep = Convert.ToInt64(argument["isn_org_dep"]);
                }
                WorkContext.Current.Head.Execute("FixPrjNumCreation", Prj.ORDER_NUM, Prj.DUE_DOCGROUP, Prj.PRJ_DATE.Year, oisn_org_dep);
            }

            // Linked documents of changed links are marked changed so their views pick up the
            // link.
            foreach (var rl in Prj.REF_LINK_List.Where(rl => rl._State != EntityStateEnum.NotModified && rl.ISN_LINKED_DOC != null))
            {
                EntityHelper.RegisterChanged(rl.LINKED_Ref);
            }

            // Просмотры других версий пакета необходимо обновить.
            if (Prj._State == EntityStateEnum.Deleted ||
                (Prj._State == EntityStateEnum.Added && Prj.PRJ_VERSION > 1) || // не создание первой версии
                Prj.PRJ_VERSION_List.Any(v => v._State == EntityStateEnum.Deleted) ||
                Trule.restoreVersion)
            {
                // Views of every version in the batch are refreshed after a deletion, a new later
                // version, a deleted version entry or a restore.
                foreach (var e in VersionsBatch)
                {
                    EntityHelper.RegisterChanged(e.Ref);
                }
            }

            RefFileHelper.MoveReadProtFromTEMP_RC(Prj.REF_FILE_List);

            // пишем в протокол
            foreach (var e in Prj.DOS_PRJ_List.Where(e => e._State != EntityStateEnum.NotModified))
            {
                // Each dossier-link change is written to the protocol as I, U or D, with the
                // dossier number in the comment.
                string oper = e._State == EntityStateEnum.Added ? "I" : e._State == EntityStateEnum.Modified ? "U" : "D";

                WorkContext.Current.Head.Execute("WRITE_PROT", new CmdArguments
                {
                    { "aTable_Id", "P" },
                    { "aOper_Id", oper },
                    { "aSuboper_Id", oper },
                    { "aOper_Describe", "DOS" },
                    { "aRef_Isn", e.ISN_PRJ },
                    { "aOper_Comment", "№ " + e.DOS_NUM }
                });
            }

        }


        public override EventHandler AfterCommit
        {
            get
            {
                // After commit, stored content is removed for deleted files and, when the whole
                // card is deleted, for every file that was already stored.
                return RefFileHelper.GetDeleteOnCommit(
                    Prj.REF_FILE_List.Where(rf => rf._State == EntityStateEnum.Deleted ||
                    (Prj._State == EntityStateEnum.Deleted && rf._State != EntityStateEnum.Added)
                        ));
            }
        }

        #region VisaSign eds

        /// <summary>
        /// Фильтрует ди ЭП для подписанта из основного файла 
        /// </summary>
        /// <param name="rf"></param>
        /// <param name="vs"></param>
        /// <returns></returns>
        private IEnumerable<REF_FILE_EDS_Entity> FilterVisaSignEds(REF_FILE_Entity rf, PRJ_VISA_SIGN_Entity vs)
        {
            // Keeps the signatures on this file that belong to the given row by person, kind and
            // file category.
            return rf.REF_FILE_EDS_List.Where(rfe => EdsBelongToVisaSign(rf, rfe, vs));
        }
        /// <summary>
        /// Удаляет лишние ЭП для файла визируемого подписанта, кроме последней
        /// </summary>
        private void RemoveExtraEds(IEnumerable<REF_FILE_EDS_Entity> edsList)
        {
            long theEdsIsn = edsList.Where(rfe => rfe._State == EntityStateEnum.Added).Select(rfe => rfe.ISN_REF_FILE_EDS).LastOrDefault();

            edsList.Where(rfe => rfe._State != EntityStateEnum.Deleted && rfe.ISN_REF_FILE_EDS != theEdsIsn).ToList().
                ForEach(rfe =>
                            {
                                if (rfe._State == EntityStateEnum.Added)
                                {
                                    Prj.REF_FILE_List.Single(wf => wf.ISN_REF_FILE == rfe.ISN_REF_FILE).REF_FILE_EDS_List.Remove(rfe);
                                    if (GetSequenceMap().IsTemp(rfe.ISN_REF_FILE_EDS))
                                    {
                                        GetSequenceMap().Fix(rfe.ISN_REF_FILE_EDS, int.MinValue);
                                    }
                                }
                                else
                                {
                                    rfe._State = EntityStateEnum.Deleted;
                                }
                            });
        }
        /// <summary>
        /// Удаляет старые ЭП, кроме новых подписей из списка
        /// </summary>
        /// <param name="edsList"></param>
        private void RemoveOldEds(IEnumerable<REF_FILE_EDS_Entity> edsList)
        {
            // Only stored signatures are marked deleted; signatures with temporary ids, created in
            // this save, are kept.
            edsList.Where(rfe => rfe._State != EntityStateEnum.Deleted && !GetSequenceMap().IsTemp(rfe.ISN_REF_FILE_EDS)).ToList().ForEach(rfe => rfe._State = EntityStateEnum.Deleted);
        }

        private bool EdsBelongToVisaSign(REF_FILE_Entity rf, REF_FILE_EDS_Entity rfe, PRJ_VISA_SIGN_Entity vs)
        {
            // Signature and row must have the same person; kind 2 on a visa or kind 3 on a
            // signature counts only on main files, and kind 1 only on the file whose CATEGORY is
            // that person.
            if (rfe.DUE_PERSON == vs.DUE_PERSON)
            {
                if (vs.KIND == VisaSignKind.VISA && rfe.ISN_SIGN_KIND == 2 && rf.CATEGORY == null
                    ||
                   vs.KIND == VisaSignKind.SIGN && rfe.ISN_SIGN_KIND == 3 && rf.CATEGORY == null)
                {
                    return true;
                }
                if (rfe.ISN_SIGN_KIND == 1)
                {
                    return rf.CATEGORY == vs.DUE_PERSON;
                }
                return false;
            }
            return false;
        }

        private void ValidateChildKindDoc(EntityBase child, string kindFieldName, string childName)
        {
            // The field is read either as a boxed int or as a KIND_DOC value.
            KIND_DOC? kind = (KIND_DOC?)(child[kindFieldName] as int?) ?? (KIND_DOC?)child[kindFieldName];

            // A missing or zero kind is filled with PRJ on added rows and refused on others; any
            // other value than PRJ is refused.
            if (kind == null || kind == (KIND_DOC)0)
            {
                // для записи первой версии - обходим ошибку
                if (child._State == EntityStateEnum.Added)
                {
                    child.SetVal(kindFieldName, KIND_DOC.PRJ);
                    return;

                }
                throw AppTrace.Err("Не заполнено поле \"Вид РКПД\" в реквизите \"" + childName + "\".");
            }
            if (kind != KIND_DOC.PRJ)
            {
                throw AppTrace.Err("Не допустимое значение поля \"Вид РКПД\" в реквизите \"" + childName + "\".");
            }
        }

        #endregion


        protected override IEnumerable<EntityBase> EntitiesForSave(EntityBase entity)
        {
            // SEV_REPORT_Entity objects are left out of the entities this handler saves.
            return base.EntitiesForSave(entity).Where(e => !(e is SEV_REPORT_Entity));
        }

        public override void AfterSave()
        {
            base.AfterSave();			
        }
    }
}
