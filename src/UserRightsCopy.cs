/*
 * Copies chosen rights and settings from one donor user onto target users, or resets rights on
 * them. The constructor fills the shared context _cc. RunCopy loads the donor and editable
 * targets, then runs one step per flag character of the rights string; RunReset loads only the
 * targets. Most steps mark every row of a child list Deleted, revive and update rows matching a
 * donor row, and add missing ones as Created. Many steps depend on the current user's tech rights,
 * for all users or for one DUE. Rows loaded apart from users are queued by their step, and users
 * are queued and saved last unless noSave is set.
 */
using System.Linq.Expressions;
using Briraria.Delo.Common;
using Briraria.Delo.Utils;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api;

/// <summary>
/// Класс для копирования прав в БД Дело
/// </summary>
public class UserRightsCopy
{
    /// <summary>
    /// Cache for the CB_FUNCTIONS system option. Null means it has not been read yet.
    /// </summary>
    private bool? _isCB;
    /// <summary>
    /// Reads the option on first access and stores it in _isCB. Later reads on the same instance
    /// reuse that value and do not ask SysContext again.
    /// </summary>
    private bool isCB => _isCB ??= SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");

    /// <summary>
    /// Donor rights that are also held per department as USERDEP rows. InitialLoaders uses them,
    /// plus SendRegistry, to choose which donor department rows to copy. CalcDeloRights turns them
    /// into zero-based positions, which it clears for targets without a department.
    /// </summary>
    private static readonly AbsoluteRight[] _depCbx =
    [
        AbsoluteRight.AddResolution,
        AbsoluteRight.AddResolutionProject,
        AbsoluteRight.ExecResolution,
        AbsoluteRight.ControlResolution,
        AbsoluteRight.VisaProject,
        AbsoluteRight.SignProject,
        AbsoluteRight.ViewConfidentionalRc,
        AbsoluteRight.ViewConfidentionalFile,
        AbsoluteRight.ViewStrictAccessFile,
        AbsoluteRight.ExecProject,
        AbsoluteRight.ViewProject,
        AbsoluteRight.ViewEvents,
        AbsoluteRight.EditEvents,
        AbsoluteRight.AddDossier,
        AbsoluteRight.WorkWithDossier
    ];
    
    /// <summary>
    /// Enum values of _depCbx joined with '|', for example "a|b|c" for three rights. These are the
    /// one-based enum numbers, not string positions. isCanCopyRightForAddedUser splits the string
    /// back to compare them with a FUNC_NUM.
    /// </summary>
    private static readonly string authRightsDep = string.Join("|", _depCbx.Select(a => ((int) a).ToString()));
    /// <summary>
    /// Rights that may also be held per organization as USER_ORGANIZ rows. CalcDeloRights sets such
    /// a right only when the target also has a live department or organization row for it, or in
    /// the SSTU case the tech right.
    /// </summary>
    private static readonly AbsoluteRight[] _orgCbx =
    [
        AbsoluteRight.AddResolution,
        AbsoluteRight.ExecResolution,
        AbsoluteRight.VisaProject,
        AbsoluteRight.SignProject,
        AbsoluteRight.SSTU
    ];

    /// <summary>
    /// Same joined form as authRightsDep, built from _orgCbx.
    /// </summary>
    private static readonly string authRightsOrg = string.Join("|", _orgCbx.Select(a => ((int) a).ToString()));

    private readonly int[] _absoluteRightAllCbx = [3, 34];

    /// <summary>
    /// Each length below is the larger of a fixed floor and the highest value of its enum. For
    /// example, if AbsoluteRight's top value were 40, DELO_RIGHTS_MAX_LENGTH would be 40 instead of
    /// 37. The values are computed once per process in the static initializers.
    /// </summary>
    private static int AV_SYSTEMS_MAX_LENGTH =
        Math.Max(42, Enum.GetValues(typeof(DeloOption)).Cast<int>().Max());

    /// <summary>
    /// CalcDeloRights pads the donor string to this length. Because it is at least the highest
    /// AbsoluteRight value, indexing by (int)right - 1 always stays inside the padded array.
    /// </summary>
    private static int DELO_RIGHTS_MAX_LENGTH = Math.Max(37, Enum.GetValues(typeof(AbsoluteRight)).Cast<int>().Max());

    private static int TECH_RIGHTS_MAX_LENGTH = Math.Max(41, Enum.GetValues(typeof(TechRight)).Cast<int>().Max());

    private static int STREAM_SCAN_RIGHTS_MAX_LENGTH =
        Math.Max(3, Enum.GetValues(typeof(StreamScanRight)).Cast<int>().Max());

    private static int USERCARD_FUNCLIST_MAX_LENGTH =
        Math.Max(22, Enum.GetValues(typeof(CardRight)).Cast<int>().Max());

    private const int ARCHIVE_RIGTHS_MAX_LENGTH = 12;

    /// <summary>
    /// Shared state for one run: inputs, donor, targets, the filtered donor rows, the added and
    /// changed counters, and the Changes set that every step queues entities into.
    /// </summary>
    public UserRightsCopyContext _cc { get; }

    /// <summary>
    /// users is passed unchanged as the ISN_LCLASSIF criterion in SetUsersToPaste. rights is a flag
    /// string whose characters switch the steps of RunCopy and RunReset.
    /// </summary>
    public UserRightsCopy(RequestContextBase context, string users, long user, string rights)
    {
        _cc = new UserRightsCopyContext();
        _cc._context = context;
        // Strips surrounding double quotes, so both a quoted and an unquoted argument reach the
        // criterion in the same form.
        users = users.Trim('"');
        // Quotes must be stripped here; otherwise the flag checks, which read characters by index,
        // would see '"' at index 0.
        rights = rights.Trim('"');
        _cc.users = users;
        _cc.user = user;
        _cc.rights = rights;
        // The current user is captured once. RunCopy uses it for the search-group check, and
        // RunReset uses it to skip that user and to check its own DELO_RIGHTS.
        _cc.currentUser = context.User();
        // A single Changes instance collects every entity to persist, so one Save call writes the
        // work of all steps together.
        _cc.changes = new Changes();
    }

    /// <summary>
    /// Makes the target card's docgroup rights and cabinets mirror the donor's home card. Every
    /// existing row is first marked Deleted, and rows that match the donor are revived, so only
    /// rows the donor lacks stay deleted. Revived rows, and the card's rows left deleted, go into
    /// docgroupToSave and cabinetsToSave because they are loaded apart from the user entity and are
    /// saved on their own.
    /// </summary>
    private void getUserCardRights(List<USER_CARD_DOCGROUP_Entity> userCardDocgroup,
        List<USER_CARD_DOCGROUP_Entity> uCardDocgroup, USERCARD_Entity card, USER_CL_Entity u,
        List<USER_CARD_DOCGROUP_Entity> docgroupToSave, USERCARD_Entity userCardToCopy,
        List<USER_CABINET_Entity> uCabinets, List<USER_CABINET_Entity> cabinetsToSave)
    {
        // The target rows were loaded by user id, so this marks rows of every card of the user,
        // not only this card.
        uCardDocgroup.ForEach(e => { SetEntityAsDeleted(e); });
        for (int i = 0; i < userCardDocgroup.Count; i++)
        {
            // DUE_CARD is compared with the donor row's value. The callers pass a card whose DUE
            // equals the donor home card DUE, so the donor's DUE_CARD lines up with this card.
            USER_CARD_DOCGROUP_Entity dg = uCardDocgroup.FirstOrDefault(c =>
                c.DUE_CARD == userCardDocgroup[i].DUE_CARD &&
                c.FUNC_NUM == userCardDocgroup[i].FUNC_NUM &&
                c.DUE == userCardDocgroup[i].DUE);
            // The revive runs before the null check. RevertDeletedEntity ignores null, so the
            // order is harmless when no row matches.
            RevertDeletedEntity(dg);
            if (dg == null)
            {
                var newDg = new USER_CARD_DOCGROUP_Entity
                {
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    DUE = userCardDocgroup[i].DUE,
                    DUE_CARD = userCardDocgroup[i].DUE_CARD,
                    FUNC_NUM = userCardDocgroup[i].FUNC_NUM,
                    ALLOWED = userCardDocgroup[i].ALLOWED,
                    _State = EntityStateEnum.Created
                };
                // New rows go into the card's own list and are saved with the user entity, not
                // through docgroupToSave.
                card.USER_CARD_DOCGROUP_List.Add(newDg);
            }
            else
            {
                dg.ALLOWED = userCardDocgroup[i].ALLOWED;
                docgroupToSave.Add(dg);
            }
        }
        // Only deleted rows of this card are queued. Deleted rows of the user's other cards stay
        // marked in memory but are not put into changes here.
        docgroupToSave.AddRange(uCardDocgroup.Where(e => e._State == EntityStateEnum.Deleted && e.DUE_CARD == card.DUE));

        // Cabinets get the same mark-then-revive handling, keyed by ISN_CABINET alone.
        uCabinets.ForEach(e => SetEntityAsDeleted(e));
        for (int i = 0; i < userCardToCopy.USER_CABINET_List.Count; i++)
        {
            USER_CABINET_Entity cabinet =
                uCabinets.FirstOrDefault(c => c.ISN_CABINET == userCardToCopy.USER_CABINET_List[i].ISN_CABINET);
            RevertDeletedEntity(cabinet);
            if (cabinet == null)
            {
                USER_CABINET_Entity newCabinet = new USER_CABINET_Entity
                {
                    ISN_CABINET = userCardToCopy.USER_CABINET_List[i].ISN_CABINET,
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    FOLDERS_AVAILABLE = userCardToCopy.USER_CABINET_List[i].FOLDERS_AVAILABLE,
                    ORDER_WORK = userCardToCopy.USER_CABINET_List[i].ORDER_WORK,
                    HOME_CABINET = userCardToCopy.USER_CABINET_List[i].HOME_CABINET,
                    HIDE_INACCESSIBLE = userCardToCopy.USER_CABINET_List[i].HIDE_INACCESSIBLE,
                    HIDE_INACCESSIBLE_PRJ = userCardToCopy.USER_CABINET_List[i].HIDE_INACCESSIBLE_PRJ,
                    IS_ASSISTANT = userCardToCopy.USER_CABINET_List[i].IS_ASSISTANT,
                    _State = EntityStateEnum.Created
                };
                card.USER_CABINET_List.Add(newCabinet);
            }
            else
            {
                cabinet.FOLDERS_AVAILABLE = userCardToCopy.USER_CABINET_List[i].FOLDERS_AVAILABLE;
                cabinet.ORDER_WORK = userCardToCopy.USER_CABINET_List[i].ORDER_WORK;
                cabinet.HOME_CABINET = userCardToCopy.USER_CABINET_List[i].HOME_CABINET;
                cabinet.HIDE_INACCESSIBLE = userCardToCopy.USER_CABINET_List[i].HIDE_INACCESSIBLE;
                cabinet.HIDE_INACCESSIBLE_PRJ = userCardToCopy.USER_CABINET_List[i].HIDE_INACCESSIBLE_PRJ;
                cabinet.IS_ASSISTANT = userCardToCopy.USER_CABINET_List[i].IS_ASSISTANT;
                cabinetsToSave.Add(cabinet);
            }
        }
        // Deleted cabinets are matched to this card by DEPARTMENT_DUE rather than DUE_CARD.
        cabinetsToSave.AddRange(uCabinets.Where(e => e._State == EntityStateEnum.Deleted && e.DEPARTMENT_DUE == card.DUE));
    }

