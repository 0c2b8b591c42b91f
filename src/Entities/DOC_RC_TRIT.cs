/*
 * Runs the save-time logic of a document registration card: access checks, gathering linked
 * projects on delete, validation of changed sub-lists, order and free number assignment, special
 * save modes, and mandatory-field control. BeforeSave drives everything. It fetches the
 * transaction rules first, because Trule, SkipNc and Nc read them and stay null or unset until
 * then. The other lazy properties (helpers, document group, security level, rubric attribute
 * names, resolutions in the transaction) are built on first read and then cached for this item.
 * GetNum and the session check ask stored procedures for the order number, keyed by the document
 * group, the year of DOC_DATE and the current session id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Data.Model;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Platform.Logging;
using Briraria.Platform.Fdulz.Abstractions;
namespace Briraria.Delo96.Api.Entities {
  /// <summary>
  /// Документ - РК
  /// </summary>
  internal partial class DOC_RC_TRIT : Delo96ApiTRIT {
    /// <summary>
    /// Upper limit for the computed free number; in registration a longer value is cut to this many
    /// characters before it is stored.
    /// </summary>
    private const int FREE_NUM_MAX_LENGTH = 64;
    /// <summary>
    /// Helper over the current card state; the Helper property creates it and gives it a fresh
    /// Changes object.
    /// </summary>
    private Entities.Helpers.DOC_RC_Helper _helper;
    /// <summary>
    /// Helper over the original state, taken from the context cache and not constructed here.
    /// </summary>
    private Entities.Helpers.DOC_RC_Helper _helperOrig;
    /// <summary>
    /// Assigned only in BeforeSave via GetRule, so it is null before the first save pass.
    /// </summary>
    private DOC_RC_TRule _trule;
    private DOC_RC_SkipNumcreation_TRule _skipNc;
    private int _loadedLinkCount;
    private LoadOptions _loadLinkOptions;
    private DOCGROUP_CL_Entity _docGroup;
    private SECURITY_CL_Entity _securlevel;
    private IEnumerable<RESOLUTION_Entity> _resolutionsInTIL;
    /// <summary>Список проектов, удаляемых при удалении РК.</summary>
    protected List<PRJ_RC_Entity> PrjInDeletion = new List<PRJ_RC_Entity>();
    /// <summary>Признак удаления проектов.</summary>
    protected bool DeletePrjInDeletion;
    /// <summary>
    /// Built once by Nc from the number replacements in Trule; reading Nc before Trule is set
    /// yields a creator with no replacements.
    /// </summary>
    private Entities.Helpers.Numcreation _nc;
    private List<string> _rubricArNames;
    private IEnumerable<DEPARTMENT_Entity> _refSendHole;

    /// <summary>
    /// Only forwards the current and original entities to the base transaction item.
    /// </summary>
    public DOC_RC_TRIT (DOC_RC_Entity entity, DOC_RC_Entity original) : base(entity, original) {
      // Nothing special.
    }
    /// <summary>
    /// Документ.
    /// </summary>
    public DOC_RC_Entity Doc {
      get {
        return (DOC_RC_Entity)Entity;
      }
    }
    /// <summary>
    /// Возвращает исходное состояние объекта DOC_RC_Entity.
    /// </summary>
    public DOC_RC_Entity DocOrig {
      get { return (DOC_RC_Entity)Original; }
    }
    /// <summary>
    /// Вспомогательный объект, инкапсулирующий в себе политику доступа к документу.
    /// </summary>
    private Entities.Helpers.DOC_RC_Helper Helper {
      get {
        if (_helper == null) {
          // Creates the helper on first use from the current context and document.
          _helper = new Entities.Helpers.DOC_RC_Helper(Context, Doc);
          _helper.Changes = new Briraria.Delo.Common.Changes();
        }
        return _helper;
      }
    }
    /// <summary>
    /// Вспомогательный объект, инкапсулирующий в себе политику доступа к исходному состоянию документа.
    /// </summary>
    private Entities.Helpers.DOC_RC_Helper HelperOrig {
      get {
        if (_helperOrig == null) {
          // Uses the context's helper lookup for the original entity, unlike Helper, which builds
          // its own instance.
          _helperOrig = Context.GetHelper<Entities.Helpers.DOC_RC_Helper>((EntityBase)DocOrig);
        }
        return _helperOrig;
      }
    }
    /// <summary>
    /// Правило транзакции для РК.
    /// </summary>
    private DOC_RC_TRule Trule {
      get {
        return _trule;
      }
    }
    /// <summary>
    /// Правило пропуска формирования номера.
    /// </summary>
    public DOC_RC_SkipNumcreation_TRule SkipNc {
      get {
        return _skipNc;
      }
    }
    /// <summary>Связанная документопроводительная группа дел.</summary>
    public DOCGROUP_CL_Entity DocGroup {
      get {
        if (_docGroup == null) {
          // Resolved once and cached, so a later change of DOCGROUP_Ref in the same pass does not
          // change the returned group.
          _docGroup = ((EntityStringRef<DOCGROUP_CL_Entity>)Doc.DOCGROUP_Ref).Entity;
        }
        return _docGroup;
      }
    }
    /// <summary>
    /// Связанный уровень доступа.
    /// </summary>
    public SECURITY_CL_Entity Securlevel {
      get {
        if (_securlevel == null) {
          _securlevel = Doc.SECURITY_CL_Ref.Entity;
        }
        return _securlevel;
      }
    }
    /// <summary>Резолюции, как существующие, так и создаваемые в той же транзакции.</summary>
    /// <remarks>Однако по технологическим причинам среди изменяемых резолюций нет изменяемых родительских по отношению к ним РК.
    /// То есть этот список может сожержать резолюции только связанные с другими РК. </remarks>
    protected IEnumerable<RESOLUTION_Entity> ResolutionsInTIL {
      get {
        SequenceMap map;
        if (_resolutionsInTIL == null) {
          map = GetSequenceMap();
          // Keeps resolutions from this transaction whose ISN_REF_DOC is this card's ISN_DOC, or
          // is a temporary id that the sequence map resolves to a fixed id equal to ISN_DOC. The
          // query runs lazily, and the deferred sequence is cached.
          _resolutionsInTIL = from trit in TIL.OfType<RESOLUTION_TRIT>() select trit.Entity into entity where entity is RESOLUTION_Entity select (RESOLUTION_Entity)entity into e
                  where (e.ISN_REF_DOC == Doc.ISN_DOC) || ((map.IsTemp(e.ISN_REF_DOC) && map.TryGetFixed(e.ISN_REF_DOC, out object objID)) && (Convert.ToInt64(objID) == Doc.ISN_DOC)) select e;
        }
        return _resolutionsInTIL;
      }
    }
    /// <summary>
    /// Создатель номера.
    /// </summary>
    protected Entities.Helpers.Numcreation Nc {
      get {
        if (_nc == null) {
          // Builds the replacement map from a flat array of pairs. For example ["A","B","C","D"]
          // gives A→B and C→D. An odd length throws, and a repeated key keeps its last value.
          Dictionary<string, string> replaces = new Dictionary<string, string>();
          if (Trule != null && Trule.NumReplaces != null) {
            if (Trule.NumReplaces.Length % 2 != 0) {
              throw AppTrace.Err("Переданный массив замен в номере сожержит нечётное количество элеметов.");
            }
            for (int i = 0; i < Trule.NumReplaces.Length; i += 2) {
              replaces[Trule.NumReplaces[i]] = Trule.NumReplaces[i + 1];
            }
          }
          _nc = new Entities.Helpers.Numcreation(Doc, replaces);
        }
        return _nc;
      }
    }
    /// <summary>Получает список имён дополнительных реквизитов по которым настроены документы в документопроводительной группе.</summary>
    public List<string> RubricArNames {
      get {
        if (_rubricArNames == null) {
          // Names come from the rubric attribute descriptions of the cached document group, so
          // they reflect the group as first read.
          _rubricArNames = Entities.Helpers.ClassifHelper.GetRubricARDescriptList(DocGroup).Select(a => a.API_NAME).ToList();
        }
        return _rubricArNames;
      }
    }
    /// <summary>
    /// Вызывается при сохранении объекта.
    /// </summary>
    public override void BeforeSave() {
      base.BeforeSave();

      // Rules must be fetched before any access to Trule, SkipNc or Nc below.
      _trule = GetRule<DOC_RC_TRule>(Doc);
      _skipNc = GetRule<DOC_RC_SkipNumcreation_TRule>(Doc);

      // Контроль доступа (на случай если будут нарушены запреты на проверку, например в моментальной регистрации).
      if (Context.VerifyRights) {
        // Outside creation and "reestr" mode, the user must be able to view the original card.
        if ((Doc._State != EntityStateEnum.Create) && (Trule.rc_save_mode != "reestr") && !HelperOrig.CanView()) {
          throw LogicTrace.Err("РК не доступна пользователю на чтение.");
        }
        if (Doc._State == EntityStateEnum.Delete) {
          // Deletion passes if the original may be deleted, or if the mode is "registr" and the
          // current card allows registration editing.
          if (!HelperOrig.CanDelete() && (!(Trule.rc_save_mode == "registr") || !Helper.CanEditRegister())) {
            throw LogicTrace.Err("Нет права \"Удаление РК\".");
          }
        } else {
          if (Doc._State == EntityStateEnum.Create) {
            if (!Helper.CanRegister()) {
              throw LogicTrace.Err("Нет права \"Регистрация документов\".");
            }
          } else if ((Trule.rc_save_mode == "registr") && !Helper.CanEditRegister()) {
            throw LogicTrace.Err("Нет права редактировать РК в режиме \"Регистрации\".");
          }

          // Each sub-list and field group is checked separately for rights, and only for create
          // and modify.
          Verify_REF_FILE_Rights();
          Verify_FORWARD_Rights();
          Verify_JOURNAL_Rights();
          Verify_JOURNAL_W_DELO_Rights();
          Verify_ACQUAINTANCE_Rights();
          Verify_AR_RC_VALUE_Rights();
          Verify_REF_RUBRIC_Rights();
          Verify_REF_LINK_Rights();
          Verify_REF_LINK_TRANSPARENT_Rights();
          Verify_REF_SEND_Mark_Rights();
          Verify_FREE_NUM_Rights();
          Verify_CONTROL_STATE_Rights();
          Verify_ACCESS_MODE_Rights();
          Verify_OtherChanges();
        }
      }

      // On delete only the projects to remove or return are collected; the method returns before
      // any validation, numbering or mandatory-rule control.
      if (base.Entity._State == EntityStateEnum.Delete) {
        if (!string.IsNullOrEmpty(Trule.RcDeleteSpecmode)) {
          // Modes are split on commas without trimming, so "DELETE_PRJ, RETURN_PRJ_STAGE" matches
          // only the first; the comparison ignores case.
          var modes = Trule.RcDeleteSpecmode.Split(',');
          DeletePrjInDeletion = modes.Contains("DELETE_PRJ", StringComparer.OrdinalIgnoreCase);
          if (DeletePrjInDeletion || modes.Contains("RETURN_PRJ_STAGE", StringComparer.OrdinalIgnoreCase)) {
            // Finds the link class for the document-to-project type and direction; the first match
            // is used as the reference link.
            var cLink = new Query<LINK_CL_Entity>(LoadMode.Eager);
            cLink.SetCriterion<int?>(e => e.LINK_TYPE, (int)LinkConst.TYPES.DOC2PRJ);
            cLink.SetCriterion<int?>(e => e.LINK_DIR, (int)LinkConst.DIRS.DOC2PRJ);
            LINK_CL_Entity originLink = EntityHelper.Search<LINK_CL_Entity>(cLink).FirstOrDefault();

            // Selects non-initiated links to project documents, either of the reference class with
            // REC_SORT below the card's, or with REC_SORT above it.
            var refLinks = Doc.REF_LINK_List.Where(link =>
                link.LINK_Ref.Entity.LINK_TYPE == (int)LinkConst.TYPES.DOC2PRJ
                && link.INITIATION == 0
                && link.LINK_Ref.Entity.LINK_DIR == (int)LinkConst.DIRS.DOC2PRJ
                && link.Link2_Ref.Entity.KIND_DOC == (int)KIND_DOC.PRJ
                && ((Convert.ToInt64(link.LINK_Ref.Attributes[0]["ISN_LINK"]) == originLink.ISN_LINK && link.REC_SORT < Doc.REC_SORT)
                       || (link.REC_SORT > Doc.REC_SORT)));

            foreach (var link in refLinks) {
              // Skips projects already gathered, matched by ISN_DOC against the link's ISN_SOURCE,
              // and adds only those with PRJ_STAGE 9.
              if (!PrjInDeletion.Any(prj => prj.ISN_DOC == link.ISN_SOURCE)) {
                var linkedPrj = link.LINKED_PRJ_Ref.Entity;
                if (linkedPrj.PRJ_STAGE == 9) {
                  PrjInDeletion.Add(linkedPrj);
                }
              }
            }
          }
        }
        return;
      }

      // For new cards in groups with INITIATIVE_RESOLUTION equal to 1, default rules are applied
      // before validation sees the card.
      if (base.Entity.IsState(EntityStateEnum.Create) && DocGroup.INITIATIVE_RESOLUTION == 1) {
        Helper.ApplyDefaultRules();
      }

      // Изменение типа документа.
      if (Doc.KIND_DOC == KIND_DOC.INP) {
        // For incoming cards that are new or have moved to another group, the kind is adjusted in
        // the database. The collective and anonymous flags are cleared, and letter references with
        // KIND_ASG 0 are discarded.
        if (base.Entity.IsState(EntityStateEnum.Create) || base.Entity.IsState(EntityStateEnum.Modify) && IsFieldModified(Doc, DocOrig, "DUE_DOCGROUP")) {
          var param = new CmdArguments("a_isn_doc", Doc.ISN_DOC, "new_kind_doc", Convert.ToInt32(Doc.KIND_DOC));
          WorkContext.Current.Head.Execute("adjust_rc_kind_doc", param);
          if (Doc.ISCOLLECTIVE.HasValue) {
            Doc.ISCOLLECTIVE = null;
          }
          if (Doc.ANONIM.HasValue) {
            Doc.ANONIM = null;
          }
          if (Doc.REF_LETTER_List.Any()) {
            EntityTRIT.DiscardFromList(Doc.REF_LETTER_List, e => e.KIND_ASG == 0);
          }
        }
      }

      if ((base.Entity._State == EntityStateEnum.Create) || base.Entity.IsState(EntityStateEnum.Modify)) {
        Validate_DOC_RC();
      }

      // Additional attribute values are also revalidated when the document group changes, not only
      // when their list changed.
      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.AR_RC_VALUE_List) || (base.Entity.IsState(EntityStateEnum.Modify) && IsFieldModified(Doc, DocOrig, "DUE_DOCGROUP"))) {
        Validate_AR_RC_VALUE();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.ACQUAINTANCE_List)) {
        Validate_ACQUAINTANCE();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.DOC_WHO_List)) {
        Validate_DOC_WHO();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.DOC_SIGN_List)) {
        Validate_DOC_SIGN();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.DOC_EXE_List)) {
        Validate_DOC_EXE();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.FORWARD_List)) {
        Validate_FORWARD();
      }

      // The journal is also revalidated when SPECIMEN changes.
      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.JOURNAL_List) || IsFieldModified(Doc, DocOrig, "SPECIMEN")) {
        Validate_JOURNAL();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_ACCESS_CARD_List)) {
        Validate_REF_ACCESS_CARD();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_CORRESP_List)) {
        Validate_REF_CORRESP();
      }

      // With CBFunctions on, a change of security level on an existing card revalidates files.
      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_FILE_List) || (CBFunctions && base.Entity.IsState(EntityStateEnum.Modify) && IsFieldModified(Doc, DocOrig, "SECURLEVEL"))) {
        Validate_REF_FILE();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_LINK_List)) {
        Validate_REF_LINK();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_LETTER_List)) {
        Validate_REF_LETTER();
      }

      // Rubrics are validated whenever at least one rubric row is not being deleted, even if the
      // list did not change.
      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_RUBRIC_List) || Doc.REF_RUBRIC_List.Exists(rwRubric => rwRubric._State != EntityStateEnum.Delete)) {
        Validate_REF_RUBRIC();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_SEND_List)) {
        Validate_REF_SEND();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_SOISP_List)) {
        Validate_REF_SOISP();
      }

      if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.REF_VISA_List)) {
        Validate_REF_VISA();
      }

      // Registration processing runs for new cards and for saves in "registr" mode.
      if (base.Entity.IsState(EntityStateEnum.Create) || (!base.Entity.IsState(EntityStateEnum.Delete) && Trule.rc_save_mode == "registr")) {
        ProcessRegistrationRules();

        // The order number is handled only on creation or a group change, and only when the number
        // template uses it and numbering is not skipped.
        if (base.Entity.IsState(EntityStateEnum.Create) || IsFieldModified(Doc, DocOrig, "DUE_DOCGROUP")) {
          if (Nc.UseOrderNum() && !SkipNc.Enable) {
            // Zero means no number yet, so a new one is reserved; otherwise the supplied number
            // must have been reserved in this session.
            if (Doc.ORDER_NUM == 0) {
              Doc.ORDER_NUM = GetNum();
            } else {
              // Проверяем, что если номер взят со стороны, то он был взят в рамках сессии. 
              if (Context != null) {
                if (Context.ISL_SID != null) {
                  var param = new CmdArguments("due_dg", Doc.DUE_DOCGROUP, "isn_dg_docnumberflag1", null);
                  WorkContext.Current.Head.Execute("GetIsnDgWithDocNumberFlag1", param);

                  // -1 stands for no organization base when the template does not number per
                  // organization.
                  long org_isn = -1;
                  if (Nc.UseOrgNum()) {
                    var orgParam = new CmdArguments("due_dep", Context.ViewContext().CURRENT_CARD, "isn_org_dep", null);
                    WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", orgParam);
                    org_isn = Convert.ToInt64(orgParam["isn_org_dep"]);
                  }
                  param = new CmdArguments("vc_docgr", Convert.ToInt64(param["isn_dg_docnumberflag1"]), "i_year", Doc.DOC_DATE.Year, "vc_reserve_id", Context.ISL_SID.ToString(), "vcl_num", Doc.ORDER_NUM, "aisn_num_base", org_isn);
                  if (Context.ISL_SID == null) {
                    AppTrace.Warn($"Check_session_num2 вызывается без сессии {Doc.DUE_DOCGROUP} {Doc.DOC_DATE.Year} {org_isn} {Doc.ORDER_NUM} {WorkContext.Current.ISL_SID}");
                  }
                  object res = WorkContext.Current.Head.FetchScalar("check_session_num2", param);
                  // A null, DBNull or non-positive result means the reservation was not found, and
                  // the save fails.
                  if (res == null || res is DBNull || Convert.ToDecimal(res) <= 0) {
                    throw LogicTrace.Err("Номер не был зарезервирован в текущей сессии");
                  }
                }
              }
            }
          }
        }

        // With numbering skipped the card's own FREE_NUM is kept; otherwise it is computed, and
        // every template attribute must resolve.
        string FreeNum = SkipNc.Enable ? Doc.FREE_NUM : Nc.CalcFreeNum();
        if (!SkipNc.Enable && Nc.Unresolved.Count > 0) {
          throw LogicTrace.Err("Не заполнены реквизиты, входящие в шаблон номера: {0}", string.Join(", ", Nc.Unresolved));
        }
        // For example, a 70-character computed number keeps its first 64 characters.
        if ((FreeNum != null) && (FreeNum.Length > FREE_NUM_MAX_LENGTH)) {
          FreeNum = FreeNum.Substring(0, FREE_NUM_MAX_LENGTH);
        }
        // Assigned on creation, or only when the value actually differs.
        if (base.Entity.IsState(EntityStateEnum.Create) || (Doc.FREE_NUM != FreeNum)) {
          Doc.FREE_NUM = FreeNum;
        }
      }

      // Special save modes apply only to plain updates of existing cards outside "registr" mode.
      if (!base.Entity.IsState(EntityStateEnum.Create) && !base.Entity.IsState(EntityStateEnum.Delete) && (Trule.rc_save_mode != "registr") && !string.IsNullOrEmpty(Trule.RcSaveSpecmode)) {
        var modes = Trule.RcSaveSpecmode.Split(',');
        if (modes.Contains("FORWARD_FILL_ON_UPDATE", StringComparer.OrdinalIgnoreCase)) {
          ApplyForwardingRule(DocGroup.DocRules, false);
        }

        // Created or modified addressee rows put their card on hold; deleted rows with an original
        // return that card to normal.
        if (modes.Contains("HOLD_CARD_ON_UPDATE", StringComparer.OrdinalIgnoreCase) && DocGroup.DocRules.CARD_WHO_W)
          Doc.DOC_WHO_List.ForEach(wWho => {
            if (wWho.IsState(EntityStateEnum.Create, EntityStateEnum.Modify))
              wWho.Card.State = CardStateEnum.Hold;
            else if (wWho._State == EntityStateEnum.Delete && wWho.Original != null)
              wWho.Original.Card.State = CardStateEnum.Normal;
          });
      }

      if (!base.Entity.IsState(EntityStateEnum.Delete)) {
        // надо после отправки по отделам, чтобы в 266 записался шаблонный текст
        if (HasChanged(Doc.REF_SEND_List)) {
          // Adds journal entries for departments the card was sent to.
          DepartmentRefSendToJournal();
        }
        if (base.Entity.IsState(EntityStateEnum.Create, EntityStateEnum.Modify)) {
          // Runs after FREE_NUM may have been recomputed above, so it checks the final value.
          Validate_FREE_NUM();
        }
      }


      // Контроль обязательных правил.
      if (Context.ValidateMandatoryRules()) {
        var excessRules = new List<string>();
        if (base.Entity._State == EntityStateEnum.Create) {
          excessRules.AddRange(Entities.Helpers.DOC_RC_Helper.MandatoryRule.All);
        } else {
          if (HasChanged(Doc.AR_RC_VALUE_List)) {
            excessRules.Add("AR_M");
          }
          if (HasChanged(Doc.DOC_EXE_List)) {
            excessRules.Add("ISN_PERSON_EXE_M");
          }
          if (HasChanged(Doc.REF_FILE_List)) {
            excessRules.Add("FILE_M");
          }
          if (base.Entity.IsState(EntityStateEnum.Modify)) {
            excessRules.Add("ANNOTAT_M");
            excessRules.Add("CONSISTS_M");
            excessRules.Add("ISN_DELIVERY_M");
            excessRules.Add("TERM_EXEC_M");
          }
          if (HasChanged(Doc.REF_RUBRIC_List)) {
            excessRules.Add("RUB_M");
          }
          if (HasChanged(Doc.REF_SEND_List)) {
            excessRules.Add("SND_M");
          }
          if (HasChanged(Doc.DOC_SIGN_List)) {
            excessRules.Add("DOCSIGN_M");
          }
          if (HasChanged(Doc.DOC_WHO_List)) {
            excessRules.Add("DOCWHO_M");
          }
        }
        var shortages = new List<string>();
        Helper.ValidateMandatoryRules(excessRules.Except(Trule.SkipMandatoryRules ?? new string[] { }), shortages);
        if (shortages.Count > 0) {
          throw LogicTrace.Err("Отсутствуют значения в одном или нескольких реквизитах: {0}", string.Join(", ", shortages));
        }
      }
      if (CBFunctions)
        if ((base.Entity._State == EntityStateEnum.Create) || HasChanged(Doc.DOC_SIGN_List)) {
          // For send rows without a department and without a send date, a sending department is
          // cleared when it is set.
          foreach (var item in Doc.REF_SEND_List) {
            if (string.IsNullOrEmpty(item.DUE_DEP)) {
              if (item.SEND_DATE == null && !(string.IsNullOrEmpty(item.DUE_SENDING_DEP))) {
                item.DUE_SENDING_DEP = null;
              }
            }
          }
        }
    }

    /// <summary>
    /// Добавление записей отделов в журнал исходящих.
    /// </summary>
    private void DepartmentRefSendToJournal() {
      // Takes rows with a department, a send date and FLAG_ORIGINAL other than 4. New rows
      // qualify, and so do modified rows whose send date differs from the original row with the
      // same ISN_REF_SEND.
      foreach (var wSend in Doc.REF_SEND_List.Where(wsnd => !string.IsNullOrEmpty(wsnd.DUE_DEP) && (wsnd.SEND_DATE.HasValue && wsnd.FLAG_ORIGINAL != 4) && ((wsnd._State == EntityStateEnum.Create) || ((wsnd._State == EntityStateEnum.Modify) && (wsnd.SEND_DATE != DocOrig.REF_SEND_List.FirstOrDefault(e => e.ISN_REF_SEND == wsnd.ISN_REF_SEND).SEND_DATE))))) {
        Helper.Append_JOURNAL(wSend);
      }
    }
    /// <summary>
    /// Получает номер из хранимой процедуры.
    /// </summary>
    /// <returns>Запрошенный номер.</returns>
    private int GetNum() {
      // First resolves the group ISN that carries the numbering flag, then the organization base
      // if the template needs it.
      var param = new CmdArguments("due_dg", Doc.DUE_DOCGROUP, "isn_dg_docnumberflag1", null);
      WorkContext.Current.Head.Execute("GetIsnDgWithDocNumberFlag1", param);

      long org_isn = -1;
      if (Nc.UseOrgNum()) {
        var orgParam = new CmdArguments("due_dep", Context.ViewContext().CURRENT_CARD, "isn_org_dep", null);
        WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", orgParam);
        org_isn = Convert.ToInt64(orgParam["isn_org_dep"]);
      }
      // i_first is 0 and vcl_num is passed empty; get_num2 fills vcl_num with the reserved number,
      // which is returned as an int.
      param = new CmdArguments("vc_docgr", Convert.ToInt64(param["isn_dg_docnumberflag1"]), "i_year", Doc.DOC_DATE.Year, "i_first", 0, "vc_reserve_id", Context.ISL_SID.ToString(), "vcl_num", null, "aisn_num_base", org_isn);
      if (Context.ISL_SID == null) {
        AppTrace.Warn($"Get_num2 вызывается без сессии {Doc.DUE_DOCGROUP} {Doc.DOC_DATE.Year} {org_isn} {WorkContext.Current.ISL_SID} {Environment.StackTrace}");
      }
      WorkContext.Current.Head.Execute("get_num2", param);
      return Convert.ToInt32(param["vcl_num"]);
    }
  }
}
