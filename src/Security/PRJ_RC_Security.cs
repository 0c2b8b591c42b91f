/*
 * Decides what a user may do with a project card and its visa, signature, executor and file
 * entries. The constructor fixes the version all checks read: the project itself when CURRENT_FLAG
 * is 1, otherwise the project loaded from the last PRJ_VERSION_List entry. Rights to departments
 * come from User.Rights by department DUE. Executor checks skip entries in Removed state. Most
 * approval actions fall back to CanManageApproval, and system parameters from SysContext switch
 * stage protection and security-level checks on or off.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using System.Linq;

namespace Briraria.Delo96.Api.Security
{
  /// <summary>
  /// Управление доступом
  /// </summary>

  public class PRJ_RC_Security
  {
    /// <summary>
    /// True only when the project's CURRENT_FLAG is exactly 1.
    /// </summary>
    public bool IsCurrent { get; private set; }
    public PRJ_RC_Entity CurrentVersion { get; private set; }
    public USER_CL_Entity User { get; private set; }

    /// <summary>
    /// Checks on behalf of the user of the current UserContext.
    /// </summary>
    public PRJ_RC_Security(PRJ_RC_Entity project) : this(project, UserContext.Current.USER_CL) { }

    public PRJ_RC_Security(PRJ_RC_Entity project, USER_CL_Entity user)
    {
      User = user; 
      IsCurrent = project.CURRENT_FLAG == 1 ? true : false;
      
      // Last() throws on an empty sequence, so a non-current project must have at least one
      // version entry.
      CurrentVersion = IsCurrent ? project : EntityHelper.Load<PRJ_RC_Entity>(project.PRJ_VERSION_List.Last().PRJ_RC_Ref);
    }

    public bool UserHasVisaProject(DEPARTMENT_Ref dep)
    {
      return User.Rights.HasVisaProjectFor(dep.DUE, ClassifHelper.DueDep2DueOrganiz);
    }
    public bool UserHasSignProject(DEPARTMENT_Ref dep)
    { 
      return User.Rights.HasSignProjectFor(dep.DUE, ClassifHelper.DueDep2DueOrganiz);
    }

    public bool UserHasVisaSignProject(PRJ_VISA_SIGN_Entity vs)
    {
      // KIND 2 is checked as a visa; any other KIND is checked as a signature.
      if (vs.KIND == 2)
        return UserHasVisaProject(vs.PERSON_Ref);
      else
        return UserHasSignProject(vs.PERSON_Ref);
    }

    public bool UserHasExecProject(DEPARTMENT_Ref dep)
    {
      return User.Rights.HasExecProjectFor(dep.DUE);
    }
    public bool UserHasViewProject(DEPARTMENT_Ref dep)
    {
      return User.Rights.HasViewProjectFor(dep.DUE);
    }

    public bool UserHasSecurAccess()
    {     
      // Level 0 means the project is unrestricted, so the user's rights are not consulted.
      if (CurrentVersion.SECURLEVEL == 0)
        return true;
      else
        return User.Rights.HasSecurAccess(CurrentVersion.SECURLEVEL);
    }

    private PRJ_VISA_SIGN_Entity GetParentVS(PRJ_VISA_SIGN_Entity vs)
    {
      if (string.IsNullOrEmpty(vs.DUE_PERSON_PARENT))
        return null;

      // The parent is the entry whose DUE_PERSON equals this entry's DUE_PERSON_PARENT; if several
      // match, the first one wins.
      return CurrentVersion.PRJ_VISA_SIGN_List.Where(pvs => pvs.DUE_PERSON == vs.DUE_PERSON_PARENT).FirstOrDefault();
    }

    public bool CanFigurant()
    {
      // Three sources grant figurant status, tried in order: an active executor entry, a visa or
      // signature entry, or a cabinet folder holding the project.
      foreach (var e in CurrentVersion.PRJ_EXEC_List.Where((PRJ_EXEC_Entity e) => { return e._State != EntityStateEnum.Removed; }))
      {
        if (UserHasExecProject(e.PERSON_Ref))
          return true;
      }

      foreach (var vs in CurrentVersion.PRJ_VISA_SIGN_List)
      {
        if (UserHasVisaSignProject(vs))
          return true;
      }

      var query = new Query<PRJ_FOLDER_ITEM_Entity>();
      query.SetCriterion(f => f.ISN_PRJ, CurrentVersion.ISN_PRJ);

      foreach (var pfi in EntityHelper.Search(query))
      {
        // The folder kind comes from the cabinet's folder with the same ISN_FOLDER as the folder
        // item.
        int folderKind = pfi.CABINET_Ref.Entity.FOLDER_List.Where(fl => fl.ISN_FOLDER == pfi.ISN_FOLDER).FirstOrDefault().FOLDER_KIND;
        // Grants only if one of the user's cards has that cabinet, the folder kind is available
        // there, and HIDE_INACCESSIBLE_PRJ is 0.
        if (
          User.USERCARD_List.Exists(c =>
            c.USER_CABINET_List.Exists(cab =>
              cab.ISN_CABINET == pfi.CABINET_Ref.ISN_CABINET &&
              cab.IsFolderAvailable(folderKind) &&
              cab.HIDE_INACCESSIBLE_PRJ == 0
            )
          )
        )
          return true;
      }

      return false;
    }

    public bool CanViewAsFigurant()
    {
      foreach (var e in CurrentVersion.PRJ_EXEC_List.Where(e => { return e._State != EntityStateEnum.Removed; }))
      {
        if (UserHasViewProject(e.PERSON_Ref))
        {
          return true;
        }
      }

      foreach (var vs in CurrentVersion.PRJ_VISA_SIGN_List)
      {
        if (UserHasViewProject(vs.PERSON_Ref))
        {
          return true;
        }
      }

      return false;
    }

    public bool CanRead()
    {
      // The security level is enforced only when PRJ_RC_SECURLEVEL_CONSIDER is on. Example: with
      // it off, a user who is neither figurant nor viewer can still read a project at stage 7 or 8
      // if CanRegisterNotFigurant allows it.
      bool res = (!SysContext.Current.SYS_PARMS.SystemParms.PRJ_RC_SECURLEVEL_CONSIDER || UserHasSecurAccess()) &&
                 (CanViewAsFigurant() || 
                  CanFigurant() || 
                 ((CurrentVersion.PRJ_STAGE == 7 || CurrentVersion.PRJ_STAGE == 8) && CanRegisterNotFigurant())
                );

      // An explicit grant to this user for this project allows reading even when every check above
      // failed.
      res = res || SecurityHelper.CanViewUserGranted(User.ISN_LCLASSIF, CurrentVersion.ISN_PRJ, 7);

      return res;
    }

    private bool CanRegisterNotFigurant()
    {
      // Keeps the user's cards that have the right to register documents of the project's document
      // group.
      var uc = User.USERCARD_List.Where(uc => User.Rights.HasRegDocInCard(uc.DUE, CurrentVersion.DUE_DOCGROUP));
      if (uc.Count() == 0)
        return false;

      // PrjRegLimit "NO" removes the signer restriction below.
      if (SysContext.Current.SYS_PARMS.SystemParms.PrjRegLimit == "NO")
        return true;

      // Otherwise a card qualifies only if its DUE equals the department of a signature entry
      // (KIND 1).
      var signDeps = EntityHelper.Load<DEPARTMENT_Entity>(
        CurrentVersion.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == 1).Select(vs => vs.PERSON_Ref)).ToArray();
      uc = uc.Where(uc => signDeps.Any(dep => dep.DEPARTMENT_DUE == uc.DUE));
      if (uc.Count() == 0)
        return false;

      return true;
    }

    public bool CanVisa(PRJ_VISA_SIGN_Entity visa)
    {
      // Stages above 6 allow no visa or signature action.
      if (CurrentVersion.PRJ_STAGE > 6)
        return false;

      if (!CanVisaSign(visa))
        return false;

      // The stage picks one character of the protection string, index PRJ_STAGE - 1: stage 3 reads
      // index 2. A '1' there blocks entries that already have a REP_DATE. Entries that are not
      // visas use the signature string.
      bool cannotAddViseProtected = 
        visa.KIND == 2 ? 
          (SysContext.Current.SYS_PARMS.SystemParms.PrjStageVisaProtected[CurrentVersion.PRJ_STAGE - 1] == '1') :
          (SysContext.Current.SYS_PARMS.SystemParms.PrjStageSignProtected[CurrentVersion.PRJ_STAGE - 1] == '1');
      if (cannotAddViseProtected)
      {
        if (visa.REP_DATE.HasValue)
          return false;
      }

      return true;
    }

    public bool CanSign(PRJ_VISA_SIGN_Entity sign)
    {
      if (CurrentVersion.PRJ_STAGE > 6)
        return false;

      if (!CanVisaSign(sign))
        return false;

      if (SysContext.Current.SYS_PARMS.SystemParms.PrjStageSignProtected[CurrentVersion.PRJ_STAGE - 1] == '1')
      {
        if (sign.REP_DATE.HasValue)
          return false;
      }

      return true;
    }

    public bool CanDelVisaSign(PRJ_VISA_SIGN_Entity vs)
    {
      // With VisaSignProtected on, an entry that has a REP_DATE cannot be deleted.
      if (vs.REP_DATE.HasValue && SysContext.Current.SYS_PARMS.SystemParms.VisaSignProtected)
        return false;

      return true;
    }

    private bool CanVSParent(PRJ_VISA_SIGN_Entity vs)
    {
      // A top-level entry has no parent, so the caller must manage approval. A parent code that
      // matches no entry denies access.
      if (string.IsNullOrEmpty(vs.DUE_PERSON_PARENT))
        return CanManageApproval();

      var pvs = GetParentVS(vs);
      if (pvs == null)
        return false;

      return UserHasVisaSignProject(pvs);
    }

    public bool CanAddVisa()
    {
      // Users who don't manage approval need a visa or signature entry of their own. When stage
      // protection is on, entries with a REP_DATE are skipped.
      if (CanManageApproval())
        return true;
      bool cannotAddViseProtected = SysContext.Current.SYS_PARMS.SystemParms.PrjStageVisaProtected[CurrentVersion.PRJ_STAGE - 1] == '1';
      foreach (var vs in CurrentVersion.PRJ_VISA_SIGN_List)
      {
        if (UserHasVisaSignProject(vs))
        {
          if (cannotAddViseProtected)
          {
            if (vs.REP_DATE.HasValue)
              continue;
          }
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Signature operations require approval management. Deleting, returning and sending a visa
    /// also allow the holder of the parent entry.
    /// </summary>
    public bool CanAddSign()
    {
      return CanManageApproval();
    }
    
    public bool CanDeleteVisa(PRJ_VISA_SIGN_Entity vs)
    {
      return CanManageApproval() || CanVSParent(vs);
    }

    public bool CanDeleteSign(PRJ_VISA_SIGN_Entity vs)
    {
      return CanManageApproval();
    }

    public bool CanReturnVisa(PRJ_VISA_SIGN_Entity vs)
    {
      return CanManageApproval() || CanVSParent(vs);
    }

    public bool CanReturnSign(PRJ_VISA_SIGN_Entity vs)
    {
      return CanManageApproval();
    }

    public bool CanSendVisa(PRJ_VISA_SIGN_Entity vs)
    {
      return CanManageApproval() || CanVSParent(vs);
    }

    public bool CanSendSign(PRJ_VISA_SIGN_Entity vs)
    {
      return CanManageApproval();
    }

    private bool CanVisaSign(PRJ_VISA_SIGN_Entity vs)
    {
      // The user's own rights on the entry are enough. With SelfVisaSign off, approval managers
      // and holders of the parent entry may act as well.
      if (UserHasVisaSignProject(vs))
        return true;

      if (!SysContext.Current.SYS_PARMS.SystemParms.SelfVisaSign)
      {
        if (CanManageApproval())
          return true;

        var pvs = GetParentVS(vs);
        if (pvs != null && UserHasVisaSignProject(pvs))
          return true;
      }

      return false;
    }

    public bool CanVS(PRJ_VISA_SIGN_Entity vs)
    {
      // Unlike CanVisaSign, this ignores SelfVisaSign and parent entries.
      if (UserHasVisaSignProject(vs))
        return true;

      if (CanManageApproval())
        return true;

      return false;
    }

    public REF_FILE_Operation CanWorkWithFile(Briraria.Delo96.Api.Entities.REF_FILE_Entity aFile, REF_FILE_Operation aOper)
    {
      // Read is always in the result. Edit and EDSAdd are added only when aOper requests them and
      // the checks pass.
      REF_FILE_Operation res = REF_FILE_Operation.Read;
      // A file with no CATEGORY belongs to the project. Edit on it needs a file-working executor
      // and unprotected project files. Example: with Edit|EDSAdd requested and no such executor,
      // the result is Read|EDSAdd.
      if (string.IsNullOrEmpty(aFile.CATEGORY))
      {
        if ((aOper & REF_FILE_Operation.EDSAdd) == REF_FILE_Operation.EDSAdd)
          res |= REF_FILE_Operation.EDSAdd;
        if ((aOper & REF_FILE_Operation.Edit) == REF_FILE_Operation.Edit && CanWorkWithFiles())
        {
          PRJ_RC_Helper helper = new PRJ_RC_Helper(WorkContext.Current, CurrentVersion);
          if(helper.PrjFilesNotProtected())
            res |= REF_FILE_Operation.Edit;
        }
      }
      else
      {
        // CATEGORY holds the DUE_PERSON of a visa or signature entry, and rights follow CanVisa or
        // CanSign for it. A category that matches no entry leaves Read only.
        var visa = CurrentVersion.PRJ_VISA_SIGN_List.FirstOrDefault(visi => visi.DUE_PERSON == aFile.CATEGORY);
        if (visa != null)
        {
          if (visa.KIND == 2 ? CanVisa(visa) : CanSign(visa))
          {
            if ((aOper & REF_FILE_Operation.EDSAdd) == REF_FILE_Operation.EDSAdd)
              res |= REF_FILE_Operation.EDSAdd;
            if ((aOper & REF_FILE_Operation.Edit) == REF_FILE_Operation.Edit)
              res |= REF_FILE_Operation.Edit;
          }
        }
      }
      return res;
    }

    public REF_FILE_Operation CanWorkWithFile(Briraria.Delo96.Api.Entities.REF_FILE_Entity aFile)
    {
      // Asks for both Edit and EDSAdd.
      return CanWorkWithFile(aFile, REF_FILE_Operation.Edit | REF_FILE_Operation.EDSAdd);
    }

    public bool CanAddEds()
    {
      return User.Rights.HasEdsOption;
    }

    public bool CanScan()
    {
      return User.Rights.HasScanOption;
    }

    public bool CanManageFiles()
    {
      return CanWorkWithFiles() && new PRJ_RC_Helper(WorkContext.Current, CurrentVersion).PrjFilesNotProtected();
    }
    public bool CanExec()
    {
      // True if any active executor entry names a department the user may execute for.
      foreach (var eh in CurrentVersion.PRJ_EXEC_List.Where(e => { return e._State != EntityStateEnum.Removed; }))
      {
        if (UserHasExecProject(eh.PERSON_Ref))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Like CanExec, but the matching executor entry must also have CAN_MANAGE_EXEC set to 1; the
    /// checks below do the same with their own flags.
    /// </summary>
    public bool CanManageExec()
    {
      foreach (var eh in CurrentVersion.PRJ_EXEC_List.Where(e => { return e._State != EntityStateEnum.Removed; }))
      {
        if (eh.CAN_MANAGE_EXEC == 1 && UserHasExecProject(eh.PERSON_Ref))
          return true;
      }

      return false;
    }

    public bool CanWorkWithFiles()
    {
      foreach (var eh in CurrentVersion.PRJ_EXEC_List.Where(e => { return e._State != EntityStateEnum.Removed; }))
      {
        if (eh.CAN_WORK_WITH_FILES == 1 && UserHasExecProject(eh.PERSON_Ref))
          return true;
      }

      return false;
    }

    public bool CanWorkWithPrj()
    {
      foreach (var eh in CurrentVersion.PRJ_EXEC_List.Where(e => { return e._State != EntityStateEnum.Removed; }))
      {
        if (eh.CAN_WORK_WITH_PRJ == 1 && UserHasExecProject(eh.PERSON_Ref))
          return true;
      }

      return false;
    }

    public bool CanManageApproval()
    {
      foreach (var eh in CurrentVersion.PRJ_EXEC_List.Where(e => { return e._State != EntityStateEnum.Removed; }))
      {
        if (eh.CAN_MANAGE_APPROVAL == 1 && UserHasExecProject(eh.PERSON_Ref))
          return true;
      }
      return false;
    }

    public bool CanVisaSignFigurant()
    {
      // Approval managers qualify; otherwise the user needs CanVisaSign on at least one visa or
      // signature entry.
      if (CanManageApproval())
        return true;

      foreach (var vs in CurrentVersion.PRJ_VISA_SIGN_List)
      {
        if (CanVisaSign(vs))
          return true;
      }

      return false;
    }

    /// <summary>
    /// These shortcuts build an instance for the current user's context.
    /// </summary>
    public static bool CanWorkWithPrj(PRJ_RC_Entity entity)
    {
      PRJ_RC_Security prjRC_Security = new PRJ_RC_Security(entity);
      return prjRC_Security.CanWorkWithPrj();
    }

    public static bool CanRead(PRJ_RC_Entity entity)
    {
      PRJ_RC_Security prjRC_Security = new PRJ_RC_Security(entity);
      return prjRC_Security.CanRead();
    }
  }
}