    /// <summary>
    /// Removes the last segment of a dotted DUE that ends with '.'. For "0.1.2.", Split gives
    /// ["0","1","2",""]; taking Count-2 = 2 items gives "0.1", and the added dot makes "0.1.". For
    /// "0." the result is ".".
    /// </summary>
    private string getUpperDue(string due)
    {
        string[] splittedDue = due.Split('.');
        string[] upperDueSplitted = splittedDue.Take(splittedDue.Count() - 2).ToArray();
        string upperDue = String.Join(".", upperDueSplitted);
        return upperDue + ".";
    }

    /// <summary>
    /// Collects every ancestor above due, nearest first, and stops at ".". For "0.1.2." it returns
    /// ["0.1.", "0."]. For "0." it returns an empty list.
    /// </summary>
    private List<string> getUpperDueList(string due)
    {
        List<string> upperDues = new List<string>();
        // The loop only ends when getUpperDue yields ".". A DUE without the trailing dot, such as
        // "0.1", maps straight to "." and gives an empty list.
        for (string upperDue = getUpperDue(due); upperDue != "."; upperDue = getUpperDue(upperDue))
        {
            upperDues.Add(upperDue);
        }

        return upperDues;
    }

    /// <summary>
    /// rightNum is a zero-based string position, so each enum value is shifted down by one before
    /// comparing. This lets callers pass a loop index over DELO_RIGHTS directly.
    /// </summary>
    private bool isAdmRight(int rightNum)
    {
        return Entities.Helpers.USER_Rights_Helper.UnlimitZoneOfAbsoluteRights.Any(x => (int) x - 1 == rightNum);
    }

    /// <summary>
    /// Builds the target's new DELO_RIGHTS in two passes. The first copies donor characters
    /// position by position, with exceptions. The second decides department and organization rights
    /// from the target's live USERDEP and USER_ORGANIZ rows. It must run after those lists have
    /// been settled.
    /// </summary>
    private string CalcDeloRights(string donorRights, USER_CL_Entity targetUser)
    {
        var coordinationRights = _depCbx.Select(a => (int) a - 1).ToArray(); // Карточки пришли с базы в 0к
        donorRights = donorRights.Trim('"');
        // Donor strings shorter than the padded length get trailing '0'. Longer strings are kept
        // whole.
        char[] newRightsDonor = donorRights.PadRight(DELO_RIGHTS_MAX_LENGTH, '0').ToCharArray();
        char[] curChars = targetUser.DELO_RIGHTS.ToCharArray();
        // The result is as long as the longer input. Starting from the target's characters means
        // every position the loop skips keeps the target's current value.
        var newRights = new char[Math.Max(newRightsDonor.Length, curChars.Length)];
        for (int i = 0; i < curChars.Length; i++)
            newRights[i] = curChars[i];
        // Covers every position of either string. Positions past the donor's length fall into the
        // '0' branch below.
        for (int i = 0; i < newRightsDonor.Length || i < curChars.Length; i++)
        {
            if (i == 0 && isCB && targetUser.IS_SECUR_ADM == 1)
                continue; // в ЦБ нельзя также дать права Технолога, если у целевого Администратор безопасности
            // Admin-zone positions are left at the target's value unless the current user has tech
            // rights for all users.
            if (isAdmRight(i) && !HasTechRightFor())
                continue;
            // Position 37 keeps the target's value while the donor string reaches it. It is
            // overwritten only by the '0' branch when the donor is shorter.
            if (i == 37 && i < newRightsDonor.Length)
                continue;
            // && binds before ||, so a position becomes '0' when the target has no department and
            // the position is a department right, or when the donor string does not reach it.
            // Otherwise the donor's character is copied.
            if (targetUser.DUE_DEP == null && coordinationRights.Contains(i) || i >= newRightsDonor.Length)
                newRights[i] = '0';
            else
                newRights[i] = newRightsDonor[i];
        }

        // Union removes duplicates, so each right is handled once even when it appears in both
        // arrays.
        foreach (AbsoluteRight right in _depCbx.Union([AbsoluteRight.SendRegistry, AbsoluteRight.SSTU]))
        {
            // Enum values are one-based and string positions zero-based.
            int num = (int) right - 1;
            if (isAdmRight(num) && !HasTechRightFor())
                continue;
            // Rows marked Deleted by the earlier steps do not count. This is why
            // CopyAbsoluteRights calls this method only after CopyAbsolutePrivateRights.
            var hasDepUserAbsRight = targetUser.USERDEP_List.Any(r =>
                r.FUNC_NUM == (int) right && r._State != EntityStateEnum.Deleted);
            // Example: the donor has '1' for an organization right, and the target has no live
            // USERDEP or USER_ORGANIZ row for it. The position then ends as '0'.
            if (_orgCbx.Contains(right))
            {
                var hasOrgUserAbsRight = targetUser.USER_ORGANIZ_List.Any(r =>
                    r.FUNC_NUM == (int) right && r._State != EntityStateEnum.Deleted);
                if ((hasDepUserAbsRight || hasOrgUserAbsRight ||
                     (right == AbsoluteRight.SSTU && HasTechRightFor())) && newRightsDonor[num] == '1')
                {
                    newRights[num] = '1';
                    continue;
                }

                if (newRights[num] != '0')
                    newRights[num] = '0';
            }
            else
            {
                // Department rights pass the donor's '1' or '2' through only when the target has a
                // live USERDEP row for the same function. Any other donor value, or no row, gives
                // '0'.
                if (hasDepUserAbsRight && (newRightsDonor[num] == '1' || newRightsDonor[num] == '2'))
                {
                    newRights[num] = newRightsDonor[num];
                    continue;
                }

                if (newRights[num] != '0')
                    newRights[num] = '0';
            }
        }

        return CharsToString(newRights);
    }

    /// <summary>
    /// Turns each '\0' into a space and joins the characters. The input array is changed in place.
    /// </summary>
    private string CharsToString(char[] newRights)
    {
        string finalRightsStr = "";
        for (int i = 0; i < newRights.Length; i++)
        {
            if (newRights[i] == ' ' || newRights[i] == '\0')
                newRights[i] = ' ';
            finalRightsStr = $"{finalRightsStr}{newRights[i]}";
        }

        return finalRightsStr;
    }

    /// <summary>
    /// Проверка наличия технологических прав
    /// </summary>
    /// <param name="due">due подразделения пользователя, если не указать проверяет на наличие у пользователя прав хоть на одно подразделение</param>
    /// <returns>TRUE - есть тех.права, FALSE - отсутствуют</returns>
    public bool HasTechRightFor(string due = null)
    {
        // The user is read from the request context on every call. Results are not cached, so a
        // DUE-specific check may be repeated many times per target.
        var user = _cc._context.User();
        if (due == null)
            return user.Rights.HasTechRightForAllUsers;
        return user.Rights.HasTechRightFor(TechRight.Users, due);
    }

