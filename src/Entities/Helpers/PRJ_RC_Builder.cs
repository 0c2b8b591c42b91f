/*
 * Builds new project cards (PRJ_RC_Entity) in three ways: from registration parameters (optionally
 * filled from a linked document card), as a new version of an existing project, or as a copy whose
 * fields are chosen by a '0'/'1' mask string. Each path makes a PRJ_RC_Helper with UseTempIsn set
 * and creates the entity through it for a document group. It then appends child rows through that
 * helper: executors, visas, addressees, links, rubrics, files and additional attribute values.
 * Create and CreatePrjCopy reserve an order number through the "Reserve_Prj_Num" command on
 * WorkContext.Current.Head, while CreateVersion reuses the original's numbers. A missing or
 * unreadable source card, or no usable executor, ends the call with an exception from AppTrace.Err
 * or LogicTrace.Err.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  /// <summary>
  /// The static builders share no state; every call works on its own helper and entity.
  /// </summary>
  public static class PRJ_RC_Builder
  {
    /// <summary>
    /// Creates a fresh card dated DOC_DATE and takes one of two branches. When regPrjfromRc is 1
    /// and a linked document is given, it fills from that document; otherwise it seeds the executor
    /// list and applies the main executor. Default rules, number reservation, the free number and
    /// the default file follow in both cases.
    /// </summary>
    public static PRJ_RC_Entity Create(RequestContextBase context, RegParams regParams, string previousPrjExecDue)
    {
      var docGroupRef = new DOCGROUP_CL_Ref(regParams.DUE_DOCGROUP);

      PRJ_RC_Helper Helper = new PRJ_RC_Helper(context) {UseTempIsn = true};

      PRJ_RC_Entity Ent = Helper.Create(docGroupRef);
      var docGroup = Ent.DOCGROUP_Ref.Entity;
      Ent.PRJ_DATE = regParams.DOC_DATE;

      // regPrjfromRc is a long?, so a null value compares unequal to 1 and falls to the else
      // branch.
      if (regParams.regPrjfromRc == 1 && regParams.isn_linkDoc != null)
      {
        FillFromDoc(context, Helper, regParams);
      }
      else
      {
        // The previous executor is reused only if the user parameter allows it and the department
        // exists, is not deleted and has IS_NODE == 1. Otherwise no executor is added here.
        if (Helper.User.Parms.FirstPrjExecFromPrev && previousPrjExecDue != null)
        {
          DEPARTMENT_Entity depExec = new DEPARTMENT_Ref(previousPrjExecDue).Entity;
          if (depExec != null && depExec.DELETED == 0 && depExec.IS_NODE == 1)
          {
            PRJ_EXEC_Entity exec = Helper.Append_PRJ_EXEC(depExec.Ref);
            exec.ADDINFO = "Автор";
            exec.CAN_MANAGE_APPROVAL = 1;
            exec.CAN_MANAGE_EXEC = 1;
            exec.CAN_WORK_WITH_FILES = 1;
            exec.CAN_WORK_WITH_PRJ = 1;
          }
        }

        // ApplyMainExecutor runs only in this branch; the document branch relies on ValuesFromRc
        // instead.
        Helper.ApplyMainExecutor();
      }

      Helper.ApplyDefaultRules();

      var numgen = new NumcreationPrj(Ent, null);
      // -1 is the numbering base when organisation numbering is not in use.
      long isnNumBase = -1;
      if (numgen.UseOrderNum() && numgen.UseOrgNum())
      {
        var prms = new CmdArguments(
          "due_dep", context.ViewContext().CURRENT_CARD,
          "isn_org_dep", null);

        WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", prms);
        // The command writes isn_org_dep back into prms. Convert.ToInt64 turns a null left there
        // into 0 rather than throwing.
        isnNumBase = Convert.ToInt64(prms["isn_org_dep"]);
      }

      CmdArguments args = new CmdArguments(
        "aOper", "N",
        "aDueDocgroup", Ent.DUE_DOCGROUP,
        "aYear", Ent.PRJ_DATE.Year,
        "aOrderNum", 0,
        "aFreeNum", "",
        "aSessionId", context.ISL_SID.ToString(),
        "aisn_num_base", isnNumBase);

      var wctx = WorkContext.Current;

      wctx.Head.Execute("Reserve_Prj_Num", args);

      // Reserve_Prj_Num returns the reserved number through the aOrderNum argument, so it is read
      // back from args after Execute.
      Ent.ORDER_NUM = Convert.ToInt32(args["aOrderNum"]);
      context.MoreJSON(Ent.Ref, "IsnNumBase", isnNumBase);

      // A FREE_NUM already set by the earlier steps is kept; it is calculated only when it is null
      // or empty.
      if (string.IsNullOrEmpty(Ent.FREE_NUM))
      {
        Ent.FREE_NUM = Helper.CalcFreeNum();
      }

      // The default file is added only to a card that has no files yet. Every file then in the
      // helper's list is made visible, signable and sendable.
      if (Ent.REF_FILE_List.Count == 0)
      {
        CopyFiles.AppendDefaultFile(context, docGroup.DUE, UserContext.Current.USER_CL, Helper);

        Helper.PrjRc.REF_FILE_List.ForEach(rf =>
        {
          rf.IS_HIDDEN = 0;
          rf.APPLY_EDS = 1;
          rf.SEND_ENABLED = 1;
        });
      }

      return Ent;
    }

    /// <summary>
    /// Fills the helper's card from a document card. It checks that the document exists and can be
    /// read, and, when res_id is set, does the same for that resolution. It adds a link back to the
    /// document unless NoLink is true, copies values through ValuesFromRc, and copies files when
    /// mask position 6 is '1'.
    /// </summary>
    public static void FillFromDoc(RequestContextBase context, PRJ_RC_Helper hlp, RegParams regParams)
    {
      // The cast needs isn_linkDoc to be non-null; Create calls this only after checking that.
      var docRcEnt = EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref((long)regParams.isn_linkDoc));

      if (docRcEnt == null)
        throw AppTrace.Err("РК, заданная как источник для регистрации связанной РКПД, не найдена в БД.");

      DOC_RC_Helper docRcHlp = new DOC_RC_Helper(context, docRcEnt);

      if (!docRcHlp.CanView())
        throw AppTrace.Err("Нет права чтения РК, заданной как источник для регистрации связанной РКПД.");

      RESOLUTION_Entity resEnt = null;

      if (regParams.res_id != null)
      {
        resEnt = new RESOLUTION_Ref((long)regParams.res_id).Entity as RESOLUTION_Entity;

        if (resEnt == null)
          throw AppTrace.Err("Поручение заданное как источник для регистрации связанной РКПД не найдена в БД.");

        var resHelper = docRcHlp.CreateResolutionHelper(resEnt);

        if (!resHelper.CanView())
          throw AppTrace.Err("Нет права чтения поручения заданного как источник для регистрации связанной РКПД.");
      }

      // NoLink is a bool?, so both null and false create the link.
      if (regParams.NoLink != true)
      {
        // A null linktype becomes link type 0 through GetValueOrDefault, and null transparency
        // flags become 0.
        var link = hlp.Append_REF_LINK(new LINK_CL_Ref(regParams.linktype.GetValueOrDefault()),
          new DOC_RC_Ref(regParams.isn_linkDoc.GetValueOrDefault()));
        link.TRANSPARENT =
         regParams.transparent.GetValueOrDefault();
        link.TRANSPARENT_PARE = regParams.transparent_pare.GetValueOrDefault();
      }

      // resEnt stays null when no res_id was given and is passed on as null.
      hlp.ValuesFromRc(docRcEnt, resEnt, regParams.Copy_shablon);

      // Copy_shablon must be non-null and at least 7 characters long here, or indexing throws. In
      // this mask, position 6 means files.
      if (regParams.Copy_shablon[6] == '1')
      {
        CopyFiles.CopyToPrjRc(context, hlp, regParams);
      }
    }

    /// <summary>
    /// Request parameters shared by Create, FillFromDoc and CreatePrjCopy; Copy_shablon is read one
    /// character per position.
    /// </summary>
    public class RegParams
    {
      public string DUE_DOCGROUP { get; set; }

      public DateTime DOC_DATE { get; set; }

      public long? regPrjfromRc { get; set; }
      public long? res_id { get; set; }
      public long? linktype { get; set; }
      public long? isn_linkDoc { get; set; }
      public int? linkingdoc_kind { get; set; }

      public int? transparent { get; set; }
      public int? transparent_pare { get; set; }

      public string Copy_shablon { get; set; }

      public int? takeDeleted { get; set; }

      public Dictionary<string, object> extparms { get; set; }
      public bool? NoLink { get; set; }
      public long? cabinet_id { get; set; }

      public string cardid { get; set; }
    }

    /// <summary>
    /// Makes the next version of an existing project in the same batch. It copies header fields,
    /// executors, visas, addressees, links, rubrics, optionally files, additional attributes and
    /// dossier rows. It ensures one executor the current user may act for holds all four rights,
    /// then calls afterAddPrjVersion with the helper before returning.
    /// </summary>
    public static PRJ_RC_Entity CreateVersion(RequestContextBase context, VersionParams regParams, Action<PRJ_RC_Helper> afterAddPrjVersion)
    {
      var Orig = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(regParams.FromISN_PRJ));

      if (Orig == null)
        throw AppTrace.Err("Версия РКПД, заданная как источник для регистрации новой версии РКПД, не найдена в БД.");

      var orig_hlp = new PRJ_RC_Helper(context, Orig);

      if (!orig_hlp.CanView())
        throw AppTrace.Err("Нет права чтения РКПД, заданной как источник для регистрации новой версии РКПД.");

      var hlp = new PRJ_RC_Helper(context) {UseTempIsn = true};

      var prj = hlp.Create(Orig.DOCGROUP_Ref);

      prj.ISN_PRJ_BATCH = Orig.ISN_PRJ_BATCH;
      prj.PRJ_STAGE = 1;
      prj.CURRENT_FLAG = 1;
      // Max throws if the original has no versions. For example, versions 1 and 2 give PRJ_VERSION
      // 3.
      prj.PRJ_VERSION = Orig.PRJ_VERSION_List.Max(v => v.VERSION_NUM) + 1;
      prj.FREE_NUM = Orig.FREE_NUM;
      prj.ORDER_NUM = Orig.ORDER_NUM;
      prj.PRJ_DATE = Orig.PRJ_DATE;
      prj.PLAN_DATE = Orig.PLAN_DATE;
      prj.SECURLEVEL = Orig.SECURLEVEL;
      prj.E_DOCUMENT = Orig.E_DOCUMENT;

      prj.CONSISTS = Orig.CONSISTS;
      prj.ANNOTAT = Orig.ANNOTAT;
      prj.NOTE = Orig.NOTE;

      prj.ISN_NOMENKL = Orig.ISN_NOMENKL;
      prj.ISN_DOCVID = Orig.ISN_DOCVID;

      prj.AUTO_REG = Orig.AUTO_REG;

      prj.APPLY_EDS = Orig.APPLY_EDS;
      prj.APPLY2_EDS = Orig.APPLY2_EDS;
      prj.APPLY_EXEC_EDS = Orig.APPLY_EXEC_EDS;

      prj.DEL_AFTER_REG = Orig.DEL_AFTER_REG;

      // All executors are copied, deleted ones included; deletion is only checked when choosing
      // the co-executor below.
      foreach (var exec in Orig.PRJ_EXEC_List)
      {
        PRJ_EXEC_Entity new_exec = hlp.Append_PRJ_EXEC(exec.PERSON_Ref);
        new_exec.CAN_MANAGE_APPROVAL = exec.CAN_MANAGE_APPROVAL;
        new_exec.CAN_MANAGE_EXEC = exec.CAN_MANAGE_EXEC;
        new_exec.CAN_WORK_WITH_FILES = exec.CAN_WORK_WITH_FILES;
        new_exec.CAN_WORK_WITH_PRJ = exec.CAN_WORK_WITH_PRJ;
        new_exec.FOLDER_FLAG = exec.FOLDER_FLAG;
        new_exec.ADDINFO = exec.ADDINFO;
      }

      var currentUser = context.User();

      PRJ_EXEC_Entity coexec = null;

      // An executor qualifies if it is not deleted and the user holds "execute project" rights for
      // its department. The first qualifying one with all four rights wins at once; otherwise the
      // first qualifying one is kept. Example: for qualifying A (partial rights) then B (all
      // rights), B is chosen.
      foreach (var execPerson in prj.PRJ_EXEC_List)
      {
        if (execPerson.PERSON_Ref.Entity.DELETED != 1 && currentUser.Rights.HasExecProjectFor(execPerson.DUE_PERSON))
        {
          if (CanAll(execPerson))
          {
            coexec = execPerson;
            break;
          }

          if (coexec == null)
            coexec = execPerson;
        }
      }

      if (coexec == null)
      {
        // With no qualifying executor, the first of the user's departments is added as author.
        var firstDepartment = hlp.UserDepartments().FirstOrDefault();

        if (firstDepartment != null)
        {
          // Existing ORDERNUM values shift up by one so the new entry can be 1. Remove then Insert
          // puts it at index 0 whatever position Append gave it.
          prj.PRJ_EXEC_List.ForEach(exec => exec.ORDERNUM += 1);
          coexec = hlp.Append_PRJ_EXEC(firstDepartment.Ref);
          coexec.ORDERNUM = 1;
          coexec.ADDINFO = "Автор";
          prj.PRJ_EXEC_List.Remove(coexec);
          prj.PRJ_EXEC_List.Insert(0, coexec);
        }
        else
          throw LogicTrace.Err("Не удалось найти не удаленное логически должностное лицо, " +
                               "за которое пользователь имеет право \"Исполнение проектов\".");
      }

      // The chosen co-executor always ends with all four rights set.
      if (!CanAll(coexec))
      {
        coexec.CAN_MANAGE_APPROVAL = 1;
        coexec.CAN_MANAGE_EXEC = 1;
        coexec.CAN_WORK_WITH_FILES = 1;
        coexec.CAN_WORK_WITH_PRJ = 1;
      }

      foreach (var visaSign in Orig.PRJ_VISA_SIGN_List)
      {
        // Primary visas (no parent person) are always copied; secondary ones only when
        // CopySecondaryVisa is true.
        if (string.IsNullOrEmpty(visaSign.DUE_PERSON_PARENT) || regParams.CopySecondaryVisa)
        {
          hlp.Append_PRJ_VISA_SIGN(visaSign.PERSON_Ref, visaSign.PERSON_PARENT_Ref, visaSign.KIND);
        }
      }

      foreach (var rs in Orig.PRJ_REF_SEND_List)
      {
        PRJ_REF_SEND_Entity ref_send;

        // Addressee type is tried in order citizen, contact, department. The first non-null ref is
        // used, and a row with none throws.
        if (rs.CITIZEN_Ref != null)
          ref_send = hlp.Append_PRJ_REF_SEND(rs.CITIZEN_Ref);
        else if (rs.CONTACT_Ref != null)
          ref_send = hlp.Append_PRJ_REF_SEND(rs.CONTACT_Ref);
        else if (rs.DEP_Ref != null)
          ref_send = hlp.Append_PRJ_REF_SEND(rs.DEP_Ref);
        else
          throw AppTrace.Err("Адресат РКПД имеет не известный тип: {0}", rs.ADDRESSEE_Ref);

        ref_send.SEND_PERSON = rs.SEND_PERSON;
        ref_send.SENDING_TYPE = rs.SENDING_TYPE;
        ref_send.ISN_DELIVERY = rs.ISN_DELIVERY;
        ref_send.CONSISTS = rs.CONSISTS;
        ref_send.NOTE = rs.NOTE;
        // The source address replaces the one Append set only when the source has one.
        ref_send.ISN_ADDRESS = rs.ISN_ADDRESS ?? ref_send.ISN_ADDRESS;
        ref_send.E_ADDRESS = !string.IsNullOrEmpty(rs.E_ADDRESS) ? rs.E_ADDRESS : ref_send.E_ADDRESS;
      }

      // Links come from the original helper's CurrentVersion, not from Orig itself.
      var origPrj = orig_hlp.CurrentVersion;

      foreach (var link in origPrj.REF_LINK_List)
      {
        var newLink = hlp.Append_REF_LINK(link.CLLINK_Ref, link.LINKED_Ref);
        newLink.TRANSPARENT = link.TRANSPARENT;
        newLink.TRANSPARENT_PARE = link.TRANSPARENT_PARE;
        newLink.LINKED_NUM = link.LINKED_NUM;
        newLink.URL_STR = link.URL_STR;
      }

      foreach (var rub in Orig.PRJ_REF_RUBRIC_List)
      {
        hlp.Append_PRJ_REF_RUBRIC(rub.RUBRIC_Ref);
      }

      // withoutFiles is nullable, so null copies files just as false does.
      if (regParams.withoutFiles != true)
      {
        CopyFiles.CopyPrjVersion(context, hlp, orig_hlp);
      }

      var arDescript = ClassifHelper.GetARDescriptList(Orig.DOCGROUP_Ref);

      // Attribute values live in a single row at index 0. Every descriptor name is copied, and a
      // name missing in the source is written as null because TryGetValue leaves obj null.
      if (arDescript.Any() && Orig.AR_PRJ_VALUE_List.Any())
      {
        if (!prj.AR_PRJ_VALUE_List.Any())
          prj.AR_PRJ_VALUE_List.Add(new AR_PRJ_VALUE_Entity());

        arDescript.ForEach(ar =>
        {
          string name = ar.API_NAME;
          object obj;
          Orig.AR_PRJ_VALUE_List[0].TryGetValue(name, out obj);
          prj.AR_PRJ_VALUE_List[0].SetVal(name, obj);
        });
      }

      foreach (var dp in Orig.DOS_PRJ_List)
      {
        DOS_PRJ_Entity new_dp = EntityUpdateHelper.CreateEmpty<DOS_PRJ_Entity>();

        hlp.PrjRc.DOS_PRJ_List.Add(new_dp);

        // Each dossier row gets a temporary ISN from the helper's change set and points at the new
        // card's ISN_PRJ.
        new_dp.ISN_DOS_PRJ = hlp.Changes.CreateTempISN();
        new_dp.ISN_PRJ = hlp.PrjRc.ISN_PRJ;
        new_dp.ISN_DOSSIER = dp.ISN_DOSSIER;
      }

      // The callback runs last, after all child rows exist, so it sees the finished helper.
      afterAddPrjVersion?.Invoke(hlp);

      return prj;
    }

    /// <summary>
    /// Options for CreateVersion; FromISN_PRJ names the source project card.
    /// </summary>
    public class VersionParams
    {
      public long FromISN_PRJ { get; set; }
      public bool CopySecondaryVisa { get; set; }
      public bool? withoutFiles { get; set; }
    }

    /// <summary>
    /// Makes an independent copy of a project as a new batch at version 1, linked back to the
    /// source. Copy_shablon positions 0 to 12 pick what is copied (date, plan date, security level,
    /// contents, annotation, note, executors, two visa kinds, rubrics, addressees, attributes,
    /// files). It must therefore hold at least 13 characters, or indexing throws.
    /// </summary>
    public static PRJ_RC_Entity CreatePrjCopy(RequestContextBase context, RegParams regParams)
    {
      var orig = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref((int)regParams.isn_linkDoc));
      if (orig == null)
        throw AppTrace.Err("Версия РКПД, заданная как источник для регистрации новой версии РКПД, не найдена в БД.");

      var orig_hlp = new PRJ_RC_Helper(context, orig);

      if (!orig_hlp.CanView())
        throw AppTrace.Err("Нет права чтения РКПД, заданной как источник для регистрации новой версии РКПД.");

      var hlp = new PRJ_RC_Helper(context) {UseTempIsn = true};

      var prj = hlp.Create(orig.DOCGROUP_Ref);
      var dgr = prj.DOCGROUP_Ref.Entity;
      var rules = dgr.PrjRules;

      // The batch is keyed by the new card's own ISN, unlike CreateVersion, which inherits the
      // original's batch.
      prj.ISN_PRJ_BATCH = prj.ISN_PRJ;
      prj.PRJ_STAGE = 1;
      prj.CURRENT_FLAG = 1;
      prj.PRJ_VERSION = 1;
      // Level 1 is the default; position 2 may replace it below.
      prj.SECURLEVEL = 1;
      prj.E_DOCUMENT = dgr.E_DOCUMENT;

      var link = hlp.Append_REF_LINK(new LINK_CL_Ref(regParams.linktype.GetValueOrDefault()),
        new PRJ_RC_Ref((int)regParams.isn_linkDoc));
      link.TRANSPARENT =
        regParams.transparent.GetValueOrDefault();
      link.TRANSPARENT_PARE = regParams.transparent_pare.GetValueOrDefault();

      string copy_shablon = regParams.Copy_shablon;

      if (copy_shablon[0] == '1')
      {
        prj.PRJ_DATE = orig.PRJ_DATE;
      }
      else
      {
        // 1 January 1900 is treated as "no date given", so the date set by Create stays.
        if (regParams.DOC_DATE != new DateTime(1900, 1, 1)) prj.PRJ_DATE = regParams.DOC_DATE;
      }

      var args = new CmdArguments(
        "aOper", "N",
        "aDueDocgroup", prj.DUE_DOCGROUP,
        "aYear", prj.PRJ_DATE.Year,
        "aOrderNum", 0,
        "aFreeNum", "",
        "aSessionId", context.ISL_SID);

      WorkContext.Current.Head.Execute("Reserve_Prj_Num", args);
      prj.ORDER_NUM = Convert.ToInt32(args["aOrderNum"]);
      prj.FREE_NUM = hlp.CalcFreeNum();

      if (copy_shablon[1] == '1')
      {
        prj.PLAN_DATE = orig.PLAN_DATE;
      }

      if (copy_shablon[2] == '1')
      {
        // Deleted items are copied only when takeDeleted is exactly 1; null or 0 excludes them.
        if (orig.SECURITY_CL_Ref.Entity.DELETED == 0 || regParams.takeDeleted == 1)
          prj.SECURLEVEL = orig.SECURLEVEL;
      }

      if (copy_shablon[3] == '1')
      {
        prj.CONSISTS = orig.CONSISTS;
      }

      if (copy_shablon[4] == '1')
      {
        prj.ANNOTAT = orig.ANNOTAT;
      }

      if (copy_shablon[5] == '1')
      {
        prj.NOTE = orig.NOTE;
      }

      if (copy_shablon[6] == '1')
      {
        orig.PRJ_EXEC_List.ForEach(delegate(PRJ_EXEC_Entity exeс)
        {
          if (exeс.PERSON_Ref.Entity.DELETED == 0 || regParams.takeDeleted == 1)
          {
            PRJ_EXEC_Entity eee = hlp.Append_PRJ_EXEC(exeс.PERSON_Ref);
            eee.ADDINFO = exeс.ADDINFO;
            eee.CAN_MANAGE_EXEC = exeс.CAN_MANAGE_EXEC;
            eee.CAN_WORK_WITH_FILES = exeс.CAN_WORK_WITH_FILES;
            eee.CAN_WORK_WITH_PRJ = exeс.CAN_WORK_WITH_PRJ;
            eee.CAN_MANAGE_APPROVAL = exeс.CAN_MANAGE_APPROVAL;
            eee.FOLDER_FLAG = exeс.FOLDER_FLAG;
          }
        });
      }

      // An author is added only if no copied executor belongs to one of the user's departments,
      // matched by DUE.
      if (!prj.PRJ_EXEC_List.Select(ex => ex.DUE_PERSON).Intersect(hlp.UserDepartments().Select(d => d.DUE))
        .Any())
      {
        var depList = hlp.UserDepartments();

        // Fallback chain: the lowest-weight non-deleted department in the given cabinet with
        // POST_H == 1; otherwise the lowest-weight one in that cabinet; otherwise the
        // lowest-weight non-deleted one anywhere. Each ?? moves on only when the step before
        // yields null.
        var execDepartment = depList
                               .Where(d => d.ISN_CABINET == regParams.cabinet_id && d.DELETED == 0)
                               .OrderBy(d => d.WEIGHT)
                               .FirstOrDefault(d => d.POST_H == 1) ??
                             depList.Where(d => d.ISN_CABINET == regParams.cabinet_id && d.DELETED == 0)
                               .MinBy(d => d.WEIGHT) ??
                             depList.Where(d => d.DELETED == 0).MinBy(d => d.WEIGHT);

        PRJ_EXEC_Entity coexec = null;

        if (execDepartment != null)
        {
          prj.PRJ_EXEC_List.ForEach(exec => exec.ORDERNUM += 1);
          coexec = hlp.Append_PRJ_EXEC(execDepartment.Ref);
          coexec.ORDERNUM = 1;
          coexec.ADDINFO = "Автор";
          prj.PRJ_EXEC_List.Remove(coexec);
          prj.PRJ_EXEC_List.Insert(0, coexec);
        }
        else
          throw LogicTrace.Err("Не удалось найти не удаленное логически должностное лицо, " +
                               "за которое пользователь имеет право \"Исполнение проектов\".");

        if (!CanAll(coexec))
        {
          coexec.CAN_MANAGE_APPROVAL = 1;
          coexec.CAN_MANAGE_EXEC = 1;
          coexec.CAN_WORK_WITH_FILES = 1;
          coexec.CAN_WORK_WITH_PRJ = 1;
        }
      }

      // Executors from the document group's rule list are appended after the copied and author
      // entries.
      if (rules.PRJ_EXEC_LIST != null)
      {
        var ulist = rules.PRJ_EXEC_LIST;
        var execList = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref((long)ulist));

        foreach (var ed in execList)
        {
          PRJ_EXEC_Entity eee = hlp.Append_PRJ_EXEC(ed);
        }
      }

      orig.PRJ_VISA_SIGN_List.OrderBy(v => v.DUE_PERSON_PARENT).ThenBy(v => v.WEIGHT).ToList().ForEach(
        vs => {
          // && binds tighter than ||: the rule is (position 7 and KIND 2) or (position 8 and KIND
          // 1). The sort by parent then weight fixes the order in which visas are appended.
          if (copy_shablon[7] == '1' && vs.KIND == 2 || copy_shablon[8] == '1' && vs.KIND == 1)
          {
            if (vs.PERSON_Ref.Entity.DELETED == 0 || regParams.takeDeleted == 1)
            {
              if (string.IsNullOrEmpty(vs.DUE_PERSON_PARENT))
              {
                //Добавляем только первичные согласования
                hlp.Append_PRJ_VISA_SIGN(vs.PERSON_Ref, vs.PERSON_PARENT_Ref, vs.KIND);
              }
            }
          }
        });

      if (copy_shablon[9] == '1')
      {
        var arDescript = ClassifHelper.GetRubricARDescriptList(orig.DOCGROUP_Ref);

        orig.PRJ_REF_RUBRIC_List.ForEach(delegate(PRJ_REF_RUBRIC_Entity rub)
        {
          if (rub.RUBRIC_Ref.Entity.DELETED == 0 || regParams.takeDeleted == 1)
          {
            PRJ_REF_RUBRIC_Entity refr = hlp.Append_PRJ_REF_RUBRIC(rub.RUBRIC_Ref);
          }
        });
      }

      if (copy_shablon[10] == '1')
      {
        foreach (var rs in orig.PRJ_REF_SEND_List)
        {
          // Deleted addressees are skipped only when takeDeleted is exactly 0; a null takeDeleted
          // keeps them.
          if (rs.ISN_CITIZEN != null && regParams.takeDeleted == 0 && rs.CITIZEN_Ref.Entity.DELETED == 1)
            continue;
          if (rs.ISN_CONTACT != null && regParams.takeDeleted == 0 && rs.CONTACT_Ref.Entity.DELETED == 1)
            continue;
          if (rs.DUE_DEP != null && regParams.takeDeleted == 0 && rs.DEP_Ref.Entity.DELETED == 1)
            continue;
          Append_REF_SEND(hlp, rs, context);
        }
      }

      if (copy_shablon[11] == '1')
      {
        if (orig.AR_PRJ_VALUE_List.Any())
        {
          var arDescript = ClassifHelper.GetARDescriptList(orig.DOCGROUP_Ref);

          // The attribute row is created only when descriptors exist. Values are copied unless the
          // descriptor has NO_COPY set or the source value is null.
          if (arDescript.Any() && !prj.AR_PRJ_VALUE_List.Any())
            prj.AR_PRJ_VALUE_List.Add(new AR_PRJ_VALUE_Entity());

          arDescript.ForEach(ar =>
          {
            if (ar.NO_COPY == 0)
            {
              string name = ar.API_NAME;
              object obj;
              orig.AR_PRJ_VALUE_List[0].TryGetValue(name, out obj);
              if (obj != null) prj.AR_PRJ_VALUE_List[0].SetVal(name, obj);
            }
          });
        }
      }

      if (copy_shablon[12] == '1')
      {
        CopyFiles.CopyToPrjRc(context, hlp, regParams);
      }

      return prj;
    }

    /// <summary>
    /// Appends one copied addressee with the user's default delivery settings rather than the
    /// source's. A row with several refs set gets one addressee per ref; rse holds the last, so
    /// only that one receives CONSISTS.
    /// </summary>
    private static void Append_REF_SEND(
      PRJ_RC_Helper Helper, PRJ_REF_SEND_Entity rs, RequestContextBase context)
    {
      var user = context.User();

      PRJ_REF_SEND_Entity rse = null;
      if (rs.ISN_CITIZEN != null)
      {
        rse = Helper.Append_PRJ_REF_SEND(rs.CITIZEN_Ref);
        rse.ISN_DELIVERY = user.Parms.RS_OUTER_DEFAULT_DELIVERY;
        rse.SENDING_TYPE = user.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
        rse.ISN_ADDRESS = rs.ISN_ADDRESS ?? rse.ISN_ADDRESS;
        rse.E_ADDRESS = !string.IsNullOrEmpty(rs.E_ADDRESS) ? rs.E_ADDRESS : rse.E_ADDRESS;
      }

      if (rs.ISN_CONTACT != null)
      {
        rse = Helper.Append_PRJ_REF_SEND(rs.CONTACT_Ref);

        CONTACT_Entity contactEnt = rs.CONTACT_Ref.Entity;

        // Equivalent to ISN_CONTACT equals ISN_ORGANIZ, or equals the source's ISN_CONTACT. Only
        // then is the source SEND_PERSON kept.
        if (!(contactEnt.ISN_CONTACT != contactEnt.ISN_ORGANIZ && contactEnt.ISN_CONTACT != rs.ISN_CONTACT))
        {
          rse.SEND_PERSON = rs.SEND_PERSON;
        }

        if (string.IsNullOrEmpty(rse.SEND_PERSON))
        {
          // Otherwise the first non-blank of surname, duty and department is used, or empty text.
          rse.SEND_PERSON = !string.IsNullOrWhiteSpace(contactEnt.SURNAME) ? contactEnt.SURNAME :
            !string.IsNullOrWhiteSpace(contactEnt.DUTY) ? contactEnt.DUTY :
            !string.IsNullOrWhiteSpace(contactEnt.DEPARTMENT) ? contactEnt.DEPARTMENT : string.Empty;
        }

        rse.ISN_DELIVERY = user.Parms.RS_OUTER_DEFAULT_DELIVERY;
        rse.SENDING_TYPE = user.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
      }

      if (rs.DUE_DEP != null)
      {
        rse = Helper.Append_PRJ_REF_SEND(rs.DEP_Ref);

        rse.ISN_DELIVERY = user.Parms.RS_OUTER_DEFAULT_DELIVERY;
      }

      if (rse != null)
      {
        rse.CONSISTS = rs.CONSISTS;
      }
    }

    /// <summary>
    /// True only when all four rights equal 1; CreateVersion and CreatePrjCopy use it to grant full
    /// rights to the author executor.
    /// </summary>
    private static bool CanAll(PRJ_EXEC_Entity exec)
    {
      return exec.CAN_MANAGE_APPROVAL == 1 &&
             exec.CAN_MANAGE_EXEC == 1 &&
             exec.CAN_WORK_WITH_FILES == 1 &&
             exec.CAN_WORK_WITH_PRJ == 1;
    }
  }
}
