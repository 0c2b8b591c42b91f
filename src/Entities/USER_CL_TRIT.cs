/*
 * Decides whether the signed-in user may make the pending change to a user record and its child
 * lists, then validates that record, normalises it and saves it. VerifyRights compares the edited
 * record (User) with its loaded original (UserOrig). Each changed field or list is matched to a
 * required level, which baseUserTestRights enforces by throwing. BeforeSave fills defaults and
 * checks values and rights strings. It also brings the child lists in line with the rights
 * strings, dropping rows for rights that are off and adding root rows for rights that are on. Save
 * corrects user-parameter row states and checks external IDs against the database. After the base
 * save it deletes personal search requests and runs the database commands for parameters, password
 * and user save. The lazily cached flags and rule object are shared by all three stages for the
 * lifetime of one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Works on one USER_CL_Entity pair: Classif is the edited state and ClassifOrig the original,
/// exposed here as User and UserOrig.
/// </summary>
class USER_CL_TRIT : ClassifTRIT<USER_CL_Entity>
{
    /// <summary>
    /// Levels for baseUserTestRights. Every level first requires the Admin absolute right and the
    /// Users tech right, and OnlyBase requires nothing more. Unlimit also needs the tech right over
    /// all users. Mine needs IsMyUser. MineInCB needs IsMyUser only while CBFunctions is true.
    /// </summary>
    private enum UserTestRights { OnlyBase, Unlimit, MineInCB, Mine }

    /// <summary>
    /// Filled on first use by the Trule property and reused for the rest of the instance's life.
    /// </summary>
    private USER_CL_TRule _trule;

    /// <summary>
    /// The archive rights string has no enum to size it, so only its first 12 characters are
    /// checked against the allowed mask, and anything after them must be '0' or space.
    /// </summary>
    private const int ARCHIVE_RIGTHS_MAX_LENGTH = 12;

    /// <summary>
    /// Matches a string made only of spaces and '0', including the empty string; used to accept "no
    /// rights set" and to check the tails of rights strings.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex Mask_0 = new System.Text.RegularExpressions.Regex("^[ 0]*$", System.Text.RegularExpressions.RegexOptions.Compiled);

    /// <summary>
    /// Allows only space, '0' and '1'; used for the rights strings whose positions are plain on/off
    /// flags.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex Mask_01 = new System.Text.RegularExpressions.Regex("^[ 01]*$", System.Text.RegularExpressions.RegexOptions.Compiled);

    /// <summary>
    /// Also allows '2', for DELO_RIGHTS and the card FUNCLIST, whose positions can take a third
    /// value.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex Mask_012 = new System.Text.RegularExpressions.Regex("^[ 012]*$", System.Text.RegularExpressions.RegexOptions.Compiled);

    /// <summary>
    /// Checked prefix length for AV_SYSTEMS: the larger of 42 and the highest numeric DeloOption
    /// value. If the enum's top value were 50, the first 50 characters would be checked against the
    /// mask and only the rest would have to be zeros.
    /// </summary>
    private static int AV_SYSTEMS_MAX_LENGTH = System.Math.Max(42, ((System.Collections.Generic.IEnumerable<int>)System.Linq.Enumerable.Cast<int>((System.Collections.IEnumerable)Enum.GetValues(typeof(DeloOption)))).Max());

    /// <summary>
    /// Same sizing rule for DELO_RIGHTS, using AbsoluteRight values with a floor of 37.
    /// </summary>
    private static int DELO_RIGHTS_MAX_LENGTH = System.Math.Max(37, ((System.Collections.Generic.IEnumerable<int>)System.Linq.Enumerable.Cast<int>((System.Collections.IEnumerable)Enum.GetValues(typeof(AbsoluteRight)))).Max());

    /// <summary>
    /// Same sizing rule for TECH_RIGHTS, using TechRight values with a floor of 41.
    /// </summary>
    private static int TECH_RIGHTS_MAX_LENGTH = System.Math.Max(41, ((System.Collections.Generic.IEnumerable<int>)System.Linq.Enumerable.Cast<int>((System.Collections.IEnumerable)Enum.GetValues(typeof(TechRight)))).Max());

    /// <summary>
    /// Same sizing rule for STREAM_SCAN_RIGHTS, using StreamScanRight values with a floor of 3.
    /// </summary>
    private static int STREAM_SCAN_RIGHTS_MAX_LENGTH = System.Math.Max(3, ((System.Collections.Generic.IEnumerable<int>)System.Linq.Enumerable.Cast<int>((System.Collections.IEnumerable)Enum.GetValues(typeof(StreamScanRight)))).Max());

    /// <summary>
    /// Same sizing rule for a card's FUNCLIST, using CardRight values with a floor of 22; checked
    /// in Validate_USERCARDS.
    /// </summary>
    private static int USERCARD_FUNCLIST_MAX_LENGTH = System.Math.Max(22, ((System.Collections.Generic.IEnumerable<int>)System.Linq.Enumerable.Cast<int>((System.Collections.IEnumerable)Enum.GetValues(typeof(CardRight)))).Max());

    /// <summary>
    /// Tech rights that may carry per-department USER_TECH rows. Validate_USER_TECH maps
    /// TECH_RIGHTS position i to the right whose value is i+1, and it rejects any USER_TECH row
    /// whose FUNC_NUM is not in this list.
    /// </summary>
    private static readonly System.Collections.Generic.List<TechRight> UserTechListCheck = new System.Collections.Generic.List<TechRight> {
        TechRight.Users,
        TechRight.Rubrics,
        TechRight.Docgroups,
        TechRight.Departments,
        TechRight.DeloNomenkl,
        TechRight.Cabinets,
        TechRight.ProcPeredachiDocs
    };

    /// <summary>
    /// Card rights that are kept in step with USER_CARD_DOCGROUP rows. When a right is off, its
    /// rows are removed; when it is on, a root "0." row is guaranteed.
    /// </summary>
    private static readonly CardRight[] testingUSERCARDSRights = new CardRight[] {
        CardRight.REGDOC,
        CardRight.EDITRC,
        CardRight.DELRC,
        CardRight.ADDFILES,
        CardRight.READFILES,
        CardRight.UPDFILES,
        CardRight.DELFILES,
        CardRight.SEVSEND,
        CardRight.EDIT_AR_RC_VALUE,
        CardRight.EDIT_REF_RUBRIC,
        CardRight.EDIT_REF_LINK
    };

    /// <summary>
    /// FUNC_NUM values whose USERDEP rows may point at the root "0."; for any other right except 3,
    /// BeforeSave rejects a root row.
    /// </summary>
    private readonly System.Collections.Generic.List<int> _absoluteRightAllCbx = new System.Collections.Generic.List<int> { 5, 25, 26, 34, 35, 36, 38 };

    /// <summary>
    /// Cache for IsMyUser; null until first read.
    /// </summary>
    private System.Nullable<bool> _isMyUser;

    private System.Nullable<bool> _iAmNotLimited;

    /// <summary>
    /// Set to true once the Admin check in baseUserTestRights has passed, so later calls skip the
    /// lookup; a failure throws instead of storing false.
    /// </summary>
    private System.Nullable<bool> _absoluteRightAdmin;

    /// <summary>
    /// Same pattern as _absoluteRightAdmin, for the Users tech right.
    /// </summary>
    private System.Nullable<bool> _techRightUsers;

    public USER_CL_TRIT(USER_CL_Entity entity, USER_CL_Entity original) : 
        base(entity, original)
    {
    }

    private USER_CL_Entity User => Classif;

    private USER_CL_Entity UserOrig => ClassifOrig;

    /// <summary>
    /// Fetches the rule object for this user once via GetRule. It supplies SetPassword, NewPassword
    /// and DontAdjustTechDue to VerifyRights, BeforeSave and Save.
    /// </summary>
    private USER_CL_TRule Trule
    {
        get
        {
            return _trule ?? (this._trule = GetRule<USER_CL_TRule>(User));
        }
    }

    public override string OrderKey => "U" + Entity.Ref;

    /// <summary>
    /// Decides whether the edited user falls within the signed-in user's area for the Users
    /// directory. The result is cached after the first read.
    /// </summary>
    private bool IsMyUser
    {
        get
        {
            if (!_isMyUser.HasValue)
            {
                // A new user has no stored department yet, so being a security admin is enough to
                // count the user as one's own.
                if (User.IsState(EntityStateEnum.Add))
                {
                    _isMyUser = new System.Nullable<bool>(ContextUser.Rights.HasSecurityAdmin);
                    return _isMyUser.Value;
                }
                // Uses the original TECH_DUE_DEP, so a user moved to another department is still
                // judged by the department it came from.
                _isMyUser = new System.Nullable<bool>(ContextUserRights.HasTechRightFor(TechRight.Users, UserOrig.TECH_DUE_DEP));
            }
            return _isMyUser.Value;
        }
    }

    /// <summary>
    /// Cached result of whether the signed-in user may maintain every user, not only those in their
    /// own departments.
    /// </summary>
    private bool IAmNotLimited
    {
        get
        {
            if (!_iAmNotLimited.HasValue)
            {
                _iAmNotLimited = new System.Nullable<bool>(ContextUser.Rights.HasTechRightForAllUsers);
            }
            return _iAmNotLimited.Value;
        }
    }

    /// <summary>
    /// Throws a LogicTrace error when the signed-in user lacks the level in test. name is appended
    /// to each message, for example " для редактирования пароля" from the password check. OnlyBase
    /// has no case in the switch, so only the two base rights apply to it.
    /// </summary>
    private void baseUserTestRights(UserTestRights test, string name = "")
    {
        // The HasValue test lets repeated calls skip the rights lookup once it has succeeded.
        if (!_absoluteRightAdmin.HasValue && !ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
        {
            throw Briraria.Delo.Common.LogicTrace.Err("Нет абсолютного права \"Системный технолог\"" + name + ".");
        }
        _absoluteRightAdmin = new System.Nullable<bool>(true);

        if (!_techRightUsers.HasValue && !ContextUser.Rights.HasTechRight(TechRight.Users))
        {
            throw Briraria.Delo.Common.LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\"" + name + ".");
        }
        _techRightUsers = new System.Nullable<bool>(true);

        switch (test)
        {
            case UserTestRights.Unlimit:
                if (!IAmNotLimited)
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Нет неограниченного доступа к ведению справочника \"Пользователи\"" + name + ".");
                }
                break;
            case UserTestRights.MineInCB:
                // With CBFunctions false, MineInCB passes for any user once the base rights are
                // held.
                if (!IsMyUser && CBFunctions)
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав на изменение данного пользователя" + name + ".");
                }
                break;
            case UserTestRights.Mine:
                if (!IsMyUser)
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав на изменение данного пользователя" + name + ".");
                }
                break;
        }
    }

    /// <summary>
    /// Returns true when the field was changed and now has at least one character other than '0' or
    /// space. For example, "0010" gives true, while "000" and an empty value give false.
    /// </summary>
    private bool IsNonZeroRightsFieldModified(string field)
    {
        return IsFieldModified(User, field) && !string.IsNullOrEmpty((string)User[field]) && !Mask_0.IsMatch((string)User[field]);
    }

    /// <summary>
    /// Runs the rights checks for the pending change. The order of cases is: physical delete is
    /// refused outright; a missing signed-in user skips everything; logical delete needs a security
    /// admin; adding needs a security admin; an update maps each changed part to a
    /// baseUserTestRights level. Setting a password is checked last for adds and updates that reach
    /// it.
    /// </summary>
    protected override void VerifyRights()
    {
        // Checked before the context test, so physical deletion is refused even when no signed-in
        // user is present.
        if (User._State == EntityStateEnum.Del)
        {
            throw Briraria.Delo.Common.LogicTrace.Err("Пользователь не может быть физически удалён.");
        }
        // Returning here also skips the final password check, so calls without a user context, or
        // with ISN 0, are not rights-checked at all.
        if (ContextUser == null || ContextUser.ISN_LCLASSIF == 0L)
        {
            return;
        }
        // Blanking CLASSIF_NAME on an update is treated as logical deletion (BeforeSave then
        // demands DELETED 1). Only a security admin may do it, and the return skips every other
        // check, including the password check.
        if (User._State == EntityStateEnum.Upd && IsFieldModified(User, "CLASSIF_NAME") && string.IsNullOrWhiteSpace(User.CLASSIF_NAME))
        {
            if (!ContextUser.Rights.HasSecurityAdmin)
            {
                throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав для логического удаления пользователя.");
            }
            return;
        }
        else if (User._State == EntityStateEnum.Add)
        {
            // A new user needs a security admin. For tech admin type 1 the new record must stay
            // bare, as checked below.
            if (!ContextUser.Rights.HasSecurityAdmin)
            {
                throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав для добавления пользователя.");
            }
            // For tech admin type 1, only the listed scalar fields may be set. The five rights
            // strings may be present only if they hold nothing but '0' or spaces, and none of the
            // child lists may carry changes.
            if (ContextUser.Rights.TechAdminType == 1)
            {
                if (IsModifiedExceptFields(User, "ISN_LCLASSIF", "CLASSIF_NAME", "WEIGHT", "DUE_DEP", "TECH_DUE_DEP", "NOTE", "NOTE2", "USERTYPE", "ORACLE_ID", "SURNAME_PATRON", "AV_SYSTEMS", "DELO_RIGHTS", "TECH_RIGHTS", "STREAM_SCAN_RIGHTS", "ARCHIVE_RIGTHS", "IS_PASSWORD") || System.Linq.Enumerable.Any<System.String>(new[]{"AV_SYSTEMS", "DELO_RIGHTS", "TECH_RIGHTS", "STREAM_SCAN_RIGHTS", "ARCHIVE_RIGTHS"}, IsNonZeroRightsFieldModified) || HasChanged(User.USERSECUR_List) || HasChanged(User.USER_FILESECUR_List) || HasChanged(User.USERCARD_List) || HasChanged(User.USER_DOCGROUP_ACCESS_List) || HasChanged(User.USER_ORGANIZ_List) || HasChanged(User.USER_TECH_List) || HasChanged(User.USERDEP_List) || HasChanged(User.NTFY_USER_EMAIL_List) || HasChanged(User.USER_RIGHT_DOCGROUP_List) || HasChanged(User.USER_PARMS_List) || HasChanged(User.USER_REQUEST_List) || HasChanged(User.USER_VIEW_List) || HasChanged(User.STTEXT_CONTROL_List) || HasChanged(User.USER_CERTIFICATE_List) || HasChanged(User.USER_AUTH_EXTERNAL_ID_List))
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Добавляемый пользователь не должен иметь никаких свойств, кроме \"Имя\",\"Подразделение\" и \"Идентификатор\".");
                }
                // A null IS_PASSWORD counts as 0, so only an explicit non-zero value is rejected.
                if (((User["IS_PASSWORD"] != null) ? ((int)User["IS_PASSWORD"]) : 0) != 0)
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Недопустимое значение поля \"Задан пароль\".");
                }
            }
        }
        else
        {
            // Fast path for a security admin of tech admin type 1. If only USERTYPE, IS_PASSWORD
            // or WEIGHT changed, the result is type -1 with IS_PASSWORD 0, no child is changed and
            // no new password is pending, the change is allowed without further checks.
            if (IsFieldModified(User, UserOrig, "USERTYPE", "IS_PASSWORD", "WEIGHT") && User.USERTYPE == -1 && User.IS_PASSWORD == 0 && ContextUser.Rights.HasSecurityAdmin && ContextUser.Rights.TechAdminType == 1 && !IsModifiedExceptFields(User, UserOrig, "USERTYPE", "IS_PASSWORD", "WEIGHT") && !System.Linq.Enumerable.Any<Briraria.Delo.Common.EntityBase>(User.Children<Briraria.Delo.Common.EntityBase>(true), ch => ch._State != EntityStateEnum.None) && (!(Trule.SetPassword && Trule.NewPassword != null)))
            {
                return;
            }

            // Changing any of these fields or lists needs Mine. Password fields are exempt only
            // when users change their own record to IS_PASSWORD 2 while the ChangePass system
            // parameter is on.
            if (IsFieldModified(User, UserOrig, "USERTYPE", "AV_SYSTEMS", "ADM_SYSTEMS", "DELETED", "STREAM_SCAN_RIGHTS", "ARCHIVE_RIGTHS", "NOTE", "NOTE2") || HasChanged(User.USERSECUR_List) || HasChanged(User.USER_FILESECUR_List) || HasChanged(User.USER_DOCGROUP_ACCESS_List) || HasChanged(User.NTFY_USER_EMAIL_List) || (IsFieldModified(User, UserOrig, "IS_PASSWORD", "PASSWORD_DATE") && (ContextUser.ISN_LCLASSIF != User.ISN_LCLASSIF || User.IS_PASSWORD != 2 || !SysContext.Current.SYS_PARMS.SystemParms.ChangePass)) || HasChanged(User.USER_AUTH_EXTERNAL_ID_List))
            {
                baseUserTestRights(UserTestRights.Mine);
            }

            if (HasChanged(User.USER_RIGHT_DOCGROUP_List))
            {
                baseUserTestRights(UserTestRights.MineInCB);
            }
            // Changing DUE_DEP needs Mine. The signed-in user must also cover the new DUE_DEP
            // (when it is set) and the user's current TECH_DUE_DEP.
            if (IsFieldModified(User, "DUE_DEP"))
            {
                baseUserTestRights(UserTestRights.Mine);
                // && binds tighter than ||, so the error fires if the new DUE_DEP is non-empty and
                // out of scope, or if TECH_DUE_DEP is out of scope in any case.
                if (!string.IsNullOrEmpty(User.DUE_DEP) && !ContextUserRights.HasTechRightFor(TechRight.Users, User.DUE_DEP) || !ContextUserRights.HasTechRightFor(TechRight.Users, User.TECH_DUE_DEP))
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав на такое изменение ассоциированного ДЛ данного пользователя.");
                }
            }
            // IsMyUser has already checked the old department through Mine; this checks the new
            // one.
            if (IsFieldModified(User, "TECH_DUE_DEP"))
            {
                baseUserTestRights(UserTestRights.Mine);
                if (!ContextUserRights.HasTechRightFor(TechRight.Users, User.TECH_DUE_DEP))
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав на такое изменение подразделения данного пользователя.");
                }
            }
            // Search-group links need both Mine and the separate UsersSrchGroup tech right.
            if (HasChanged(User.USER_SRCH_GROUP_List))
            {
                baseUserTestRights(UserTestRights.Mine);
                if (!ContextUserRights.HasTechRight(TechRight.UsersSrchGroup))
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Нет опции \"Настройка доступа к отчетам\"");
                }
            }
            // Technologist rights, whether in the string or in the per-directory rows, can only be
            // changed by someone with unlimited access to users.
            if (IsFieldModified(User, "TECH_RIGHTS") || HasChanged(User.USER_TECH_List))
            {
                baseUserTestRights(UserTestRights.Unlimit);
            }

            // FUNC_NUM 30 rows are left to the SSTU block below. Any other USER_ORGANIZ row that
            // is not in state None or Del needs Unlimit, while a set of changes made only of
            // deletions needs just Mine.
            if (System.Linq.Enumerable.Any<USER_ORGANIZ_Entity>(User.USER_ORGANIZ_List, uo => uo.FUNC_NUM != 30 && !uo.IsState(EntityStateEnum.None, EntityStateEnum.Del)))
            {
                baseUserTestRights(UserTestRights.Unlimit);
            }
            else if (System.Linq.Enumerable.Any<USER_ORGANIZ_Entity>(User.USER_ORGANIZ_List, uo => uo.FUNC_NUM != 30 && uo.IsState(EntityStateEnum.Del)))
            {
                baseUserTestRights(UserTestRights.Mine);
            }
            
            // Rights that can also have USER_ORGANIZ rows. Taking one away while such rows remain
            // needs Mine, as checked in the loop further down.
            var depCbx = new List<AbsoluteRight> { AbsoluteRight.AddResolution, AbsoluteRight.AddResolutionProject, AbsoluteRight.ExecResolution, AbsoluteRight.ControlResolution, AbsoluteRight.VisaProject, AbsoluteRight.SignProject, AbsoluteRight.ViewConfidentionalRc, AbsoluteRight.ViewConfidentionalFile, AbsoluteRight.ViewStrictAccessFile, AbsoluteRight.ExecProject, AbsoluteRight.ViewProject };

            // FUNC_NUMs of changed rights outside the unlimited zone. The USERDEP check below
            // re-examines rows for these rights even when the rows are unchanged. The list stays
            // empty when an unlimited-zone right changed, because Unlimit has then already been
            // required.
            var changedAbsoluteRightsListFuncNum = new System.Collections.Generic.List<int>();
            if (IsFieldModified(User, UserOrig, "DELO_RIGHTS"))
            {
                AbsoluteRight[] UnlimitZoneOfAbsoluteRights = Briraria.Delo96.Api.Entities.Helpers.USER_Rights_Helper.UnlimitZoneOfAbsoluteRights.ToArray();

                // A right counts as changed when it is granted on a new user or differs from the
                // original. Any such change in the unlimited zone requires Unlimit, and the finer
                // per-right analysis is skipped.
                if (System.Array.Exists(UnlimitZoneOfAbsoluteRights, right => User._State == EntityStateEnum.Add && User.Rights.HasDeloRight(right) || !(User.Rights.HasDeloRight(right) == UserOrig.Rights.HasDeloRight(right))))
                {
                    baseUserTestRights(UserTestRights.Unlimit);
                }
                else
                {
                    // Collects the remaining changed rights. SSTU and the unlimited zone are
                    // excluded because SSTU is handled in its own block below.
                    var SeveralZoneOfAbsoluteRights = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(System.Linq.Enumerable.Except(System.Linq.Enumerable.Where(System.Linq.Enumerable.Cast<AbsoluteRight>(Enum.GetValues(typeof(AbsoluteRight))), right => right != AbsoluteRight.SSTU), UnlimitZoneOfAbsoluteRights), right => User._State == EntityStateEnum.Add && User.Rights.HasDeloRight(right) || !(User.Rights.HasDeloRight(right) == UserOrig.Rights.HasDeloRight(right))));
                    // A change to any right in the local zone needs Mine.
                    if (SeveralZoneOfAbsoluteRights.Any(l => Briraria.Delo96.Api.Entities.Helpers.USER_Rights_Helper.LocalZoneOfAbsoluteRights.Contains(l)))
                    {
                        baseUserTestRights(UserTestRights.Mine);
                    }
                    // Toggling AddProject while ExecProject stays held and unchanged needs Mine
                    // when FUNC_NUM 32 rows exist. Those rows are either live USER_ORGANIZ rows,
                    // or live USERDEP rows at the root or outside the signed-in user's scope.
                    if (SeveralZoneOfAbsoluteRights.Contains(AbsoluteRight.AddProject) && !SeveralZoneOfAbsoluteRights.Contains(AbsoluteRight.ExecProject) && User.Rights.HasDeloRight(AbsoluteRight.ExecProject) && (System.Linq.Enumerable.Any<USER_ORGANIZ_Entity>(User.USER_ORGANIZ_List, uo => uo.FUNC_NUM == 32 && uo._State != EntityStateEnum.Del) || System.Linq.Enumerable.Any<USERDEP_Entity>(User.USERDEP_List, ud => ud.FUNC_NUM == 32 && ud._State != EntityStateEnum.Del && (ud.DUE == "0." || !ContextUser.Rights.HasTechRightFor(TechRight.Users, ud.DUE)))))
                    {
                        baseUserTestRights(UserTestRights.Mine);
                    }
                    // Only updates have an original right to compare, so this loop runs for state
                    // Upd alone.
                    if (User._State == EntityStateEnum.Upd)
                    {
                        foreach (AbsoluteRight right in System.Linq.Enumerable.Where(SeveralZoneOfAbsoluteRights, l => depCbx.Contains(l)))
                        {
                            // Removing a right from depCbx while USER_ORGANIZ rows with that
                            // FUNC_NUM are still listed needs Mine.
                            if (!User.Rights.HasDeloRight(right) && UserOrig.Rights.HasDeloRight(right) && System.Linq.Enumerable.Any<USER_ORGANIZ_Entity>(User.USER_ORGANIZ_List, uo => uo.FUNC_NUM == (int)right))
                            {
                                baseUserTestRights(UserTestRights.Mine);
                            }
                        }
                    }
                    // Passes the changed local rights on, as FUNC_NUMs, to the USERDEP check
                    // below.
                    changedAbsoluteRightsListFuncNum = SeveralZoneOfAbsoluteRights.Cast<int>().ToList();
                }
            }
            // USERDEP rows are examined when absolute rights changed or when the list itself has
            // changes.
            if (System.Linq.Enumerable.Any(changedAbsoluteRightsListFuncNum) || HasChanged(User.USERDEP_List))
            {
                // Rights whose department list may sit at the root. Granting or keeping a root row
                // for them needs Unlimit, while removing one needs Mine.
                var k = new[] { 5, 25, 26 };

                // Selects every changed row except updates that touch only WEIGHT, plus all rows
                // for rights listed in changedAbsoluteRightsListFuncNum. && binds before ||, so
                // the second group is taken whatever its state.
                foreach (USERDEP_Entity ud in User.USERDEP_List.Where(ud => ud._State != EntityStateEnum.None && (ud._State != EntityStateEnum.Upd || IsModifiedExceptFields(ud, "WEIGHT")) || changedAbsoluteRightsListFuncNum.Contains(ud.FUNC_NUM)))
                {
                    // Read from the new rights string, so a right just switched off reads as false
                    // here.
                    bool has_right = User.Rights.HasDeloRight((AbsoluteRight)ud.FUNC_NUM);
                    // Example: a root row for FUNC_NUM 25 that is added while right 25 is held
                    // goes to the else branch and needs Unlimit. If the same row is deleted, Mine
                    // is enough.
                    if (ud.DUE == "0." && System.Linq.Enumerable.Contains(k, System.Convert.ToInt32(ud["FUNC_NUM"])))
                    {
                        if (!has_right || ud._State == EntityStateEnum.Del)
                        {
                            baseUserTestRights(UserTestRights.Mine);
                        }
                        else
                        {
                            baseUserTestRights(UserTestRights.Unlimit);
                        }
                    }
                    else if (ud.DUE == "0." && ud.FUNC_NUM == 3 && ud._State != EntityStateEnum.Upd)
                    {
                        // Root rows for function 3 are checked only when ALLOWED is 1. A newly
                        // added one needs Unlimit, and one that already existed needs Mine;
                        // updates and ALLOWED 0 rows pass here.
                        if (ud.ALLOWED.HasValue && ud.ALLOWED.Value == 1)
                        {
                            if (ud._State == EntityStateEnum.Add)
                            {
                                baseUserTestRights(UserTestRights.Unlimit);
                            }
                            else
                            {
                                baseUserTestRights(UserTestRights.Mine);
                            }
                        }
                    }
                    else if (!ContextUser.Rights.HasTechRightFor(TechRight.Users, ud.DUE))
                    {
                        // For a row outside the signed-in user's departments, shrinking changes
                        // need Mine. These are a right switched off, a deleted row, or a function
                        // 3 row updated to ALLOWED 0. Any other change there is refused.
                        if (!has_right || ud._State == EntityStateEnum.Del || ud.FUNC_NUM == 3 && ud._State == EntityStateEnum.Upd && ud.ALLOWED.GetValueOrDefault() == 0)
                        {
                            baseUserTestRights(UserTestRights.Mine);
                        }
                        else
                        {
                            throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав на подразделение для изменения абсолютных прав.");
                        }
                    }
                }

                // Weight-only updates were left out of the loop above, so they get their own Mine
                // check.
                if (System.Linq.Enumerable.Any<USERDEP_Entity>(User.USERDEP_List, ud => ud._State == EntityStateEnum.Upd && IsFieldModified(ud, "WEIGHT")))
                {
                    baseUserTestRights(UserTestRights.Mine);
                }
            }
            // The SSTU block runs when SSTU is granted on a new user, when it is toggled, or when
            // any FUNC_NUM 30 organisation row has changes.
            if ((User._State == EntityStateEnum.Add && User.Rights.HasDeloRight(AbsoluteRight.SSTU)) || (User.Rights.HasDeloRight(AbsoluteRight.SSTU) != UserOrig.Rights.HasDeloRight(AbsoluteRight.SSTU)) || HasChanged(System.Linq.Enumerable.Where<USER_ORGANIZ_Entity>(User.USER_ORGANIZ_List, uo => uo.FUNC_NUM == 30)))
            {
                // SSTU without live FUNC_NUM 30 rows applies without an organisation limit, so
                // granting it needs Unlimit. Leaving such an unlimited grant from the original in
                // place needs Mine.
                if (User.Rights.HasDeloRight(AbsoluteRight.SSTU) && !System.Linq.Enumerable.Any<USER_ORGANIZ_Entity>(User.USER_ORGANIZ_List, uo => uo.FUNC_NUM == 30 && uo._State != EntityStateEnum.Del))
                {
                    baseUserTestRights(UserTestRights.Unlimit);
                }
                else if (UserOrig != null && UserOrig.Rights.HasDeloRight(AbsoluteRight.SSTU) && !System.Linq.Enumerable.Any<USER_ORGANIZ_Entity>(UserOrig.USER_ORGANIZ_List, uo => uo.FUNC_NUM == 30))
                {
                    baseUserTestRights(UserTestRights.Mine);
                }
                // A limited signed-in user must cover the departments linked to the affected
                // organisations. This applies when the edited user is outside their area, or
                // whenever the user holds SSTU.
                if (!IAmNotLimited && (!IsMyUser || User.Rights.HasDeloRight(AbsoluteRight.SSTU)))
                {
                    // When the SSTU flag itself flipped, all FUNC_NUM 30 rows are checked whatever
                    // their state.
                    var parentChanged = (User._State == EntityStateEnum.Add && User.Rights.HasDeloRight(AbsoluteRight.SSTU)) || !(User.Rights.HasDeloRight(AbsoluteRight.SSTU) == UserOrig.Rights.HasDeloRight(AbsoluteRight.SSTU));
                    // Otherwise only changed rows are taken, and deletions are skipped for one's
                    // own users. Duplicate DUEs are removed before querying.
                    var dues = System.Linq.Enumerable.Distinct<string>(User.USER_ORGANIZ_List.Where(uo => uo.FUNC_NUM == 30 && (parentChanged || uo._State != EntityStateEnum.None && (!IsMyUser || uo._State != EntityStateEnum.Del))).Select(uo => uo.DUE));
                    var dep_query = new Briraria.Delo.Common.Query<DEPARTMENT_Entity>();
                    // The department search runs only when at least one DUE was collected.
                    if (System.Linq.Enumerable.Any(dues))
                    {
                        // All DUEs go into one criterion joined by '|'. Every department the
                        // search returns must lie within the signed-in user's Users scope.
                        dep_query.SetCriterion(e => e.DUE_LINK_ORGANIZ, string.Join('|', dues));
                        foreach (var d in dep_query.Search())
                        {
                            if (!ContextUserRights.HasTechRightFor(TechRight.Users, d.DEPARTMENT_DUE))
                            {
                                throw Briraria.Delo.Common.LogicTrace.Err("Недостаточно прав на подразделение для изменения абсолютных прав.");
                            }
                        }
                    }
                }
            }


            // Checks external login rows within this user: keys, required type and ID, and no two
            // live rows with the same type and ID. Save repeats the duplicate check against the
            // database.
            foreach (USER_AUTH_EXTERNAL_ID_Entity a in User.USER_AUTH_EXTERNAL_ID_List.Where(e => e._State != EntityStateEnum.None))
            {
                ValidateChildKeys(User, a, "Идентификаторы внешних провайдеров", "ISN_EXTERNAL_ID", "ISN_LCLASSIF");
                if (a._State != EntityStateEnum.Del)
                {
                    Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(a["EXTERNAL_TYPE"], "Тип идентификатора", "Идентификаторы внешних провайдеров");
                    Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(a["EXTERNAL_ID"], "ID идентификатора", "Идентификаторы внешних провайдеров");
                    // ReferenceEquals keeps a row from matching itself. Deleted rows are ignored,
                    // so a pair can be removed and re-added in one change.
                    if (System.Linq.Enumerable.Any(User.USER_AUTH_EXTERNAL_ID_List, e => !object.ReferenceEquals(e, a) && e._State != EntityStateEnum.Del && e.EXTERNAL_ID == a.EXTERNAL_ID && e.EXTERNAL_TYPE == a.EXTERNAL_TYPE))
                    {
                        throw Briraria.Delo.Common.AppTrace.Err("Дублирование записей" + Briraria.Delo.Common.EntityTRIT.VRekvizite("Идентификаторы внешних провайдеров") + ".");
                    }
                }
            }
            // The MineInCB check is done once, at the first changed card with a DUE. Each such
            // card must then be within the signed-in user's scope.
            var test_user_right = true;
            foreach (var c in System.Linq.Enumerable.Where(User.USERCARD_List, uc => !string.IsNullOrEmpty(uc.DUE) && HasChanged(uc)))
            {
                if (test_user_right)
                {
                    baseUserTestRights(UserTestRights.MineInCB);
                    test_user_right = false;
                }
                if (!ContextUser.Rights.HasTechRightFor(TechRight.Users, c.DUE))
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования прав на данную картотеку.");
                }
            }
            // Editing the parameter, request, view, text-control or certificate lists of another
            // user needs the Admin right, the Users tech right and scope over the user's
            // TECH_DUE_DEP. Users may edit their own lists freely.
            if (ContextUser.ISN_LCLASSIF != User.ISN_LCLASSIF)
            {
                if (HasChanged(User.USER_PARMS_List) || HasChanged(User.USER_REQUEST_List) || HasChanged(User.USER_VIEW_List) || HasChanged(User.STTEXT_CONTROL_List) || HasChanged(User.USER_CERTIFICATE_List))
                {
                    if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
                    {
                        throw Briraria.Delo.Common.LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования реквизитов другого пользователя.");
                    }
                    if (!ContextUser.Rights.HasTechRight(TechRight.Users))
                    {
                        throw Briraria.Delo.Common.LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования реквизитов другого пользователя.");
                    }

                    if (!ContextUser.Rights.HasTechRightFor(TechRight.Users, User.TECH_DUE_DEP))
                    {
                        throw Briraria.Delo.Common.LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования реквизитов данного пользователя.");
                    }
                }
            }
        }

        // Setting a password for someone else, or for oneself while ChangePass is off, needs Mine.
        // The suffix is added to the error text.
        if (Trule.SetPassword && (ContextUser.ISN_LCLASSIF != User.ISN_LCLASSIF || !SysContext.Current.SYS_PARMS.SystemParms.ChangePass))
        {
            baseUserTestRights(UserTestRights.Mine, " для редактирования пароля");
        }
    }

    /// <summary>
    /// Checks a rights string only on added or updated entities whose field changed; null or empty
    /// values pass. The first length characters must match regex, and anything beyond must be '0'
    /// or space. For example, with length 12 and Mask_01, "10100000000001" splits into
    /// "101000000000" and "01", and fails on the tail.
    /// </summary>
    protected void ValidateRightsString(EntityBase entity, string fieldName, string valueName, string childName, int length = 0, System.Text.RegularExpressions.Regex regex = null)
    {
        if (entity.IsState(EntityStateEnum.Del, EntityStateEnum.None) || !IsFieldModified(entity, fieldName))
        {
            return;
        }
        var a = (string)entity[fieldName];
        if (string.IsNullOrEmpty(a))
        {
            return;
        }
        // With the default length 0 the prefix is empty and the whole string is treated as tail,
        // so only zeros and spaces pass.
        var c = a.Length > length ? a.Substring(0, length) : a;
        var d = a.Length > length ? a.Substring(length) : string.Empty;
        if (regex != null && !string.IsNullOrEmpty(c) && !regex.IsMatch(c))
        {
            throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"" + valueName + "\"" + Briraria.Delo.Common.EntityTRIT.VRekvizite(childName) + " содержит недопустимые символы.");
        }
        if (!string.IsNullOrEmpty(d) && !Mask_0.IsMatch(d))
        {
            throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"" + valueName + "\"" + Briraria.Delo.Common.EntityTRIT.VRekvizite(childName) + " содержит недопустимые символы.");
        }
    }

    /// <summary>
    /// The required check moves to SURNAME_PATRON, because a blank CLASSIF_NAME is allowed as the
    /// mark of a logically deleted user.
    /// </summary>
    protected override void Validate_CLASSIF_NAME()
    {
        Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(User["SURNAME_PATRON"], "Имя пользователя");
    }

    /// <summary>
    /// Blank names skip the uniqueness check, so several logically deleted users can share an empty
    /// name.
    /// </summary>
    protected override void CheckUnique_CLASSIF_NAME()
    {
        if (!string.IsNullOrWhiteSpace(User.CLASSIF_NAME))
        {
            base.CheckUnique_CLASSIF_NAME();
        }
    }

    /// <summary>
    /// Fills defaults, validates field values and rights strings, checks the department links, and
    /// rebuilds the child lists so they match the rights strings. Rows for rights that are off are
    /// dropped if new and marked Del if stored.
    /// </summary>
    public override void BeforeSave()
    {
        // On update WEIGHT is forced to the record's ISN_LCLASSIF; SaveWeight below is emptied
        // accordingly.
        if (Classif._State == EntityStateEnum.Upd)
        {
            Classif.SetVal("WEIGHT", Classif.ISN_LCLASSIF);
        }
        // Moving the associated official without touching TECH_DUE_DEP makes the department
        // follow, as the parent of the new DUE_DEP, unless the rule sets DontAdjustTechDue. This
        // runs before base.BeforeSave.
        if (!Trule.DontAdjustTechDue && User.IsState(EntityStateEnum.Upd) && IsFieldModified(User, "DUE_DEP") && !IsFieldModified(User, "TECH_DUE_DEP") && User["DUE_DEP"] != null)
        {
            User.TECH_DUE_DEP = ClassifTree.GetParentDue(User.DUE_DEP);
        }

        base.BeforeSave();

        // Defaults are set before the required checks below so that absent values do not fail
        // them.
        Briraria.Delo.Common.EntityTRIT.SetDefaultVal(User, "USERTYPE", -1);
        Briraria.Delo.Common.EntityTRIT.SetDefaultVal(User, "LOGIN_ATTEMPTS", 0);
        Briraria.Delo.Common.EntityTRIT.SetDefaultVal(User, "IS_SECUR_ADM", 0);
        Briraria.Delo.Common.EntityTRIT.SetDefaultVal(User, "UNRESTRICTED_ACCESS", 0);
        Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(User["USERTYPE"], "Тип пользователя");
        // USERTYPE must always be -1, 3 or 4. When it changes, it must also appear in
        // SUPPORTED_USER_TYPES or be -1; for example "3," yields {3, -1}, so changing to 4 fails.
        Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.USERTYPE, "Тип пользователя", null, -1, 3, 4);
        if (IsFieldModified(Classif, ClassifOrig, "USERTYPE"))
        {
            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.USERTYPE, "Тип пользователя", null, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union<object>(System.Linq.Enumerable.Select<string, object>(System.Linq.Enumerable.Where<string>(SysContext.Current.SYS_PARMS.SystemParms.SUPPORTED_USER_TYPES.Split(','), (a) => !string.IsNullOrWhiteSpace(a)), (a) => System.Convert.ToInt32(a)), new object[] { -1 })));
        }
        Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(User["LOGIN_ATTEMPTS"], "Было неудачных попыток входа");
        if (User.LOGIN_ATTEMPTS < 0)
        {
            throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Было неудачных попыток входа\" должно быть не отрицательным.");
        }

        Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(User["IS_SECUR_ADM"], "Администратор системы");
        Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.IS_SECUR_ADM, "Администратор системы", null, 0, 1);
        Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.UNRESTRICTED_ACCESS, "Отключена проверка прав", null, 0, 1);

        Briraria.Delo.Common.EntityTRIT.SetDefaultVal(User, "IS_PASSWORD", 0, (User.USERTYPE != 3));
        Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(User["IS_PASSWORD"], "Пароль задан");
        Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.IS_PASSWORD, "Пароль задан", null, 0, 1, 2);
        // IS_PASSWORD 2 may only be set by users on their own record; with no signed-in user it is
        // refused as well.
        if ((ContextUser == null || ContextUser.ISN_LCLASSIF != User.ISN_LCLASSIF) && IsFieldModified(User, "IS_PASSWORD") && User.IS_PASSWORD == 2)
        {
            throw Briraria.Delo.Common.AppTrace.Err("Неверное значение поля \"Пароль задан\" при изменении парол технологом.");
        }

        if (IsFieldModified(User, "IS_PASSWORD"))
        {
            switch (User.IS_PASSWORD)
            {
                case 1:
                    // When ChangePass is off, a user with an associated official must have a
                    // PASSWORD_DATE that is not after today.
                    if (!SysContext.Current.SYS_PARMS.SystemParms.ChangePass)
                    {
                        if (!string.IsNullOrEmpty(User.DUE_DEP) && (User.PASSWORD_DATE == null || User.PASSWORD_DATE > Briraria.Delo.Common.DbDateTime.Now.Date))
                        {
                            throw Briraria.Delo.Common.AppTrace.Err("Такое значение поля \"Дата смены пароля\" при данных системных параметрах не допустимо.");
                        }
                    }
                    break;
                case 2:
                    if (ContextUser != null && User.ISN_LCLASSIF != ContextUser.ISN_LCLASSIF)
                    {
                        throw Briraria.Delo.Common.AppTrace.Err("Такое значение поля \"Пароль задан\" может задаваться лишь при изменении пароля самим пользователем.");
                    }
                    break;
            }
        }
        // DELO_RIGHTS allows '2'; the other strings are plain 0/1 flags, each checked up to its
        // computed length.
        ValidateRightsString(User, "AV_SYSTEMS", "Доступные системы", null, AV_SYSTEMS_MAX_LENGTH, Mask_01);
        ValidateRightsString(User, "DELO_RIGHTS", "Права в ДЕЛЕ абсолютные", null, DELO_RIGHTS_MAX_LENGTH, Mask_012);
        ValidateRightsString(User, "TECH_RIGHTS", "Справочники доступные системному технологу", null, TECH_RIGHTS_MAX_LENGTH, Mask_01);
        // A stored user with IS_SECUR_ADM 1 cannot have the first TECH_RIGHTS position set to
        // anything but '0' or space.
        if (User.ISN_LCLASSIF != 0L && User.IS_SECUR_ADM == 1 && !string.IsNullOrWhiteSpace(User.TECH_RIGHTS) && User.TECH_RIGHTS[0] != '0' && User.TECH_RIGHTS[0] != ' ')
        {
            throw Briraria.Delo.Common.LogicTrace.Err("Пользователь не может одновременно обладать правами \"Администратора системы\" и \"Системного технолога\" с доступом к справочнику \"Пользователи\".");
        }
        ValidateRightsString(User, "STREAM_SCAN_RIGHTS", "Права в поточном сканировании", null, STREAM_SCAN_RIGHTS_MAX_LENGTH, Mask_01);
        ValidateRightsString(User, "ARCHIVE_RIGTHS", "Права в архиве", null, ARCHIVE_RIGTHS_MAX_LENGTH, Mask_01);

        // A blank name marks a logically deleted user, which must have no ORACLE_ID, DELETED 1,
        // IS_PASSWORD 0, and rights strings made only of '0'.
        if (User["CLASSIF_NAME"] == null || string.IsNullOrWhiteSpace(User.CLASSIF_NAME))
        {
            if (!string.IsNullOrEmpty(User.ORACLE_ID))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Идентификатор СУБД\" у удалённого пользователя должно быть пустым.");
            }
            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.DELETED, "Признак логического удаления", null, 1);
            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(User.IS_PASSWORD, "Пароль задан", null, 0);
            if (!string.IsNullOrEmpty(User.AV_SYSTEMS) && !Mask_0.IsMatch(User.AV_SYSTEMS))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Доступные системы\" у удалённого пользователя может содержать лишь символы \"0\".");
            }
            if (!string.IsNullOrEmpty(User.DELO_RIGHTS) && !Mask_0.IsMatch(User.DELO_RIGHTS))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Права в ДЕЛЕ абсолютные\" у удалённого пользователя может содержать лишь символы \"0\".");
            }
            if (!string.IsNullOrEmpty(User.TECH_RIGHTS) && !Mask_0.IsMatch(User.TECH_RIGHTS))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Справочники доступные системному технологу\" у удалённого пользователя может содержать лишь символы \"0\".");
            }
            if (!string.IsNullOrEmpty(User.STREAM_SCAN_RIGHTS) && !Mask_0.IsMatch(User.STREAM_SCAN_RIGHTS))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Права в поточном сканировании\" у удалённого пользователя может содержать лишь символы \"0\".");
            }
            if (!string.IsNullOrEmpty(User.ARCHIVE_RIGTHS) && !Mask_0.IsMatch(User.ARCHIVE_RIGTHS))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Права в архиве\" у удалённого пользователя может содержать лишь символы \"0\".");
            }
        }
        else if (User.USERTYPE == -1)
        {
            // A user of type -1 may not be given an ORACLE_ID; a value that is merely left over
            // from before is cleared without error.
            if (!string.IsNullOrEmpty(User.ORACLE_ID))
            {
                if (IsFieldModified(User, UserOrig, "ORACLE_ID"))
                {
                    throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Идентификатор СУБД\" у пользователя без права входа в систему должно быть пустым.");
                }
                User.ORACLE_ID = null;
            }
        }
        else
        {
            // If ORACLE_ID is empty or was not changed, a new or renamed user gets CLASSIF_NAME
            // copied into it. Renaming "user1" to "user2" therefore sets ORACLE_ID to "user2"
            // unless ORACLE_ID was edited in the same change.
            if (User["ORACLE_ID"] == null || string.IsNullOrEmpty(User.ORACLE_ID) || !IsFieldModified(User, UserOrig, "ORACLE_ID"))
            {
                if (User.IsState(EntityStateEnum.Add) || IsFieldModified(User, UserOrig, "CLASSIF_NAME"))
                {
                    User.ORACLE_ID = User.CLASSIF_NAME;
                }
            }
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(User["ORACLE_ID"], "Идентификатор СУБД");
        }

        if (User.IsState(EntityStateEnum.Add, EntityStateEnum.Upd))
        {
            var hasNote = false;
            var tech_dep_ent = User.TECH_DEP_Ref;
            // A changed department must resolve to an entity whose IS_NODE is 0. NOTE then takes
            // that department's name unless NOTE was edited in the same change, and NOTE is
            // cleared when the department is removed.
            if (IsFieldModified(User, "TECH_DUE_DEP"))
            {
                hasNote = true;
                DEPARTMENT_Entity tech_dep = null;
                if (tech_dep_ent != null)
                {
                    // The entity from TIL is used first; the reference's own Entity is the
                    // fallback.
                    tech_dep = (TIL.GetEntity<DEPARTMENT_Entity>(tech_dep_ent) ?? tech_dep_ent.Entity);
                    if (tech_dep == null)
                    {
                        throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Подразделение\" должно ссылаться на существующий элемент справочника.");
                    }
                    if (tech_dep.IS_NODE != 0)
                    {
                        throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Подразделение\" должно ссылаться на вершину.");
                    }
                }
                if (!(IsFieldModified(User, "NOTE") || User.IsDirty("NOTE")))
                {
                    if (tech_dep == null)
                    {
                        User.SetVal("NOTE", null);
                    }
                    else
                    {
                        User.NOTE = tech_dep.CLASSIF_NAME;
                    }
                }
            }
            var dep_ref = User.DEP_Ref;
            // A changed associated official must resolve to an entity whose IS_NODE is 1.
            if (dep_ref != null && IsFieldModified(User, "DUE_DEP"))
            {
                hasNote = true;
                var dep = (TIL.GetEntity<DEPARTMENT_Entity>(dep_ref) ?? dep_ref.Entity);
                if (dep == null)
                {
                    throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Ассоциированное ДЛ\" должно ссылаться на существующий элемент справочника.");
                }
                if (dep.IS_NODE != 1)
                {
                    throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Ассоциированное ДЛ\" должно ссылаться на лист.");
                }
            }
            // When either link changed, the official's DUE must contain the department's DUE; for
            // example "0.2.5." contains "0.2.".
            if (hasNote && tech_dep_ent != null && dep_ref != null && !dep_ref.DUE.Contains(tech_dep_ent.DUE))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Значение поля \"Ассоциированное ДЛ\" должно соответствовать значению поля \"Подразделение\".");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USERCARD_List))
        {
            Validate_USERCARDS();
        }
        // Validate_USER_TECH also runs on every add or update of the user, because TECH_RIGHTS
        // alone decides which USER_TECH rows must exist.
        if (User.IsState(EntityStateEnum.Add, EntityStateEnum.Upd) || HasChanged(User.USER_TECH_List))
        {
            Validate_USER_TECH();
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USERSECUR_List))
        {
            foreach (USERSECUR_Entity cs in User.USERSECUR_List)
            {
                ValidateChildKeys(User, cs, "Грифы доступа пользователя к РК/РКПД", null, "ISN_LCLASSIF");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(cs["SECURLEVEL"], "Внутренний код грифа доступа", "Грифы доступа пользователя к РК/РКПД");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USER_FILESECUR_List))
        {
            foreach (USER_FILESECUR_Entity fs in User.USER_FILESECUR_List)
            {
                ValidateChildKeys(User, fs, "Грифы доступа пользователя к файлам", null, "ISN_LCLASSIF");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(fs["SECURLEVEL"], "Внутренний код грифа доступа", "Грифы доступа пользователя к файлам");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USER_DOCGROUP_ACCESS_List))
        {
            foreach (USER_DOCGROUP_ACCESS_Entity dga in User.USER_DOCGROUP_ACCESS_List)
            {
                ValidateChildKeys(User, dga, "Доступ пользователей к группам документов", null, "ISN_LCLASSIF");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(dga["DUE"], "Внутренний код DUE группы документов", "Доступ пользователей к группам документов");
                Briraria.Delo.Common.EntityTRIT.SetDefaultVal(dga, "ALLOWED", 0);
            }
        }
        // Brings USERDEP rows in line with DELO_RIGHTS. Rows for rights the user does not hold are
        // dropped if new and marked Del otherwise, even if unchanged. Live function 3 rows get an
        // ALLOWED flag of 0 or 1. A root row is refused for rights outside _absoluteRightAllCbx.
        if (User._State == EntityStateEnum.Add || IsFieldModified(User, UserOrig, "DELO_RIGHTS") || HasChanged(User.USERDEP_List))
        {
            // Turned into an object array because ValidateValueEnum takes its allowed values as
            // objects.
            var absoluteRightsEmums = Enum.GetValues(typeof(AbsoluteRight)).Cast<int>().ToArray();
            var absoluteRightsEnums = System.Linq.Enumerable.ToArray<object>(absoluteRightsEmums.Cast<object>());
            // Iterates backwards so RemoveAt does not shift rows that have not been visited yet.
            for (var i = User.USERDEP_List.Count - 1; i >= 0; i--)
            {
                var ud = User.USERDEP_List[i];
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ud["FUNC_NUM"], "Код функции", "Перечни ДЛ для абсолютных прав");
                if (ud.IsState(EntityStateEnum.Add, EntityStateEnum.Upd))
                {
                    Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ud.FUNC_NUM, "Код функции", "Перечни ДЛ для абсолютных прав", absoluteRightsEnums);
                }
                if (!User.Rights.HasDeloRight((AbsoluteRight)ud.FUNC_NUM))
                {
                    if (ud._State == EntityStateEnum.Add)
                    {
                        User.USERDEP_List.RemoveAt(i);
                    }
                    else
                    {
                        ud._State = EntityStateEnum.Del;
                    }
                }
                else if (ud._State != EntityStateEnum.None)
                {
                    // Unchanged rows for held rights are skipped; deletions still get the key and
                    // DUE checks.
                    ValidateChildKeys(User, ud, "Перечни ДЛ для абсолютных прав", null, "ISN_LCLASSIF");
                    Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ud["DUE"], "Код DUE подразделения", "Перечни ДЛ для абсолютных прав");
                    if (ud._State != EntityStateEnum.Del)
                    {
                        if (ud.FUNC_NUM == 3)
                        {
                            Briraria.Delo.Common.EntityTRIT.SetDefaultVal(ud, "ALLOWED", 0, true);
                            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ud["ALLOWED"], "Флаг", "Перечни ДЛ для абсолютных прав");
                            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ud["ALLOWED"], "Флаг", "Перечни ДЛ для абсолютных прав", 0, 1);
                        }
                        else if (!System.Linq.Enumerable.Contains(_absoluteRightAllCbx, ud.FUNC_NUM) && ud.DUE == "0.")
                        {
                            throw Briraria.Delo.Common.AppTrace.Err("Нельзя задавать корневую вершину для некоторых прав в реквизите \"Перечни ДЛ для абсолютных прав\".");
                        }
                    }
                }
            }
        }
        // Same normalisation for USER_ORGANIZ, without the root restriction. Rows that were just
        // marked Del fall through and still get the key and DUE checks.
        if (User._State == EntityStateEnum.Add || IsFieldModified(User, UserOrig, "DELO_RIGHTS") || HasChanged(User.USER_ORGANIZ_List))
        {
            var absoluteRightsEmums = Enum.GetValues(typeof(AbsoluteRight)).Cast<int>().ToArray();
            var absoluteRightsEnums = System.Linq.Enumerable.ToArray<object>(absoluteRightsEmums.Cast<object>());
            for (var i = User.USER_ORGANIZ_List.Count - 1; i >= 0; i--)
            {
                var uo = User.USER_ORGANIZ_List[i];
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(uo["FUNC_NUM"], "Код функции", "Права ведения внешних резолюций для организаций");
                if (uo.IsState(EntityStateEnum.Add, EntityStateEnum.Upd))
                {
                    Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(uo.FUNC_NUM, "Код функции", "Права ведения внешних резолюций для организаций", absoluteRightsEnums);
                }
                if (!User.Rights.HasDeloRight((AbsoluteRight)uo.FUNC_NUM))
                {
                    if (uo._State == EntityStateEnum.Add)
                    {
                        User.USER_ORGANIZ_List.RemoveAt(i);
                    }
                    else
                    {
                        uo._State = EntityStateEnum.Del;
                    }
                }
                else if (uo._State == EntityStateEnum.None)
                {
                    // Only unchanged rows for held rights skip validation.
                    continue;
                }
                ValidateChildKeys(User, uo, "Права ведения внешних резолюций для организаций", null, "ISN_LCLASSIF");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(uo["DUE"], "Код DUE организации", "Права ведения внешних резолюций для организаций");
            }
        }
        // Only AddProject has document-group restrictions here. While it is held, a root "0." row
        // is guaranteed; once it is withdrawn, all of its rows are removed or marked Del.
        if (User._State == EntityStateEnum.Add || IsFieldModified(User, UserOrig, "DELO_RIGHTS") || HasChanged(User.USER_RIGHT_DOCGROUP_List))
        {
            AbsoluteRight[] absoluteRights = new[] { AbsoluteRight.AddProject };
            var absoluteRightsCorrect = new System.Collections.Generic.List<int>(absoluteRights.Length);
            foreach (var right in absoluteRights)
            {
                var has_right = User.Rights.HasDeloRight(right);
                // The new root row is given FUNC_NUM and DUE only; the loop below sets ALLOWED to
                // its default of 0.
                if (has_right && !User.USER_RIGHT_DOCGROUP_List.Exists(e => e.FUNC_NUM == (int)right && e.DUE == "0."))
                {
                    User.USER_RIGHT_DOCGROUP_List.Add(new USER_RIGHT_DOCGROUP_Entity()
                    {
                        DUE = "0.",
                        FUNC_NUM = (int)right
                    });
                }
                else if (!has_right)
                {
                    // Rights that are not held are gathered so the loop below can strip their
                    // rows.
                    absoluteRightsCorrect.Add((int)right);
                }
            }
            var absoluteRightsEmums = System.Linq.Enumerable.ToArray(absoluteRights.Cast<int>());
            var absoluteRightsEnums = System.Linq.Enumerable.ToArray<object>(absoluteRightsEmums.Cast<object>());
            // Runs backwards for the same RemoveAt reason as the USERDEP loop. Every row's
            // FUNC_NUM must be one of the listed rights.
            for (var i = User.USER_RIGHT_DOCGROUP_List.Count - 1; i >= 0; i--)
            {
                var rdg = User.USER_RIGHT_DOCGROUP_List[i];
                ValidateChildKeys(User, rdg, "Ограничения прав пользователей по группам документов", null, "ISN_LCLASSIF");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(rdg["FUNC_NUM"], "Код функции", "Ограничения прав пользователей по группам документов");
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(rdg.FUNC_NUM, "Код функции", "Ограничения прав пользователей по группам документов", absoluteRightsEnums);
                Briraria.Delo.Common.EntityTRIT.SetDefaultVal(rdg, "ALLOWED", 0);
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(rdg["ALLOWED"], "Флаг", "Ограничения прав пользователей по группам документов", 0, 1);
                if (absoluteRightsCorrect.Contains(rdg.FUNC_NUM))
                {
                    if (rdg._State == EntityStateEnum.Add)
                    {
                        User.USER_RIGHT_DOCGROUP_List.RemoveAt(i);
                    }
                    else
                    {
                        rdg._State = EntityStateEnum.Del;
                    }
                }
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USER_CERTIFICATE_List))
        {
            foreach (USER_CERTIFICATE_Entity cert in User.USER_CERTIFICATE_List)
            {
                ValidateChildKeys(User, cert, "Сертификаты пользователей", null, "ISN_USER");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USER_REQUEST_List))
        {
            foreach (USER_REQUEST_Entity wur in User.USER_REQUEST_List.Where(wur => !wur.IsState(EntityStateEnum.None)))
            {
                ValidateChildKeys(User, wur, "Сохраненные запросы", null, "ISN_USER");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(wur["ISN_REQUEST"], "Код запроса", "Сохраненные запросы");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(wur["WEIGHT"], "Вес", "Сохраненные запросы");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USER_VIEW_List))
        {
            foreach (USER_VIEW_Entity wuv in User.USER_VIEW_List.Where(wuv => !wuv.IsState(EntityStateEnum.None)))
            {
                ValidateChildKeys(User, wuv, "Представление списка", null, "ISN_USER");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(wuv["ISN_VIEW"], "Код представления", "Представление списка");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.NTFY_USER_EMAIL_List))
        {
            foreach (NTFY_USER_EMAIL_Entity nn in User.NTFY_USER_EMAIL_List.Where(nn => !nn.IsState(EntityStateEnum.None)))
            {
                ValidateChildKeys(User, nn, "Представление списка", "ISN_NTFY_USER_EMAIL", "ISN_USER");
            }
        }
        if (User._State == EntityStateEnum.Add || HasChanged(User.USER_SRCH_GROUP_List))
        {
            foreach (USER_SRCH_GROUP_Entity ussg in User.USER_SRCH_GROUP_List)
            {
                ValidateChildKeys(User, ussg, "Настройка доступа к отчетам", null, "ISN_USER");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ussg.ISN_GROUP, "Внутренний код отчёта", "Настройка доступа к отчетам", 0);
            }
        }
        // Parameter rows are validated on every save, not only when the list changed.
        foreach (USER_PARMS_Entity up in User.USER_PARMS_List)
        {
            ValidateChildKeys(User, up, "Парметры пользователя", null, "ISN_USER_OWNER");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(up["ISN_USER_OWNER"], "Внутренний код пользователя", "Парметры пользователя");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(up.PARM_NAME, "Имя параметра", "Парметры пользователя");
        }

        // Switching an existing user to type -1 marks every external login row Del, and the loop
        // then validates them as deletions.
        var allLoginTypeExternal = User._State == EntityStateEnum.Upd && User.USERTYPE == -1 && UserOrig.USERTYPE != -1;
        foreach (USER_AUTH_EXTERNAL_ID_Entity extId in User.USER_AUTH_EXTERNAL_ID_List)
        {
            if (allLoginTypeExternal)
            {
                extId._State = EntityStateEnum.Del;
            }
            if (extId._State != EntityStateEnum.None)
            {
                ValidateChildKeys(User, extId, "Внешняя аутентификация пользователя", "ISN_EXTERNAL_ID", "ISN_LCLASSIF");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(extId["EXTERNAL_TYPE"], "Тип идентификатора внешней аутентификации", "Внешняя аутентификация пользователя");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(extId["EXTERNAL_ID"], "Идентификатор УЗ провайдера аутентификации", "Внешняя аутентификация пользователя");
            }
        }
        // Disabling the rights check is refused for a user with the DeloWeb or Competitive option
        // who also has an associated official or a live non-empty CATEGORY parameter.
        if (User.UNRESTRICTED_ACCESS == 1 && (User.Rights.HasOption(DeloOption.DeloWeb) || User.Rights.HasOption(DeloOption.Competitive)) && (!string.IsNullOrEmpty(User.DUE_DEP) || System.Linq.Enumerable.Any(User.USER_PARMS_List, p => p.PARM_NAME == "CATEGORY" && p._State != EntityStateEnum.Del && !string.IsNullOrEmpty(p.PARM_VALUE))))
        {
            throw Briraria.Delo.Common.LogicTrace.Err("Отключена проверка прав может быть лишь у пользователя без опции \"Дело\" или техничеcкого пользователя без роли.");
        }
    }

    /// <summary>
    /// Maps a technologist function number to the CLASSIF_ID stored on the root USER_TECH row that
    /// Validate_USER_TECH creates. Any number not listed gives 0.
    /// </summary>
    private int GetClsID(int func_num)
    {
        var clsID = 0;
        switch (func_num)
        {
            case 8:
                clsID = 107;
                break;
            case 9:
                clsID = 105;
                break;
            case 10:
                clsID = 104;
                break;
            case 14:
                clsID = 119;
                break;
            case 18:
                clsID = 120;
                break;
        }
        return clsID;
    }

    /// <summary>
    /// Without the Admin right, every USER_TECH row is removed or marked Del and nothing more is
    /// checked. Otherwise each position of TECH_RIGHTS that belongs to UserTechListCheck is synced
    /// with its rows, and then all rows are validated.
    /// </summary>
    private void Validate_USER_TECH()
    {
        if (!User.Rights.HasAdmin && System.Linq.Enumerable.Any<USER_TECH_Entity>(User.USER_TECH_List))
        {
            foreach (USER_TECH_Entity ut in new System.Collections.Generic.List<USER_TECH_Entity>(User.USER_TECH_List))
            {
                if (ut._State == EntityStateEnum.Add)
                {
                    User.USER_TECH_List.Remove(ut);
                }
                else if (ut._State != EntityStateEnum.Del)
                {
                    ut._State = EntityStateEnum.Del;
                }
            }
            return;
        }
        else
        {
            // The loop length also covers rows whose FUNC_NUM lies past the end of the string. For
            // example, a 5-character TECH_RIGHTS with a row of FUNC_NUM 7 gives 7, so position 6
            // is visited and that row is dropped if 7 is a checked right.
            var num = Math.Max(User.TECH_RIGHTS == null ? 0 : User.TECH_RIGHTS.Length, User.USER_TECH_List == null || !System.Linq.Enumerable.Any(User.USER_TECH_List) ? 0 : User.USER_TECH_List.Max((ut) => ut.FUNC_NUM));
            for (var i = 0; i < num; i++)
            {
                // Position i stands for the right with value i+1, so a '1' at index 1 concerns
                // FUNC_NUM 2.
                if (UserTechListCheck.Exists((utl) => (int)utl - 1 == i))
                {
                    if (User.TECH_RIGHTS != null && User.TECH_RIGHTS.Length > i && User.TECH_RIGHTS[i] == '1')
                    {
                        // Position 0 never gets an automatic root row. Other positions get one
                        // only when no root row exists yet.
                        if (i > 0 && !System.Linq.Enumerable.Any<USER_TECH_Entity>(User.USER_TECH_List, (utl) => utl.FUNC_NUM - 1 == i && utl.DUE == "0."))
                        {
                            // ALLOWED is 1 when there are no department rows for the function, and
                            // 0 when department rows already list the exceptions.
                            User.USER_TECH_List.Add(new USER_TECH_Entity()
                            {
                                ISN_LCLASSIF = User.ISN_LCLASSIF,
                                FUNC_NUM = i + 1,
                                DUE = "0.",
                                ALLOWED = !User.USER_TECH_List.Exists((utl) => utl.FUNC_NUM - 1 == i && utl.DUE != "0.") ? 1 : 0,
                                CLASSIF_ID = GetClsID(i + 1)
                            });
                        }
                    }
                    else
                    {
                        // A position that is not '1' loses its rows: new ones are dropped and
                        // stored ones marked Del. ToList lets the list be changed while iterating.
                        foreach (USER_TECH_Entity ut in User.USER_TECH_List.Where((utl) => utl.FUNC_NUM - 1 == i).ToList<USER_TECH_Entity>())
                        {
                            if (ut.IsState(EntityStateEnum.Add))
                            {
                                User.USER_TECH_List.Remove(ut);
                            }
                            else
                            {
                                ut._State = EntityStateEnum.Del;
                            }
                        }
                    }
                }
            }
        }
        foreach (USER_TECH_Entity ut in User.USER_TECH_List)
        {
            ValidateChildKeys(User, ut, "Права системного технолога в справочниках", null, "ISN_LCLASSIF");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ut.DUE, "Внутренний код DUE", "Права системного технолога в справочниках");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ut, "FUNC_NUM", "Номер функции технолога в справочниках");
            // Rejects rows for functions outside UserTechListCheck, including any that the sync
            // loop did not remove.
            if (!UserTechListCheck.Exists((utl) => (int)utl == ut.FUNC_NUM))
            {
                throw Briraria.Delo.Common.AppTrace.Err("Неверное значение поля \"Номер функции технолога в справочниках\"" + Briraria.Delo.Common.EntityTRIT.VRekvizite("Права системного технолога в справочниках") + ".");
            }
            Briraria.Delo.Common.EntityTRIT.SetDefaultVal(ut, "ALLOWED", 0);
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ut.ALLOWED, "Разрешение", "Права системного технолога в справочниках");
            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ut.ALLOWED, "Разрешение", "Права системного технолога в справочниках", 0, 1);
        }
    }

    /// <summary>
    /// Validates each card-rights row: keys, its DUE, and for added or updated rows HOME_CARD and
    /// FUNCLIST. The card must be an existing department with CARD_FLAG 1. Document-group rows are
    /// synced with FUNCLIST, and cabinets must belong to the card. Finally, at most one live home
    /// card is allowed.
    /// </summary>
    private void Validate_USERCARDS()
    {
        foreach (USERCARD_Entity uc in User.USERCARD_List)
        {
            ValidateChildKeys(User, uc, "Картотечные права пользователя", null, "ISN_LCLASSIF");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(uc.DUE, "Внутренний код DUE картотеки", "Картотечные права пользователя");
            if (uc.IsState(EntityStateEnum.Add, EntityStateEnum.Upd))
            {
                Briraria.Delo.Common.EntityTRIT.SetDefaultVal(uc, "HOME_CARD", 0);
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(uc["HOME_CARD"], "Признак главной картотеки", "Картотечные права пользователя", 0, 1);
                ValidateRightsString(uc, "FUNCLIST", "Перечень функций", "Картотечные права пользователя", USERCARD_FUNCLIST_MAX_LENGTH, Mask_012);
            }
            // Resolved for every card, but checked only for added or updated ones.
            DEPARTMENT_Entity dep = (TIL.GetEntity<DEPARTMENT_Entity>(uc.CARD_Ref) ?? uc.CARD_Ref.Entity);
            if (uc.IsState(EntityStateEnum.Add, EntityStateEnum.Upd))
            {
                if (dep == null)
                {
                    throw Briraria.Delo.Common.AppTrace.Err("Картотечные права пользователя ссылаются на несуществующую картотеку.");
                }
                else if (dep.CARD_FLAG != 1)
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Картотечные права пользователя ссылаются на подразделение не являющееся картотекой.");
                }
            }
            // Document-group rows may only use the card rights in testingUSERCARDSRights.
            var absoluteRightsEmums = testingUSERCARDSRights.Cast<int>().ToArray();
            var absoluteRightsEnums = System.Linq.Enumerable.ToArray<object>(absoluteRightsEmums.Cast<object>());
            foreach (USER_CARD_DOCGROUP_Entity ucdg in uc.USER_CARD_DOCGROUP_List.Where(wucdg => !wucdg.IsState(EntityStateEnum.None)))
            {
                ValidateChildKeys(uc, ucdg, "Группы документов пользователя в картотечных правах", null, "ISN_LCLASSIF", "DUE_CARD");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ucdg["FUNC_NUM"], "Номер функции", "Группы документов пользователя в картотечных правах");
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ucdg["FUNC_NUM"], "Номер функции", "Группы документов пользователя в картотечных правах", absoluteRightsEnums);
                Briraria.Delo.Common.EntityTRIT.SetDefaultVal(ucdg, "ALLOWED", 0);
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ucdg["ALLOWED"], "Разрешение", "Группы документов пользователя в картотечных правах");
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ucdg["ALLOWED"], "Разрешение", "Группы документов пользователя в картотечных правах", 0, 1);
            }
            foreach (CardRight right in testingUSERCARDSRights)
            {
                // A '0' in FUNCLIST switches the right off; '1' and '2' both keep its rows.
                if (uc.GetRight(right) == '0')
                {
                    // New rows are removed outright; stored rows are marked Del by the loop below.
                    uc.USER_CARD_DOCGROUP_List.RemoveAll((wucdg) => wucdg.FUNC_NUM == (int)right && wucdg._State == EntityStateEnum.Add);
                    foreach (USER_CARD_DOCGROUP_Entity ucdg in uc.USER_CARD_DOCGROUP_List.Where((wucdg) => wucdg.FUNC_NUM == (int)right && !wucdg.IsState(EntityStateEnum.Del)))
                    {
                        ucdg._State = EntityStateEnum.Del;
                    }
                }
                else
                {
                    // A held right always keeps a live root row, created with ALLOWED 0.
                    if (!uc.USER_CARD_DOCGROUP_List.Exists((wucdg) => wucdg.FUNC_NUM == (int)right && !wucdg.IsState(EntityStateEnum.Del) && wucdg.DUE == "0."))
                    {
                        uc.USER_CARD_DOCGROUP_List.Add(new USER_CARD_DOCGROUP_Entity()
                        {
                            DUE = "0.",
                            ISN_LCLASSIF = uc.ISN_LCLASSIF,
                            DUE_CARD = uc.DUE,
                            FUNC_NUM = (int)right,
                            ALLOWED = 0
                        });
                    }
                }
            }
            foreach (USER_CABINET_Entity ucb in uc.USER_CABINET_List.Where((wucb) => !wucb.IsState(EntityStateEnum.None)))
            {
                ValidateChildKeys(uc, ucb, "Пользователи кабинета", null, "ISN_LCLASSIF", "DEPARTMENT_DUE");
                Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(ucb["ISN_CABINET"], "Внутренний код кабинета", "Пользователи кабинета");
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ucb["HOME_CABINET"], "Признак гл. кабинета", "Пользователи кабинета", 0, 1);
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ucb["HIDE_INACCESSIBLE"], "Признак \"Скрыть недоступные\"", "Пользователи кабинета", 0, 1);
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ucb["HIDE_INACCESSIBLE_PRJ"], "Признак \"Скрыть недоступные\" для РКПД", "Пользователи кабинета", 0, 1);
                Briraria.Delo.Common.EntityTRIT.SetDefaultVal(ucb, "IS_ASSISTANT", 0);
                Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(ucb["IS_ASSISTANT"], "Является помощников владельца кабинета", "Пользователи кабинета", 0, 1);
                // The cabinet's department DUE must equal the card's DUE.
                var cabinet = (TIL.GetEntity<CABINET_Entity>(ucb.CABINET_Ref) ?? ucb.CABINET_Ref.Entity);
                var dep_2 = (TIL.GetEntity<DEPARTMENT_Entity>(cabinet.DEPARTMENT_Ref) ?? cabinet.DEPARTMENT_Ref.Entity);
                if (uc.DUE != dep_2.DEPARTMENT_DUE)
                {
                    throw Briraria.Delo.Common.AppTrace.Err("Кабинет не является кабинетом данной картотеки.");
                }
            }
        }
        // When any live card remains, exactly one of them must have HOME_CARD 1; zero or two or
        // more is an error.
        if (System.Linq.Enumerable.Any<USERCARD_Entity>(User.USERCARD_List, (uc) => !uc.IsState(new EntityStateEnum[] { EntityStateEnum.Del })))
        {
            switch (System.Linq.Enumerable.Count<USERCARD_Entity>(User.USERCARD_List, (uc) => !uc.IsState(new EntityStateEnum[] { EntityStateEnum.Del }) && uc.HOME_CARD == 1))
            {
                case 1:
                    break;
                case 0:
                    throw Briraria.Delo.Common.LogicTrace.Err("Ни одна картотека не помечена как главная.");

                default:
                    throw Briraria.Delo.Common.LogicTrace.Err("Более одной картотеки помечены как главные.");
            };
        }
    }

    /// <summary>
    /// Fixes user-parameter states and checks external logins across the database before the base
    /// save. Afterwards it deletes personal search requests of unlinked groups, checks that the
    /// official is linked to only one user, and runs the parameter, list, password and user-save
    /// commands.
    /// </summary>
    public override void Save()
    {
        var needDelLoginListType = false;
        foreach (USER_PARMS_Entity up in User.USER_PARMS_List.Where((up) => up._State != EntityStateEnum.None))
        {
            // Finds the original parameter with the same owner and name; a new user has no
            // original list, so an empty one is used.
            USER_PARMS_Entity upo = System.Linq.Enumerable.FirstOrDefault<USER_PARMS_Entity>(UserOrig?.USER_PARMS_List ?? new System.Collections.Generic.List<USER_PARMS_Entity>(), (o) => o.ISN_USER_OWNER == up.ISN_USER_OWNER && o.PARM_NAME == up.PARM_NAME);
            if (upo != null)
            {
                // For an original row whose REAL_ISN_USER_OWNER is -99, a deletion is cancelled
                // and an update is turned into an insert.
                if (up._State == EntityStateEnum.Del && upo.REAL_ISN_USER_OWNER == -99L)
                {
                    up._State = EntityStateEnum.None;
                }
                else if (up._State == EntityStateEnum.Upd && upo.REAL_ISN_USER_OWNER == -99L)
                {
                    up._State = EntityStateEnum.Add;
                }
            }
            // Becomes true when a non-empty CATEGORY parameter is being set where there was none,
            // it was empty, or it came from owner -99.
            needDelLoginListType = needDelLoginListType || (up.PARM_NAME == "CATEGORY" && !string.IsNullOrEmpty(up.PARM_VALUE) && up._State != EntityStateEnum.Del && (upo == null || upo.REAL_ISN_USER_OWNER == -99L || string.IsNullOrEmpty(upo.PARM_VALUE)));
        }
        // In that case any pending change to CLASSIF_WEB_SUGGESTION is cancelled by setting its
        // state to None.
        if (needDelLoginListType)
        {
            var lt = System.Linq.Enumerable.FirstOrDefault<USER_PARMS_Entity>(User.USER_PARMS_List, (up) => up.PARM_NAME == "CLASSIF_WEB_SUGGESTION");
            if (lt != null)
            {
                lt._State = EntityStateEnum.None;
            }
        }

        // Each added or updated external login must not match an existing type and ID pair in the
        // database; any hit throws.
        foreach (var ext in User.USER_AUTH_EXTERNAL_ID_List.Where(e => e.IsState(EntityStateEnum.Add, EntityStateEnum.Upd)))
        {
            var query = new Briraria.Delo.Common.Query<USER_AUTH_EXTERNAL_ID_Entity>(Briraria.Delo.Common.LoadMode.Simple);
            query.TextCriterion(e => e.EXTERNAL_ID, ext.EXTERNAL_ID, true);
            query.TextCriterion(e => e.EXTERNAL_TYPE, ext.EXTERNAL_TYPE, true);
            if (ext._State != EntityStateEnum.Add)
            {
                // For stored rows, an extra criterion is added on the row's own ISN_EXTERNAL_ID
                // prefixed with '^'.
                query.SetCriterion(e => e.ISN_EXTERNAL_ID, "^" + ext.ISN_EXTERNAL_ID);
            }
            query.Search();
            if (query.SA.TotalRecords > 0)
            {
                throw Briraria.Delo.Common.AppTrace.Err("Внешняя авторизация с такими параметрами уже зарегистрирована в системе.");
            }
        }

        // Computed before base.Save. It starts from search groups being unlinked from the user
        // that are not ALLOWED_FOR_ALL, loads their items' requests for editing and keeps those
        // with PERSONAL 1.
        var srch_requests = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where<SRCH_REQUEST_Entity>(Briraria.Delo.Common.EntityHelper.Load<SRCH_REQUEST_Entity>((System.Collections.Generic.IEnumerable<Briraria.Delo.Common.EntityBaseRef>)System.Linq.Enumerable.Select<SRCH_GROUP_ITEM_Entity, SRCH_REQUEST_Ref>(System.Linq.Enumerable.SelectMany<SRCH_GROUP_Entity,SRCH_GROUP_ITEM_Entity>(System.Linq.Enumerable.Where<SRCH_GROUP_Entity>(Briraria.Delo.Common.EntityHelper.Load<SRCH_GROUP_Entity>((System.Collections.Generic.IEnumerable<Briraria.Delo.Common.EntityBaseRef>)System.Linq.Enumerable.Select<USER_SRCH_GROUP_Entity,SRCH_GROUP_Ref>(System.Linq.Enumerable.Where<USER_SRCH_GROUP_Entity>((System.Collections.Generic.IEnumerable<USER_SRCH_GROUP_Entity>)User.USER_SRCH_GROUP_List, (USER_SRCH_GROUP_Entity a) => a._State == EntityStateEnum.Del), (USER_SRCH_GROUP_Entity a) => a.SRCH_GROUP_Ref)), (SRCH_GROUP_Entity a) => a.ALLOWED_FOR_ALL == 0), (SRCH_GROUP_Entity a) => a.SRCH_GROUP_ITEM_List), (SRCH_GROUP_ITEM_Entity a) => a.SRCH_REQUEST_Ref), LoadOptions.ForEdit), (SRCH_REQUEST_Entity a) => a.PERSONAL == 1));
        // The requests are deleted afterwards in a separate Changes batch.
        base.Save();
        if (srch_requests != null)
        {
            var chSR = new Changes();
            srch_requests.ForEach((SRCH_REQUEST_Entity s) =>
            {
                s._State = EntityStateEnum.Del;
                chSR.Put(s);
            });
            chSR.Save();
        }
        // Run after the save, so the query also sees this user; more than one user with the same
        // DUE_DEP is an error.
        if (User.DUE_DEP != null && IsFieldModified(User, "DUE_DEP"))
        {
            Briraria.Delo.Common.Query<USER_CL_Entity> ch = new Briraria.Delo.Common.Query<USER_CL_Entity>(Briraria.Delo.Common.LoadMode.Value);
            ch.SetCriterion((ca => ca.DUE_DEP), User.DUE_DEP);
            ch.Search();
            if (ch.SA.TotalRecords > 1)
            {
                throw Briraria.Delo.Common.AppTrace.Err("Данное ДЛ уже ассоциировано с другим пользователем системы");
            }
        }
        // Default parameters are copied only when the user has no parameter rows of its own.
        if (!System.Linq.Enumerable.Any<USER_PARMS_Entity>(User.USER_PARMS_List))
        {
            // A new user gets the copy at once, unless the signed-in user has tech admin type 1;
            // with no signed-in user, 0 is passed as the first argument.
            if (User._State == EntityStateEnum.Add)
            {
                if (ContextUser == null)
                {
                    Briraria.Delo.Common.WorkContext.Current.Head.Execute("copyuserparm", 0, -99L, User.ISN_LCLASSIF, 2);
                }
                else if (ContextUser.Rights.TechAdminType != 1)
                {
                    Briraria.Delo.Common.WorkContext.Current.Head.Execute("copyuserparm", ContextUser.ISN_LCLASSIF, -99L, User.ISN_LCLASSIF, 2);
                }
            }
            else if (ContextUser != null && ContextUser.Rights.TechAdminType == 1 && IsFieldModified(User, "IS_PASSWORD") && UserOrig.IS_PASSWORD == 0 && !string.IsNullOrWhiteSpace(User.CLASSIF_NAME))
            {
                // For tech admin type 1 the copy happens instead when a named user's IS_PASSWORD
                // first moves off 0.
                Briraria.Delo.Common.WorkContext.Current.Head.Execute("copyuserparm", ContextUser.ISN_LCLASSIF, -99L, User.ISN_LCLASSIF, 2);
            }
        }
        // Runs only for new users, after the record has been saved and has its ISN_LCLASSIF.
        if (User._State == EntityStateEnum.Add)
        {
            Briraria.Delo.Common.WorkContext.Current.Head.Execute("USER_LISTS_Entity$CopyToNewUser", User.ISN_LCLASSIF);
        }
        if (Trule.SetPassword)
        {
            string pwdHash = null;
            // A non-empty password is allowed only for USERTYPE 3 and is stored as a hash; an
            // empty one passes a null hash.
            if (!string.IsNullOrEmpty(Trule.NewPassword))
            {
                if (User.USERTYPE != 3)
                {
                    throw Briraria.Delo.Common.LogicTrace.Err("Пароль можно задать только для пользователей с веб-авторизацией.");
                }
                pwdHash = Briraria.Delo.Utils.PasswordHashHelper.NewDbHash(Trule.NewPassword);
            }
            Briraria.Delo.Common.WorkContext.Current.Head.Execute("SetUserPwdHash", User.ISN_LCLASSIF, pwdHash);
        }
        // Runs on every save as the final step.
        Briraria.Delo.Common.WorkContext.Current.Head.Execute("user_save", User.ISN_LCLASSIF);
    }

    /// <summary>
    /// UFOLDER entities are left out of the entities the base class saves.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Briraria.Delo.Common.EntityBase> EntitiesForSave(Briraria.Delo.Common.EntityBase entity)
    {
        return System.Linq.Enumerable.Where(base.EntitiesForSave(entity), (e) => !(e is UFOLDER_Entity));
    }

    /// <summary>
    /// Empty, so the base weight handling does nothing; for updates, BeforeSave has already set
    /// WEIGHT to ISN_LCLASSIF.
    /// </summary>
    protected override void SaveWeight()
    {
    }
}