    /// <summary>
    /// Each target found by the criterion is reloaded for edit, so its child lists are present and
    /// can be changed. Any earlier list in _cc.usersToPaste is replaced.
    /// </summary>
    private void SetUsersToPaste()
    {
        var query = new Query<USER_CL_Entity>();
        // The users string is used unchanged as the criterion value. Its form must therefore match
        // what Query.SetCriterion accepts for several ids.
        query.SetCriterion<long>(e => e.ISN_LCLASSIF, _cc.users);
        _cc.usersToPaste = EntityHelper.Search<USER_CL_Entity>(query)
            .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit))
            .ToList();
    }

    private void InitialLoaders()
    {
        // The donor is cloned after reload. The copy steps read this clone, and the donor is never
        // put into changes.
        _cc.userToCopyFrom = (USER_CL_Entity) EntityHelper
            .Load<USER_CL_Entity>(new USER_CL_Ref(_cc.user), LoadOptions.Reload).Clone();
        SetUsersToPaste();

        // These are FUNC_NUM values in their one-based enum form, matching how USERDEP rows store
        // them.
        var funcNumsUserDepCbx = _depCbx.Union([AbsoluteRight.SendRegistry]).Select(a => (int) a)
            .ToList();
        // Only donor department rows for the _depCbx rights and SendRegistry are kept, each cloned
        // for the later steps.
        _cc.userDepRights = _cc.userToCopyFrom.USERDEP_List.Where(e => funcNumsUserDepCbx.Contains(e.FUNC_NUM))
            .Select(e => (USERDEP_Entity) e.Clone()).ToList();

        var funcNumsUserOrgCbx = _orgCbx.Select(a => (int) a).ToList();
        _cc.userOrganizRights = _cc.userToCopyFrom.USER_ORGANIZ_List.Where(e => funcNumsUserOrgCbx.Contains(e.FUNC_NUM))
            .Select(e => (USER_ORGANIZ_Entity) e.Clone()).ToList();

        // Without tech rights for all users, the donor's ViewProject organization rows are
        // filtered so the current user cannot pass on access to organizations linked to
        // departments outside their tech zone.
        if (!HasTechRightFor())
        {
            // A deferred query over _cc.userOrganizRights. Each later lookup re-reads the list and
            // does not see rows already removed.
            var userOrgUpperRights = _cc.userOrganizRights.Where(uo => uo.FUNC_NUM == (int) AbsoluteRight.ViewProject);
            var query = new Query<DEPARTMENT_Entity>(LoadMode.ReferencesOnly);
            // Finds departments linked to any of those organizations. Their DUEs are joined with
            // '|' into one criterion.
            query.SetCriterion<string>(e => e.DUE_LINK_ORGANIZ, String.Join('|', userOrgUpperRights.Select(e => e.DUE)));
            var deps = EntityHelper.Search<DEPARTMENT_Entity>(query);
            foreach (var dep in deps)
            {
                if (!HasTechRightFor(dep.DEPARTMENT_DUE))
                {
                    // Only the first matching row is removed for each department that fails the
                    // check.
                    var userOrg = userOrgUpperRights.FirstOrDefault(e => e.DUE == dep.DUE_LINK_ORGANIZ);
                    if (userOrg != null)
                        _cc.userOrganizRights.Remove(userOrg);
                }
            }
        }

        // All of the donor's editable organization types are cloned, with no tech-right filter.
        _cc.orgTypesToCopy = _cc.userToCopyFrom.USER_EDIT_ORG_TYPE_List
            .Select(e => (USER_EDIT_ORG_TYPE_Entity) e.Clone()).ToList();
    }

    /// <summary>
    /// Установка состояния объекта как удаленного
    /// </summary>
    /// <param name="ent">объект для установки стостояния</param>
    public void SetEntityAsDeleted(EntityBase ent)
    {
        ent._State = EntityStateEnum.Deleted;
    }

    /// <summary>
    /// Only Deleted moves back to Normal. Created rows stay Created, and null is ignored. The
    /// mark-then-revive loops depend on this.
    /// </summary>
    private void RevertDeletedEntity(EntityBase ent)
    {
        if (ent != null && ent._State == EntityStateEnum.Deleted)
            ent._State = EntityStateEnum.Normal;
    }

    /// <summary>
    /// Проверяет можно ли копировать право для добавляемого пользователя
    /// </summary>
    /// <param name="isCreateEmptyUserRights">Выбрана возможность добавлять новых пользователей</param>
    /// <param name="userFuncNum">Номер права</param>
    /// <returns></returns>
    private bool isCanCopyRightForAddedUser(bool isCreateEmptyUserRights, int userFuncNum)
    {
        // Example: with the flag true and a FUNC_NUM not in _depCbx, this returns true. For a
        // FUNC_NUM in _depCbx, or with the flag false, it returns false.
        var rights = authRightsDep.Split('|');
        var isRightForAdding = rights.Contains(userFuncNum.ToString());
        var isCanCopy = isCreateEmptyUserRights && !isRightForAdding;
        return isCanCopy;
    }

    /// <summary>
    /// Проверяет можно ли копировать права пользователя
    /// </summary>
    /// <param name="userDep">Проверяемое право</param>
    /// <param name="dueUserPaste">Подразделение пользователя на которого копируются права</param>
    /// <param name="isCreateEmptyUserRights">Выбрана возможность добавлять новых пользователей</param>
    /// <returns></returns>
    private bool isCanCopyFromUser(USERDEP_Entity userDep, string dueUserPaste, bool isCreateEmptyUserRights)
    {
        // True only when the row belongs to the donor's own department, the flag is set, and the
        // target department is not blank.
        var isEqualDueDepUser = userDep.DUE == _cc.userToCopyFrom.DUE_DEP;
        var isHaveDueUser = !string.IsNullOrWhiteSpace(dueUserPaste);
        var result = isEqualDueDepUser && isCreateEmptyUserRights && isHaveDueUser;
        return result;
    }

    /// <summary>
    /// Запуск процесса копирования прав
    /// </summary>
    /// <returns>ok если выполнено без ошибок</returns>
    public string RunCopy(bool noSave = false)
    {
        // Must come first. Every copy step reads the donor, the targets and the filtered rows that
        // this fills into _cc.
        InitialLoaders();

        // Indexes 0, 2, 3, 4, 5 and 7 are always read, so rights needs at least eight characters
        // or an IndexOutOfRangeException is thrown. Index 1 is read inside the absolute-rights
        // steps.
        if (_cc.rights[0] == '1') CopyAbsoluteRights();
        if (_cc.rights[2] == '1') CopyCardRights();
        // Runs after CopyCardRights, so cards that step marked Deleted or promoted to home are
        // already in place when private cards are merged.
        if (_cc.rights[3] == '1' && _cc.rights[2] == '1') CopyCardPrivateRights();
        // Access, clearance, category and file-secrecy rows are copied when either absolute or
        // card rights were selected.
        if (_cc.rights[0] == '1' || _cc.rights[2] == '1') CopyAbsOrCardRightsAddidion();
        if (_cc.rights[4] == '1') CopyUserParams();
        if (_cc.rights[5] == '1') CopyClassifLists();
        if (_cc.rights[7] == '1') CopyStdTexts();
        // With noSave the edited entities and the queued rows stay in _cc for the caller to save.
        if (!noSave)
        {
            // Steps that load rows apart from the users have already queued them. Here only the
            // users are added before the single Save.
            _cc.usersToPaste.ForEach(u => { _cc.changes.Put(u); });

            _cc.changes.Save();
        }

        // "ok" is returned whenever no exception is thrown. Failures from loading or saving
        // propagate to the caller.
        return "ok";
    }


    private void CopyAbsoluteRights()
    {
        // Only document-group rows of AddProject are copied.
        var docGroupToPaste = _cc.userToCopyFrom.USER_RIGHT_DOCGROUP_List.Where(dg => dg.FUNC_NUM == (int) AbsoluteRight.AddProject)
            .Select(e => (USER_RIGHT_DOCGROUP_Entity) e.Clone()).ToList();
        // All donor tech rows are cloned; they are applied below only with tech rights for all
        // users.
        var techToPaste = _cc.userToCopyFrom.USER_TECH_List.Select(e => (USER_TECH_Entity) e.Clone()).ToList();
        var orgTypesToCopy = new List<USER_EDIT_ORG_TYPE_Entity>();
        // Donor SendRegistry department rows. They are handled on their own before the other
        // department rows.
        var sendRight = _cc.userDepRights.Where(i => i.FUNC_NUM == (int) AbsoluteRight.SendRegistry).ToList();
        
        // When rights[1] is '0', this flag is true. The department-row copying then binds rights
        // to the target's own department.
        var isUserCanChangeSubstitutorRules = _cc.rights[1] == '0';
        
        // Search groups are copied only if the current user may manage them and the donor holds
        // the matching Delo right. This is decided once for all targets.
        var canCopySearchGroup = _cc.currentUser.Rights.HasTechRight(TechRight.UsersSrchGroup) &&
                                _cc.userToCopyFrom.Rights.HasDeloRight(AbsoluteRight.UseSrchGroup);
        foreach (var u in _cc.usersToPaste)
        {
            // Every docgroup row is marked Deleted, whatever its FUNC_NUM. Only AddProject rows
            // matching the donor are revived, so rows of other functions end deleted.
            u.USER_RIGHT_DOCGROUP_List.ForEach(e => { SetEntityAsDeleted(e); });
            for (int i = 0; i < docGroupToPaste.Count; i++)
            {
                var dg = u.USER_RIGHT_DOCGROUP_List.FirstOrDefault(e =>
                    e.DUE == docGroupToPaste[i].DUE && e.FUNC_NUM == (int) AbsoluteRight.AddProject);
                RevertDeletedEntity(dg);
                // An existing row is revived and gets the donor's ALLOWED value. The changed
                // counter counts it, and new rows count under added.
                if (dg != null)
                {
                    dg.ALLOWED = docGroupToPaste[i].ALLOWED;
                    _cc.changed++;
                    continue;
                }

                var newDg = new USER_RIGHT_DOCGROUP_Entity
                {
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    FUNC_NUM = docGroupToPaste[i].FUNC_NUM,
                    DUE = docGroupToPaste[i].DUE,
                    ALLOWED = docGroupToPaste[i].ALLOWED,
                    _State = EntityStateEnum.Created
                };
                u.USER_RIGHT_DOCGROUP_List.Add(newDg);
                _cc.added++;
            }

            // Tech rights and tech rows are replaced only when the current user has tech rights
            // for all users. Otherwise the target keeps them unchanged.
            if (HasTechRightFor())
            {
                u.USER_TECH_List.ForEach(e => { SetEntityAsDeleted(e); });
                // In CB mode a security administrator target gets TECH_RIGHTS "0" instead of the
                // donor's string.
                if (isCB && u.IS_SECUR_ADM == 1)
                    u.TECH_RIGHTS = "0";
                else
                {
                    // The donor string is padded with '0' to the target's length when the target's
                    // is longer. For example, donor "101" and target "11110" give "10100". A
                    // shorter target simply takes the donor string.
                    var ch = _cc.userToCopyFrom.TECH_RIGHTS ?? string.Empty;
                    var newRights =
                        (ch + (u.TECH_RIGHTS != null && u.TECH_RIGHTS.Length > ch.Length
                            ? new string('0', u.TECH_RIGHTS.Length - ch.Length)
                            : string.Empty)).ToCharArray();
                    u.TECH_RIGHTS = CharsToString(newRights);
                }

                for (int i = 0; i < techToPaste.Count; i++)
                {
                    // Tech rows are matched on DUE and FUNC_NUM. A revived row also takes the
                    // donor's CLASSIF_ID and ALLOWED.
                    var tr = u.USER_TECH_List.FirstOrDefault(e =>
                        e.DUE == techToPaste[i].DUE && e.FUNC_NUM == techToPaste[i].FUNC_NUM);
                    RevertDeletedEntity(tr);
                    if (tr != null)
                    {
                        tr.CLASSIF_ID = techToPaste[i].CLASSIF_ID;
                        tr.ALLOWED = techToPaste[i].ALLOWED;
                        _cc.changed++;
                        continue;
                    }

                    var newTr = new USER_TECH_Entity
                    {
                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                        FUNC_NUM = techToPaste[i].FUNC_NUM,
                        DUE = techToPaste[i].DUE,
                        CLASSIF_ID = techToPaste[i].CLASSIF_ID,
                        ALLOWED = techToPaste[i].ALLOWED,
                        _State = EntityStateEnum.Created
                    };
                    u.USER_TECH_List.Add(newTr);
                    _cc.added++;
                }
            }

            // All department rows are marked Deleted except FUNC_NUM 38 and SendRegistry rows in
            // departments the current user has no tech right for. Those excepted rows are left as
            // they are.
            u.USERDEP_List.ForEach(e =>
            {
                if (e.FUNC_NUM != 38 && !(e.FUNC_NUM == (int) AbsoluteRight.SendRegistry && !HasTechRightFor(e.DUE))) SetEntityAsDeleted(e);
            });

            for (int i = 0; i < sendRight.Count; i++)
            {
                // A donor row outside the current user's tech zone is skipped, except for the root
                // "0.". For the root it is still created or revived, but with ALLOWED 0.
                bool hasTechRight = HasTechRightFor(sendRight[i].DUE);
                if (!hasTechRight && sendRight[i].DUE != "0.")
                    continue;
                var isc = u.USERDEP_List.FirstOrDefault(r => r.FUNC_NUM == (int) AbsoluteRight.SendRegistry
                                                             && r.DUE == sendRight[i].DUE);
                RevertDeletedEntity(isc);
                if (isc == null)
                {
                    var newSendRight = new USERDEP_Entity
                    {
                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                        FUNC_NUM = (int) AbsoluteRight.SendRegistry,
                        DUE = sendRight[i].DUE,
                        WEIGHT = sendRight[i].WEIGHT,
                        DEEP = sendRight[i].DEEP,
                        ALLOWED = !hasTechRight ? 0 : sendRight[i].ALLOWED,
                        _State = EntityStateEnum.Created
                    };
                    u.USERDEP_List.Add(newSendRight);
                    _cc.added++;
                }
                else
                {
                    isc.ALLOWED = !hasTechRight ? 0 : sendRight[i].ALLOWED;
                }
            }

            #region Создание и копирование прав на редактирование родительских подразделений

            // Donor department rows bound to the donor's own department are recreated in the
            // target's own department. A target without a department gets none.
            if (u.DUE_DEP != null)
            {
                // upperDue is already the parent, so upperDueList starts at the grandparent. For
                // DUE_DEP "0.1.2." the list is ["0."].
                string upperDue = getUpperDue(u.DUE_DEP);
                List<string> upperDueList = getUpperDueList(upperDue);
                for (int i = 0; i < _cc.userDepRights.Count; i++)
                {
                    // Only rows of the donor's own department are taken here. SendRegistry rows
                    // were handled by the loop above.
                    if (_cc.userDepRights[i].DUE == _cc.userToCopyFrom.DUE_DEP &&
                        _cc.userDepRights[i].FUNC_NUM != (int) AbsoluteRight.SendRegistry)
                    {
                        var rightWithDepFuncNum = u.USERDEP_List.FirstOrDefault(r =>
                            r.FUNC_NUM == _cc.userDepRights[i].FUNC_NUM && r.DUE == u.DUE_DEP);
                        // A matching row in the target department, possibly marked Deleted at the
                        // start of this user, is revived and kept unchanged.
                        RevertDeletedEntity(rightWithDepFuncNum);

                        if (rightWithDepFuncNum == null)
                        {
                            USERDEP_Entity newDepRightEdit = new USERDEP_Entity
                            {
                                ISN_LCLASSIF = u.ISN_LCLASSIF,
                                FUNC_NUM = _cc.userDepRights[i].FUNC_NUM,
                                DUE = u.DUE_DEP,
                                WEIGHT = _cc.userDepRights[i].WEIGHT,
                                DEEP = _cc.userDepRights[i].DEEP,
                                ALLOWED = _cc.userDepRights[i].ALLOWED,
                                _State = EntityStateEnum.Created
                            };
                            // The new row copies the donor's WEIGHT, DEEP and ALLOWED but uses the
                            // target's department DUE.
                            u.USERDEP_List.Add(newDepRightEdit);
                            _cc.added++;

                            if (isUserCanChangeSubstitutorRules && _cc.userDepRights[i].FUNC_NUM ==
                                (int) AbsoluteRight.SendRegistry)
                            {
                                foreach (var upper in upperDueList)
                                {
                                    USERDEP_Entity newUpperDepRightEdit = new USERDEP_Entity
                                    {
                                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                                        FUNC_NUM = _cc.userDepRights[i].FUNC_NUM,
                                        DUE = upper,
                                        WEIGHT = _cc.userDepRights[i].WEIGHT,
                                        DEEP = _cc.userDepRights[i].DEEP,
                                        ALLOWED = 0,
                                        _State = EntityStateEnum.Created
                                    };
                                    u.USERDEP_List.Add(newUpperDepRightEdit);
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region Обработка направлений работ

            // Organization rows are all marked Deleted only with tech rights for all users.
            // CopyAbsolutePrivateRights revives or adds the ones to keep.
            if (HasTechRightFor())
            {
                u.USER_ORGANIZ_List.ForEach(e => { SetEntityAsDeleted(e); });
            }

            #endregion

            #region Работа с доступными типами документов для создания и редактирования

            var orgTypesUser = u.USER_EDIT_ORG_TYPE_List;
            // The target's list of editable organization types is reduced to the donor's set by
            // mark-then-revive on ISN_ORG_TYPE. New entries use ISN_USER, not ISN_LCLASSIF.
            orgTypesUser.ForEach(e => { SetEntityAsDeleted(e); });
            for (int i = 0; i < _cc.orgTypesToCopy.Count; i++)
            {
                USER_EDIT_ORG_TYPE_Entity dt = orgTypesUser.FirstOrDefault(t =>
                    t.ISN_ORG_TYPE == _cc.orgTypesToCopy[i].ISN_ORG_TYPE);
                RevertDeletedEntity(dt);
                if (dt != null)
                    continue;
                var newOrgType = new USER_EDIT_ORG_TYPE_Entity
                {
                    ISN_USER = u.ISN_LCLASSIF,
                    ISN_ORG_TYPE = _cc.orgTypesToCopy[i].ISN_ORG_TYPE,
                    _State = EntityStateEnum.Created
                };
                u.USER_EDIT_ORG_TYPE_List.Add(newOrgType);
                _cc.added++;
            }

            #endregion
            
            // Also requires a tech right for the target's TECH_DUE_DEP. Groups are matched by
            // ISN_GROUP, and missing ones are cloned from the donor with the owner replaced.
            if (canCopySearchGroup && HasTechRightFor(u.TECH_DUE_DEP))
            {
                u.USER_SRCH_GROUP_List.ForEach(e => SetEntityAsDeleted(e));
                foreach (var usg in _cc.userToCopyFrom.USER_SRCH_GROUP_List)
                {
                    var usg1 = u.USER_SRCH_GROUP_List.FirstOrDefault(e => e.ISN_GROUP == usg.ISN_GROUP);
                    if (usg1 != null)
                        RevertDeletedEntity(usg1);
                    else
                    {
                        usg1 = (USER_SRCH_GROUP_Entity)usg.Clone();
                        usg1.ISN_USER = u.ISN_LCLASSIF;
                        usg1._State = EntityStateEnum.Created;
                        u.USER_SRCH_GROUP_List.Add(usg1);
                    }
                }
            }
            
            // The private rights must be settled first, because CalcDeloRights reads the live
            // USERDEP and USER_ORGANIZ rows of this target.
            CopyAbsolutePrivateRights(u);
            u.DELO_RIGHTS = CalcDeloRights(_cc.userToCopyFrom.DELO_RIGHTS, u);
        }
    }

    private void CopyAbsolutePrivateRights(USER_CL_Entity u)
    {
        var isUserCanChangeSubstitutorRules = _cc.rights[1] == '0';
        // Here the values stay in one-based enum form for comparison with FUNC_NUM, unlike the
        // zero-based positions used in CalcDeloRights.
        var coordinationRights = _depCbx.Select(a => (int) a).ToList();
        // Department rows are copied only when the current user has a tech right for the target's
        // TECH_DUE_DEP.
        if (HasTechRightFor(u.TECH_DUE_DEP))
        {
            for (var i = 0; i < _cc.userDepRights.Count; i++)
            {
                var userDepFuncNum = _cc.userDepRights[i].FUNC_NUM;
                if (userDepFuncNum == (int) AbsoluteRight.SendRegistry)
                    continue;
                string dueUserRights = _cc.userDepRights[i].DUE;
                // With the flag set, only donor rows in the donor's department or the root "0."
                // are copied. They are rewritten to the target's department. For example, a row at
                // the donor's "0.1." becomes a row at the target's "0.5.".
                if (isUserCanChangeSubstitutorRules)
                {
                    if (u.DUE_DEP == null || dueUserRights != _cc.userToCopyFrom.DUE_DEP && dueUserRights != "0.")
                        continue;
                    dueUserRights = u.DUE_DEP;
                }

                // The match is revived before the tech check below, so an existing row comes back
                // even when the current user cannot create one for that DUE.
                var rightWithDepFuncNum = u.USERDEP_List.FirstOrDefault(r =>
                    r.FUNC_NUM == userDepFuncNum && r.DUE == dueUserRights);
                RevertDeletedEntity(rightWithDepFuncNum);

                if (!HasTechRightFor(dueUserRights))
                    continue;

                if (isUserCanChangeSubstitutorRules && u.DUE_DEP == null &&
                    coordinationRights.Contains(_cc.userDepRights[i].FUNC_NUM))
                    continue;

                // Existing rows are only revived, not updated. A new row gets DEEP 0 in flag mode
                // and the donor's DEEP otherwise.
                if (rightWithDepFuncNum == null)
                {
                    USERDEP_Entity newDepRightEdit = new USERDEP_Entity
                    {
                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                        FUNC_NUM = _cc.userDepRights[i].FUNC_NUM,
                        DUE = dueUserRights,
                        WEIGHT = _cc.userDepRights[i].WEIGHT,
                        DEEP = isUserCanChangeSubstitutorRules ? 0 : _cc.userDepRights[i].DEEP,
                        ALLOWED = _cc.userDepRights[i].ALLOWED,
                        _State = EntityStateEnum.Created
                    };
                    u.USERDEP_List.Add(newDepRightEdit);
                }
            }
        }

        // Organization rows are copied only with tech rights for all users and with the flag off.
        if (HasTechRightFor() && !isUserCanChangeSubstitutorRules)
        {
            for (int i = 0; i < _cc.userOrganizRights.Count; i++)
            {
                var userOrgFuncNum = _cc.userOrganizRights[i].FUNC_NUM;
                var rightWithOrgFuncNum = u.USER_ORGANIZ_List.FirstOrDefault(r =>
                    r.FUNC_NUM == userOrgFuncNum && r.DUE == _cc.userOrganizRights[i].DUE);
                RevertDeletedEntity(rightWithOrgFuncNum);

                // Inside this block the flag is false, so isCanCopyRightForAddedUser returns false
                // and the middle test holds. A row is therefore added exactly when no matching row
                // exists.
                if (!isCanCopyRightForAddedUser(isUserCanChangeSubstitutorRules, userOrgFuncNum) &&
                    (!isUserCanChangeSubstitutorRules || u.DUE_DEP != null) && rightWithOrgFuncNum == null)
                {
                    USER_ORGANIZ_Entity newOrgRightEdit = new USER_ORGANIZ_Entity
                    {
                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                        FUNC_NUM = _cc.userOrganizRights[i].FUNC_NUM,
                        DUE = _cc.userOrganizRights[i].DUE,
                        WEIGHT = _cc.userOrganizRights[i].WEIGHT,
                        _State = EntityStateEnum.Created
                    };
                    u.USER_ORGANIZ_List.Add(newOrgRightEdit);
                }
            }
        }

        // ViewProject organization rows left after InitialLoaders' filter are revived or added for
        // every target, with no tech check in this method.
        foreach (var uo in _cc.userOrganizRights.Where(e => e.FUNC_NUM == (int) AbsoluteRight.ViewProject))
        {
            var uor = u.USER_ORGANIZ_List.FirstOrDefault(r => r.FUNC_NUM == uo.FUNC_NUM && r.DUE == uo.DUE);
            RevertDeletedEntity(uor);
            if (uor != null)
                continue;
            var newOrgRight = new USER_ORGANIZ_Entity
            {
                ISN_LCLASSIF = u.ISN_LCLASSIF,
                FUNC_NUM = uo.FUNC_NUM,
                DUE = uo.DUE,
                WEIGHT = uo.WEIGHT,
                _State = EntityStateEnum.Created
            };
            u.USER_ORGANIZ_List.Add(newOrgRight);
        }
    }

    private void CopyCardRights()
    {
        // Only the donor's home card is copied. A donor without one leaves every target's cards
        // untouched.
        var userCardToCopy = _cc.userToCopyFrom.USERCARD_List.FirstOrDefault(c => c.HOME_CARD == 1);
        if (userCardToCopy == null) return;
        // Only these card functions are copied. Donor docgroup rows of other functions are
        // ignored.
        var userCardDocgroup = userCardToCopy.USER_CARD_DOCGROUP_List.FindAll(c =>
            c.FUNC_NUM == (int) CardRight.ChangeCard ||
            c.FUNC_NUM == (int) CardRight.RemoveCard ||
            c.FUNC_NUM == (int) CardRight.ChangeLayout ||
            c.FUNC_NUM == (int) CardRight.SendTask ||
            c.FUNC_NUM == (int) CardRight.SendDocument ||
            c.FUNC_NUM == (int) CardRight.SendDossier ||
            c.FUNC_NUM == (int) CardRight.EditDocGroup ||
            c.FUNC_NUM == (int) CardRight.RemoveDocGroup ||
            c.FUNC_NUM == (int) CardRight.EditFolder ||
            c.FUNC_NUM == (int) CardRight.RemoveFolder);
        // These collect revived rows and rows left deleted from getUserCardRights. They are queued
        // once, after all targets.
        var docgroupToSave = new List<USER_CARD_DOCGROUP_Entity>();
        var cabinetsToSave = new List<USER_CABINET_Entity>();
        _cc.usersToPaste.ForEach(u =>
        {
            u.USERCARD_List.ForEach(e =>
            {
                // Non-home cards are marked Deleted when the current user has a tech right for all
                // users or for that card's DUE. The target's home card is never marked here.
                if (e.HOME_CARD != 1 && (HasTechRightFor() || HasTechRightFor(e.DUE))) SetEntityAsDeleted(e);
            });

            var uCardDocgroup = new Query<USER_CARD_DOCGROUP_Entity>();
            uCardDocgroup.SetCriterion<long>(e => e.ISN_LCLASSIF, u.ISN_LCLASSIF);
            // The docgroups and cabinets are loaded by user id rather than through the card, so
            // they cover all of the user's cards, and the ones that are revived or left deleted on
            // the card made home are saved on their own.
            var result = EntityHelper.Search<USER_CARD_DOCGROUP_Entity>(uCardDocgroup)
                .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit)).ToList();

            var uCabinetQuery = new Query<USER_CABINET_Entity>();
            uCabinetQuery.SetCriterion<long>(e => e.ISN_LCLASSIF, u.ISN_LCLASSIF);
            // Cabinets are also loaded by user id, so they span all of the user's cards.
            var uCabinets = EntityHelper.Search<USER_CABINET_Entity>(uCabinetQuery)
                .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit)).ToList();

            // A target with a home card keeps it and receives the donor's settings. A target
            // without one gets a card at the donor's DUE, which becomes the home card.
            var uCard = u.USERCARD_List.FirstOrDefault(c => c.HOME_CARD == 1);
            if (uCard == null)
            {
                // This branch runs only if the current user has a tech right for the donor card's
                // DUE. Otherwise the target is left without a home card.
                if (HasTechRightFor(userCardToCopy.DUE))
                {
                    // A card at the same DUE, possibly just marked Deleted above, is revived and
                    // turned into the home card. The return ends the work for this target only.
                    var userCard = u.USERCARD_List.FirstOrDefault(c => c.DUE == userCardToCopy.DUE);
                    RevertDeletedEntity(userCard);
                    if (userCard != null)
                    {
                        userCard.HOME_CARD = 1;
                        userCard.FUNCLIST = userCardToCopy.FUNCLIST;
                        getUserCardRights(userCardDocgroup, result, userCard, u, docgroupToSave, userCardToCopy,
                            uCabinets, cabinetsToSave);
                        return;
                    }

                    var newUCard = new USERCARD_Entity
                    {
                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                        DUE = userCardToCopy.DUE,
                        HOME_CARD = 1,
                        FUNCLIST = userCardToCopy.FUNCLIST,
                        _State = EntityStateEnum.Created
                    };
                    // Rights are attached to the new card before it is added to the user's list.
                    // The new card's own rows are saved with the user.
                    getUserCardRights(userCardDocgroup, result, newUCard, u, docgroupToSave, userCardToCopy,
                        uCabinets, cabinetsToSave);
                    u.USERCARD_List.Add(newUCard);
                }
            }
            else
            {
                // The existing home card keeps its DUE. Only its function list, the home cabinet's
                // three display settings (when both sides have a home cabinet) and its docgroups
                // are changed.
                uCard.FUNCLIST = userCardToCopy.FUNCLIST;
                USER_CABINET_Entity uCabinetToCopy = userCardToCopy.USER_CABINET_List
                    .FirstOrDefault(r => r.HOME_CABINET == 1);
                USER_CABINET_Entity uCabinet = uCard.USER_CABINET_List.FirstOrDefault(w => w.HOME_CABINET == 1);

                if (uCabinetToCopy != null && uCabinet != null)
                {
                    uCabinet.FOLDERS_AVAILABLE = uCabinetToCopy.FOLDERS_AVAILABLE;
                    uCabinet.HIDE_INACCESSIBLE = uCabinetToCopy.HIDE_INACCESSIBLE;
                    uCabinet.HIDE_INACCESSIBLE_PRJ = uCabinetToCopy.HIDE_INACCESSIBLE_PRJ;
                }

                uCard.USER_CARD_DOCGROUP_List.ForEach(e => { SetEntityAsDeleted(e); });
                for (int i = 0; i < userCardDocgroup.Count; i++)
                {
                    // Here DUE_CARD is matched against the target card's own DUE, because that
                    // card may sit at a different department than the donor's.
                    var dg = uCard.USER_CARD_DOCGROUP_List.FirstOrDefault(c =>
                        c.DUE_CARD == uCard.DUE &&
                        c.FUNC_NUM == userCardDocgroup[i].FUNC_NUM &&
                        c.DUE == userCardDocgroup[i].DUE);
                    RevertDeletedEntity(dg);
                    if (dg == null)
                    {
                        var newDg = new USER_CARD_DOCGROUP_Entity
                        {
                            ISN_LCLASSIF = u.ISN_LCLASSIF,
                            DUE = userCardDocgroup[i].DUE,
                            DUE_CARD = uCard.DUE,
                            FUNC_NUM = userCardDocgroup[i].FUNC_NUM,
                            ALLOWED = userCardDocgroup[i].ALLOWED,
                            _State = EntityStateEnum.Created
                        };
                        uCard.USER_CARD_DOCGROUP_List.Add(newDg);
                    }
                    else
                    {
                        dg.ALLOWED = userCardDocgroup[i].ALLOWED;
                    }
                }
            }
        });
        // The rows collected from getUserCardRights are queued here, apart from the users.
        docgroupToSave.ForEach(d => { _cc.changes.Put(d); });
        cabinetsToSave.ForEach(d => { _cc.changes.Put(d); });
    }

    private void CopyCardPrivateRights()
    {
        // Every donor card within the current user's tech zone is taken, including the donor's
        // home card.
        var cardsToCopy = _cc.userToCopyFrom.USERCARD_List.Where(x => HasTechRightFor(x.DUE)).ToList();
        _cc.usersToPaste.ForEach(u =>
        {
            for (var i = 0; i < cardsToCopy.Count; i++)
            {
                var docGroupsToCopy = cardsToCopy[i].USER_CARD_DOCGROUP_List.FindAll(c =>
                    c.FUNC_NUM == (int) CardRight.ChangeCard ||
                    c.FUNC_NUM == (int) CardRight.RemoveCard ||
                    c.FUNC_NUM == (int) CardRight.ChangeLayout ||
                    c.FUNC_NUM == (int) CardRight.SendTask ||
                    c.FUNC_NUM == (int) CardRight.SendDocument ||
                    c.FUNC_NUM == (int) CardRight.SendDossier ||
                    c.FUNC_NUM == (int) CardRight.EditDocGroup ||
                    c.FUNC_NUM == (int) CardRight.RemoveDocGroup ||
                    c.FUNC_NUM == (int) CardRight.EditFolder ||
                    c.FUNC_NUM == (int) CardRight.RemoveFolder);
                var cabinetListToCopy = cardsToCopy[i].USER_CABINET_List;
                // A matching card may have been marked Deleted by CopyCardRights. It is revived
                // here before being merged.
                var card = u.USERCARD_List.FirstOrDefault(c => c.DUE == cardsToCopy[i].DUE);
                RevertDeletedEntity(card);
                if (card == null)
                {
                    // A missing card is created as a non-home card with the donor card's function
                    // list, docgroups and cabinets.
                    var newCard = new USERCARD_Entity
                    {
                        ISN_LCLASSIF = u.ISN_LCLASSIF,
                        DUE = cardsToCopy[i].DUE,
                        HOME_CARD = 0,
                        FUNCLIST = cardsToCopy[i].FUNCLIST,
                        _State = EntityStateEnum.Created
                    };
                    for (int j = 0; j < docGroupsToCopy.Count; j++)
                    {
                        var newDg = new USER_CARD_DOCGROUP_Entity
                        {
                            ISN_LCLASSIF = u.ISN_LCLASSIF,
                            DUE = docGroupsToCopy[j].DUE,
                            DUE_CARD = docGroupsToCopy[j].DUE_CARD,
                            FUNC_NUM = docGroupsToCopy[j].FUNC_NUM,
                            ALLOWED = docGroupsToCopy[j].ALLOWED,
                            _State = EntityStateEnum.Created
                        };
                        newCard.USER_CARD_DOCGROUP_List.Add(newDg);
                    }

                    for (int j = 0; j < cabinetListToCopy.Count; j++)
                    {
                        var newCab = new USER_CABINET_Entity
                        {
                            ISN_CABINET = cabinetListToCopy[j].ISN_CABINET,
                            ISN_LCLASSIF = u.ISN_LCLASSIF,
                            FOLDERS_AVAILABLE = cabinetListToCopy[j].FOLDERS_AVAILABLE,
                            ORDER_WORK = cabinetListToCopy[j].ORDER_WORK,
                            HOME_CABINET = cabinetListToCopy[j].HOME_CABINET,
                            HIDE_INACCESSIBLE = cabinetListToCopy[j].HIDE_INACCESSIBLE,
                            HIDE_INACCESSIBLE_PRJ = cabinetListToCopy[j].HIDE_INACCESSIBLE_PRJ,
                            IS_ASSISTANT = cabinetListToCopy[j].IS_ASSISTANT,
                            _State = EntityStateEnum.Created
                        };
                        newCard.USER_CABINET_List.Add(newCab);
                    }

                    u.USERCARD_List.Add(newCard);
                }
                else
                {
                    bool isHomeCard = card.HOME_CARD == 1;
                    // The live home cabinet of a target home card, if any. While it exists, no
                    // copied cabinet may become a second home cabinet.
                    var currentHomeCabinet =
                        !isHomeCard ? null : card.USER_CABINET_List.FirstOrDefault(uc =>
                            uc._State != EntityStateEnum.Deleted && uc.HOME_CABINET == 1);
                    // A target home card keeps its function list and docgroups. Only non-home
                    // cards take the donor card's values. Rows already on the card but absent in
                    // the donor are kept, since nothing is marked here.
                    if (!isHomeCard)
                    {
                        card.FUNCLIST = cardsToCopy[i].FUNCLIST;
                        for (int j = 0; j < docGroupsToCopy.Count; j++)
                        {
                            var dg = card.USER_CARD_DOCGROUP_List.FirstOrDefault(c =>
                                c.DUE_CARD == docGroupsToCopy[j].DUE_CARD &&
                                c.FUNC_NUM == docGroupsToCopy[j].FUNC_NUM &&
                                c.DUE == docGroupsToCopy[j].DUE);
                            if (dg == null)
                            {
                                var newDg = new USER_CARD_DOCGROUP_Entity
                                {
                                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                                    DUE = docGroupsToCopy[j].DUE,
                                    DUE_CARD = docGroupsToCopy[j].DUE_CARD,
                                    FUNC_NUM = docGroupsToCopy[j].FUNC_NUM,
                                    ALLOWED = docGroupsToCopy[j].ALLOWED,
                                    _State = EntityStateEnum.Created
                                };
                                card.USER_CARD_DOCGROUP_List.Add(newDg);
                            }
                            else
                            {
                                dg.ALLOWED = docGroupsToCopy[j].ALLOWED;
                            }
                        }
                    }

                    for (int j = 0; j < cabinetListToCopy.Count; j++)
                    {
                        var cab = card.USER_CABINET_List.FirstOrDefault(c =>
                            c.ISN_CABINET == cabinetListToCopy[j].ISN_CABINET);
                        // New cabinets on an existing card carry DEPARTMENT_DUE from the card.
                        // HOME_CABINET is forced to 0 when the target home card already has a home
                        // cabinet.
                        if (cab == null)
                        {
                            var newCab = new USER_CABINET_Entity
                            {
                                ISN_CABINET = cabinetListToCopy[j].ISN_CABINET,
                                DEPARTMENT_DUE = card.DUE,
                                ISN_LCLASSIF = u.ISN_LCLASSIF,
                                FOLDERS_AVAILABLE = cabinetListToCopy[j].FOLDERS_AVAILABLE,
                                ORDER_WORK = cabinetListToCopy[j].ORDER_WORK,
                                HOME_CABINET = currentHomeCabinet != null ? 0 : cabinetListToCopy[j].HOME_CABINET,
                                HIDE_INACCESSIBLE = cabinetListToCopy[j].HIDE_INACCESSIBLE,
                                HIDE_INACCESSIBLE_PRJ = cabinetListToCopy[j].HIDE_INACCESSIBLE_PRJ,
                                IS_ASSISTANT = cabinetListToCopy[j].IS_ASSISTANT,
                                _State = EntityStateEnum.Created
                            };
                            card.USER_CABINET_List.Add(newCab);
                        }
                        else
                        {
                            // The target's home cabinet on its home card is left as it is.
                            if (isHomeCard && cab.HOME_CABINET == 1)
                                continue;
                            cab.FOLDERS_AVAILABLE = cabinetListToCopy[j].FOLDERS_AVAILABLE;
                            cab.ORDER_WORK = cabinetListToCopy[j].ORDER_WORK;
                            cab.HOME_CABINET = currentHomeCabinet != null ? 0 : cabinetListToCopy[j].HOME_CABINET;
                            cab.HIDE_INACCESSIBLE = cabinetListToCopy[j].HIDE_INACCESSIBLE;
                            cab.HIDE_INACCESSIBLE_PRJ = cabinetListToCopy[j].HIDE_INACCESSIBLE_PRJ;
                            cab.IS_ASSISTANT = cabinetListToCopy[j].IS_ASSISTANT;
                        }
                    }
                }
            }
        });
    }

    private void CopyAbsOrCardRightsAddidion()
    {
        var product = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");
        _cc.usersToPaste.ForEach(u =>
        {
            // Targets outside the current user's tech zone are skipped entirely by this step.
            if (HasTechRightFor(u.TECH_DUE_DEP) == false)
                return;
            #region Отказ в доступе к грифованной информации

            // Docgroup access rows become the donor's set, matched on DUE and taking the donor's
            // ALLOWED value.
            u.USER_DOCGROUP_ACCESS_List.ForEach(e => { SetEntityAsDeleted(e); });
            for (int i = 0; i < _cc.userToCopyFrom.USER_DOCGROUP_ACCESS_List.Count; i++)
            {
                var access = u.USER_DOCGROUP_ACCESS_List.FirstOrDefault(c =>
                    c.DUE == _cc.userToCopyFrom.USER_DOCGROUP_ACCESS_List[i].DUE);
                RevertDeletedEntity(access);
                if (access != null)
                {
                    access.ALLOWED = _cc.userToCopyFrom.USER_DOCGROUP_ACCESS_List[i].ALLOWED;
                    continue;
                }

                var newAccess = new USER_DOCGROUP_ACCESS_Entity
                {
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    DUE = _cc.userToCopyFrom.USER_DOCGROUP_ACCESS_List[i].DUE,
                    ALLOWED = _cc.userToCopyFrom.USER_DOCGROUP_ACCESS_List[i].ALLOWED,
                    _State = EntityStateEnum.Created
                };
                u.USER_DOCGROUP_ACCESS_List.Add(newAccess);
            }

            #endregion

            #region Допуски пользователя к грифованной информации

            // Clearance levels become the donor's set, matched on SECURLEVEL. Revived rows are not
            // otherwise changed.
            u.USERSECUR_List.ForEach(e => { SetEntityAsDeleted(e); });
            for (int i = 0; i < _cc.userToCopyFrom.USERSECUR_List.Count; i++)
            {
                var secur = u.USERSECUR_List.FirstOrDefault(c =>
                    c.SECURLEVEL == _cc.userToCopyFrom.USERSECUR_List[i].SECURLEVEL);
                RevertDeletedEntity(secur);
                if (secur != null)
                    continue;
                var newSecur = new USERSECUR_Entity
                {
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    SECURLEVEL = _cc.userToCopyFrom.USERSECUR_List[i].SECURLEVEL,
                    _State = EntityStateEnum.Created
                };
                u.USERSECUR_List.Add(newSecur);
            }

            #endregion

            #region Тип категории пользователя

            // The CATEGORY parameter is copied only to targets that have the DeloWeb option or the
            // Competitive option.
            if (u.Rights.HasDeloWebOption || u.Rights.HasOption(DeloOption.Competitive))
            {
                var copyFromCategory = _cc.userToCopyFrom.USER_PARMS_List.FirstOrDefault(p =>
                    p.PARM_NAME == "CATEGORY");
                var pasteToCategory =
                    u.USER_PARMS_List.FirstOrDefault(p => p.PARM_NAME == "CATEGORY");
                if (pasteToCategory == null)
                {
                    var newParms = EntityUpdateHelper.CreateEmpty<USER_PARMS_Entity>();
                    newParms.ISN_USER_OWNER = u.ISN_LCLASSIF;
                    newParms.PARM_NAME = "CATEGORY";
                    newParms.PARM_GROUP = copyFromCategory.PARM_GROUP;
                    newParms.PARM_VALUE = copyFromCategory.PARM_VALUE;
                    newParms._State = EntityStateEnum.Created;
                    u.USER_PARMS_List.Add(newParms);
                }
                else
                {
                    pasteToCategory.PARM_VALUE = copyFromCategory.PARM_VALUE;
                    // The value is always copied. The row is forced to Modified only when the
                    // donor's row has REAL_ISN_USER_OWNER equal to -99; otherwise its state is
                    // left as set by the entity.
                    if (copyFromCategory.REAL_ISN_USER_OWNER == -99)
                        pasteToCategory._State = EntityStateEnum.Modified;
                }
            }

            #endregion

            #region Гриф

            // File secrecy levels become the donor's set, matched on SECURLEVEL.
            u.USER_FILESECUR_List.ForEach(e => { SetEntityAsDeleted(e); });
            for (int i = 0; i < _cc.userToCopyFrom.USER_FILESECUR_List.Count; i++)
            {
                var file = u.USER_FILESECUR_List.FirstOrDefault(f =>
                    f.SECURLEVEL == _cc.userToCopyFrom.USER_FILESECUR_List[i].SECURLEVEL);
                RevertDeletedEntity(file);
                if (file != null)
                    continue;

                var newFile = new USER_FILESECUR_Entity
                {
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    SECURLEVEL = _cc.userToCopyFrom.USER_FILESECUR_List[i].SECURLEVEL,
                    _State = EntityStateEnum.Created
                };
                u.USER_FILESECUR_List.Add(newFile);
            }
            #endregion
        });
    }

    private void CopyUserParams()
    {
        // Each donor parameter, except CATEGORY and rows with PARM_GROUP -99, overwrites or
        // creates the parameter of the same name on each target. Target parameters the donor lacks
        // stay unchanged.
        var parmsToCopy = _cc.userToCopyFrom.USER_PARMS_List;
        for (int i = 0; i < parmsToCopy.Count; i++)
        {
            if (parmsToCopy[i].PARM_NAME == "CATEGORY")
                continue;
            if (parmsToCopy[i].PARM_GROUP == -99)
                continue;
            for (int j = 0; j < _cc.usersToPaste.Count; j++)
            {
                var userParam = _cc.usersToPaste[j].USER_PARMS_List.FirstOrDefault(e =>
                    e.PARM_NAME == parmsToCopy[i].PARM_NAME);
                if (userParam != null)
                {
                    userParam.PARM_VALUE = parmsToCopy[i].PARM_VALUE;
                    userParam.PARM_GROUP = parmsToCopy[i].PARM_GROUP;
                    userParam._State = EntityStateEnum.Modified;
                }
                else
                {
                    var newParam = EntityUpdateHelper.CreateEmpty<USER_PARMS_Entity>();
                    newParam.PARM_NAME = parmsToCopy[i].PARM_NAME;
                    newParam.ISN_USER_OWNER = _cc.usersToPaste[j].ISN_LCLASSIF;
                    newParam.PARM_VALUE = parmsToCopy[i].PARM_VALUE;
                    newParam.PARM_GROUP = parmsToCopy[i].PARM_GROUP;
                    newParam._State = EntityStateEnum.Created;
                    _cc.usersToPaste[j].USER_PARMS_List.Add(newParam);
                }
            }
        }
    }

    private void CopyClassifLists()
    {
        // One search loads the lists of all targets and the donor together, with their ids joined
        // by '|'.
        var classifLists = _cc.usersToPaste.Select(x => x.ISN_LCLASSIF).ToList();
        classifLists.Add(_cc.userToCopyFrom.ISN_LCLASSIF);
        var query = new Query<USER_LISTS_Entity>();
        query.SetCriterion<long>(e => e.ISN_LCLASSIF, string.Join('|', classifLists.ToArray()));
        var listsToSearch = EntityHelper.Search<USER_LISTS_Entity>(query)
            .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit)).ToList();

        // Списки пользователя-донора
        var userListsToCopy =
            listsToSearch.Where(x => x.ISN_LCLASSIF == _cc.userToCopyFrom.ISN_LCLASSIF).ToList();
        // Списки пользователей на которых копируется право
        var userListsToDelete = listsToSearch
            .Where(x => x.ISN_LCLASSIF != _cc.userToCopyFrom.ISN_LCLASSIF && x.CLASSIF_ID != 126 && x.CLASSIF_ID != 726)
            .ToList();


        // All other target lists are marked Deleted before the donor has even been checked.
        userListsToDelete.ForEach(l => SetEntityAsDeleted(l));

        if (userListsToCopy.Count < 1)
            return;

        // Общие списки пользователя-донора, которые нужно проверить
        var commonListsToCopy = userListsToCopy
            .Where(x => x.ALL_FLAG == 0)
            .ToList();

        // Создаем выборку файлов для проверки уже имеющихся общих списков
        if (commonListsToCopy.Count > 0)
        {
            // This looks up the referenced common lists, stored with ISN_LCLASSIF -99, for the
            // donor's lists with ALL_FLAG 0.
            var commonQuery = new Query<USER_LISTS_Entity>();
            commonQuery.SetCriterion<long>(e => e.ISN_LIST,
                string.Join("|", commonListsToCopy.Select(item => item.REF_ISN_LIST.ToString()).ToArray()));
            commonQuery.SetCriterion<long>(e => e.ISN_LCLASSIF, -99);
            var commonListsToCheck = EntityHelper
                .Search<USER_LISTS_Entity>(commonQuery)
                .ToList();

            // Оставляем в выборке только те списки, чьи ссылки на общие списки найдены
            // Сравнение делается по ISN_LIST, так как его ссылка может указывать на не базовый список,
            // а на базовый может указывать собственный список
            userListsToCopy = userListsToCopy
                .Where(x => x.ALL_FLAG == 1
                            || x.ISN_LIST == x.REF_ISN_LIST
                            || x.ALL_FLAG == 0 && commonListsToCheck
                                .FirstOrDefault(l => l.ISN_LIST == x.REF_ISN_LIST) != null)
                .ToList();
        }

        // Создаем выборку файлов, чтобы посмотреть, какие списки нужно скопировать
        var itemQuery = new Query<LIST_ITEMS_Entity>();
        itemQuery.SetCriterion<long>(e => e.ISN_LIST,
            string.Join("|", userListsToCopy.Select(item => item.ISN_LIST.ToString()).ToArray()));

        // Items of every kept donor list are loaded at once and split per list below by ISN_LIST.
        var userListItemsToCopy = EntityHelper.Search<LIST_ITEMS_Entity>(itemQuery).ToList();

        var userListsEdited = new List<USER_LISTS_Entity>();

        foreach (var u in _cc.usersToPaste)
        {
            for (var listInd = 0; listInd < userListsToCopy.Count; listInd++)
            {
                if (userListsToCopy[listInd].CLASSIF_ID == 126 || userListsToCopy[listInd].CLASSIF_ID == 726)
                    continue;
                // A list marked for deletion that has the same owner and CLASSIF_ID is reused. It
                // is taken out of the delete set, updated and marked Modified, and no new list is
                // created for it.
                var userListToEdit = userListsToDelete
                    .FirstOrDefault(ltd =>
                        ltd.ISN_LCLASSIF == userListsToCopy[listInd].ISN_LCLASSIF && ltd.CLASSIF_ID ==
                        userListsToCopy[listInd].CLASSIF_ID);
                if (userListToEdit != null)
                {
                    userListsToDelete.Remove(userListToEdit);

                    userListToEdit._State = EntityStateEnum.Modified;
                    userListToEdit.NAME = userListsToCopy[listInd].NAME;
                    userListToEdit.ALL_FLAG = userListsToCopy[listInd].ALL_FLAG;
                    userListToEdit.LIST_KIND = userListsToCopy[listInd].LIST_KIND;
                    userListsEdited.Add(userListToEdit);
                    continue;
                }

                // Lists whose owner id is not positive are not recreated.
                if (userListsToCopy[listInd].ISN_LCLASSIF <= 0)
                    continue;
                // A temporary ISN from Changes lets the new items point at the new list before
                // anything is saved.
                var newListISN = _cc.changes.CreateTempISN();
                var newULists = new USER_LISTS_Entity
                {
                    ISN_LIST = newListISN,
                    CLASSIF_ID = userListsToCopy[listInd].CLASSIF_ID,
                    ISN_LCLASSIF = u.ISN_LCLASSIF,
                    NAME = userListsToCopy[listInd].NAME,
                    ALL_FLAG = userListsToCopy[listInd].ALL_FLAG,
                    LIST_KIND = userListsToCopy[listInd].LIST_KIND,
                    _State = EntityStateEnum.Created
                };
                
                // для списка указываем ссылку, если он указывал общий и реф отличается от айдишника, иначе ничего не пишем
                if (userListsToCopy[listInd].REF_ISN_LIST != userListsToCopy[listInd].ISN_LIST)
                {
                    // The reference is written only when the donor list points elsewhere. A
                    // self-referencing donor list produces a new list with no REF_ISN_LIST set.
                    newULists.REF_ISN_LIST = userListsToCopy[listInd].REF_ISN_LIST;
                }
                
                userListsEdited.Add(newULists);
                _cc.added++;

                for (var itemInd = 0; itemInd < userListItemsToCopy.Count; itemInd++)
                {
                    if (userListItemsToCopy[itemInd].ISN_LIST == userListsToCopy[listInd].ISN_LIST)
                    {
                        var newListItem = new LIST_ITEMS_Entity
                        {
                            ISN_LIST = newULists.ISN_LIST,
                            REF_ISN = userListItemsToCopy[itemInd].REF_ISN,
                            WEIGHT = userListItemsToCopy[itemInd].WEIGHT,
                            NOTE = userListItemsToCopy[itemInd].NOTE,
                            _State = EntityStateEnum.Created
                        };
                        newULists.LIST_ITEMS_List.Add(newListItem);
                        _cc.added++;
                    }
                }
            }
        }

        // Удаляются все списки, которые не принадлежат польщователю-донору
        userListsToDelete.ForEach(a => { _cc.changes.Put(a); });

        userListsEdited.ForEach(a => { _cc.changes.Put(a); });
    }

    private void CopyScanRights()
    {
        // Every target receives the donor's STREAM_SCAN_RIGHTS string unchanged. The changed
        // counter rises once per call, not once per user.
        _cc.usersToPaste.ForEach(u =>
        {
            u.STREAM_SCAN_RIGHTS = _cc.userToCopyFrom.STREAM_SCAN_RIGHTS;
        });

        _cc.changed++;
    }

    private void CopyStdTexts()
    {
        var usersToCopyFromAndPaste = _cc.usersToPaste.Select(x => x.ISN_LCLASSIF).ToList();
        usersToCopyFromAndPaste.Add(_cc.userToCopyFrom.ISN_LCLASSIF);
        var query = new Query<STTEXT_LIST_Entity>();
        query.SetCriterion<long>(e => e.ISN_USER, string.Join('|', usersToCopyFromAndPaste.ToArray()));
        var listsToSearch = EntityHelper.Search<STTEXT_LIST_Entity>(query)
            .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit)).ToList();
        var stTextListsToCopy = listsToSearch
            .Where(x => x.ISN_USER == _cc.userToCopyFrom.ISN_LCLASSIF)
            .ToList();
        // Unlike classifier lists, every standard-text list of the targets is marked Deleted, with
        // no CLASSIF_ID exceptions.
        var stTextListsToDelete = listsToSearch
            .Where(x => x.ISN_USER != _cc.userToCopyFrom.ISN_LCLASSIF)
            .ToList();

        stTextListsToDelete.ForEach(l => SetEntityAsDeleted(l));

        if (stTextListsToCopy.Count < 1)
            return;

        var stTextQuery = new Query<STTEXT_Entity>();
        stTextQuery.SetCriterion<long>(e => e.ISN_STTEXT_LIST,
            string.Join("|", stTextListsToCopy.Select(item => item.ISN_STTEXT_LIST.ToString()).ToArray()));
        var textsToCopy = EntityHelper.Search<STTEXT_Entity>(stTextQuery)
            .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit)).ToList();

        var entitiesToSave = new List<STTEXT_LIST_Entity>();

        _cc.usersToPaste.ForEach(u =>
        {
            for (var listInd = 0; listInd < stTextListsToCopy.Count; listInd++)
            {
                // Only donor lists with ALL_FLAG 0 and a positive owner are copied, once for each
                // target.
                if (stTextListsToCopy[listInd].ISN_USER <= 0 || stTextListsToCopy[listInd].ALL_FLAG != 0)
                {
                    continue;
                }

                // REF_ISN_STTEXT_LIST starts as the list's own temporary ISN. It is replaced below
                // when the donor list refers to another list.
                var newListISN = _cc.changes.CreateTempISN();
                var newStLists = new STTEXT_LIST_Entity
                {
                    ISN_STTEXT_LIST = newListISN,
                    ISN_USER = u.ISN_LCLASSIF,
                    LIST_NAME = stTextListsToCopy[listInd].LIST_NAME,
                    REF_ISN_STTEXT_LIST = newListISN,
                    ALL_FLAG = stTextListsToCopy[listInd].ALL_FLAG,
                    WEIGHT = stTextListsToCopy[listInd].WEIGHT,
                    _State = EntityStateEnum.Created
                };
                
                // для списка указываем ссылку, если он указывал общий и реф отличается от айдишника, иначе ничего не пишем
                if (stTextListsToCopy[listInd].REF_ISN_STTEXT_LIST != stTextListsToCopy[listInd].ISN_STTEXT_LIST)
                {
                    newStLists.REF_ISN_STTEXT_LIST = stTextListsToCopy[listInd].REF_ISN_STTEXT_LIST;
                }
                
                entitiesToSave.Add(newStLists);
                _cc.added++;
                for (var textInd = 0; textInd < textsToCopy.Count; textInd++)
                {
                    if (textsToCopy[textInd].ISN_STTEXT_LIST == stTextListsToCopy[listInd].ISN_STTEXT_LIST)
                    {
                        var newTextEntity = new STTEXT_Entity
                        {
                            ISN_STTEXT = _cc.changes.CreateTempISN(),
                            ISN_STTEXT_LIST = newStLists.ISN_STTEXT_LIST,
                            CODE = textsToCopy[textInd].CODE,
                            STTEXT = textsToCopy[textInd].STTEXT,
                            WEIGHT = textsToCopy[textInd].WEIGHT,
                            _State = EntityStateEnum.Created
                        };
                        newStLists.STTEXT_List.Add(newTextEntity);
                        _cc.added++;
                    }
                }
            }
        });

        // Deleted target lists are queued first, then the new lists with their texts.
        stTextListsToDelete.ForEach(a => _cc.changes.Put(a));
        entitiesToSave.ForEach(e => _cc.changes.Put(e));
    }

    /// <summary>
    /// Every position except 0 becomes '0'. Without tech rights for all users, admin-zone positions
    /// also keep their value. Example: "1111" with no admin-zone positions gives "1000".
    /// </summary>
    private string GetResettedDeloRights(string oldRights)
    {
        var rightsChars = oldRights.ToCharArray();
        for (int i = 0; i < rightsChars.Length; i++)
        {
            if (i == 0)
                continue;
            if (!HasTechRightFor() && isAdmRight(i))
                continue;
            rightsChars[i] = '0';
        }

        return new string(rightsChars);
    }

    /// <summary>
    /// Запуск процесса сброса прав
    /// </summary>
    /// <returns>ok если выполнено без ошибок</returns>
    public string RunReset(bool noSave = false)
    {
        // Only a current user whose DELO_RIGHTS starts with '1' may reset. Anyone else gets "not
        // tech" and nothing is loaded.
        if (_cc.currentUser.DELO_RIGHTS[0] != '1')
            return "not tech";
        // Only the targets are loaded. No donor is involved in a reset.
        SetUsersToPaste();
        var cbRoles = new List<EntityBase>();
        // One SearchArguments object for CB role entities is reused for every target, with its
        // ISN_USER criterion overwritten each time.
        var sa = new SearchArguments();
        sa.Result = "CBR_USER_ROLE";
        sa.LoadMode = LoadMode.Entire;

            
        if (_cc.rights[0] == '1')
        {
            // rights[0] resets absolute rights. The current user is skipped so they cannot strip
            // their own rights.
            for (int i = 0; i < _cc.usersToPaste.Count; i++)
            {
                if (_cc.usersToPaste[i].ISN_LCLASSIF == _cc.currentUser.ISN_LCLASSIF)
                    continue;
                _cc.usersToPaste[i].DELO_RIGHTS = GetResettedDeloRights(_cc.usersToPaste[i].DELO_RIGHTS);
                _cc.usersToPaste[i].USERDEP_List.ForEach(r =>
                {
                    // A department row is deleted with tech rights for all users, or with a tech
                    // right for its DUE when the function is outside the admin zone.
                    if (HasTechRightFor() || (HasTechRightFor(r.DUE) && !isAdmRight(r.FUNC_NUM - 1)))
                        r._State = EntityStateEnum.Deleted;
                });
                if (HasTechRightFor())
                    _cc.usersToPaste[i].USER_ORGANIZ_List.ForEach(r => r._State = EntityStateEnum.Deleted);
                _cc.usersToPaste[i].USER_RIGHT_DOCGROUP_List.ForEach(r => r._State = EntityStateEnum.Deleted);
                _cc.usersToPaste[i].USERCARD_List.ForEach(r =>
                {
                    // Cards outside the current user's tech zone are left unchanged.
                    if (!HasTechRightFor() && !HasTechRightFor(r.DUE)) return;
                    if (r.HOME_CARD != 1)
                    {
                        r._State = EntityStateEnum.Deleted;
                        r.USER_CABINET_List.ForEach(c => c._State = EntityStateEnum.Deleted);
                        return;
                    }

                    // The home card is kept but its function list is cleared to eighteen '0'
                    // characters, and all of its cabinets are marked Deleted.
                    r.FUNCLIST = "000000000000000000";
                    r.USER_CABINET_List.ForEach(c => c._State = EntityStateEnum.Deleted);
                });

                var query = new Query<USER_RIGHT_DOCGROUP_Entity>();
                query.SetCriterion<long>(e => e.ISN_LCLASSIF, _cc.usersToPaste[i].ISN_LCLASSIF);
                // AddProject-style docgroup rows are also loaded by user id and marked Deleted,
                // apart from the user's own list.
                var res = EntityHelper.Search<USER_RIGHT_DOCGROUP_Entity>(query)
                    .Select(e => EntityHelper.Reload(e, LoadOptions.ForEdit)).ToList();
                
                res.ForEach(r => r._State = EntityStateEnum.Deleted);

                _cc.usersToPaste[i].USERSECUR_List.ForEach(r => r._State = EntityStateEnum.Deleted);
                _cc.usersToPaste[i].USER_DOCGROUP_ACCESS_List.ForEach(r =>
                {
                    // The root "0." access row is kept with ALLOWED 0. Every other access row is
                    // deleted.
                    if (r.DUE == "0.")
                        r.ALLOWED = 0;
                    else
                        r._State = EntityStateEnum.Deleted;
                });
                _cc.usersToPaste[i].USER_FILESECUR_List.ForEach(r => r._State = EntityStateEnum.Deleted);
                // In CB mode the user's role entities are loaded for edit, marked Deleted and
                // collected into cbRoles for saving.
                if (isCB)
                {
                    sa.Criteria["ISN_USER"] = _cc.usersToPaste[i].ISN_LCLASSIF.ToString();
                    EntityHelper.Search<EntityBase>(sa).ForEach(e =>
                    {
                        var entity = EntityHelper.LoadForEdit<EntityBase>(e.Ref);
                        entity._State = EntityStateEnum.Deleted;
                        cbRoles.Add(entity);
                    });
                }
            }
        }

        if (_cc.rights[1] == '1')
        {
            // rights[1] resets tech rights. Users without '1' at position 0, the current user, and
            // any run without tech rights for all users are skipped.
            for (int i = 0; i < _cc.usersToPaste.Count; i++)
            {
                if (_cc.usersToPaste[i].DELO_RIGHTS[0] == '0' ||
                    _cc.usersToPaste[i].ISN_LCLASSIF == _cc.currentUser.ISN_LCLASSIF || !HasTechRightFor())
                    continue;
                // Only position 0 of DELO_RIGHTS is cleared. The rest of the string is kept, while
                // TECH_RIGHTS is emptied.
                _cc.usersToPaste[i].DELO_RIGHTS = '0' + _cc.usersToPaste[i].DELO_RIGHTS.Substring(1);
                _cc.usersToPaste[i].TECH_RIGHTS = "";
                _cc.usersToPaste[i].USER_TECH_List.ForEach(r =>
                {
                    if (HasTechRightFor() || HasTechRightFor(r.DUE))
                        r._State = EntityStateEnum.Deleted;
                });
            }
        }


        if (!noSave)
        {
            // Users and CB role entities are queued together and written by one Save unless noSave
            // is set.
            _cc.usersToPaste.ForEach(u => { _cc.changes.Put(u); });
            cbRoles.ForEach(r => { _cc.changes.Put(r); });
            _cc.changes.Save();
        }

        return "ok";
    }
}
