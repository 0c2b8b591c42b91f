/*
 * Answers permission questions for one user by reading the user entity given to the constructor.
 * Its flag strings (AV_SYSTEMS, DELO_RIGHTS, TECH_RIGHTS, STREAM_SCAN_RIGHTS) hold one character
 * per right, at the 1-based position equal to the enum value. Its child lists (cards, departments,
 * organisations, document groups, tech entries, security levels) narrow a right to particular DUE
 * codes. Most "For" checks first require the plain flag and then search a list by DUE prefix or
 * exact match. Technical rights also need the Admin flag. System-wide settings come from
 * SysContext.Current, and the tech admin type is cached per helper instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo96.Api.License;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    /// <summary>
    /// Holds no state of its own beyond the user reference and one cached parameter, so a new
    /// helper reflects whatever the user entity contains when each check runs.
    /// </summary>
    public class USER_Rights_Helper
    {
        /// <summary>
        /// The user is not checked for null here; every check dereferences it when called.
        /// </summary>
        public USER_Rights_Helper(USER_CL_Entity user)
        {
            _user = user;
        }

        #region Техн. права по типам

        /// <summary>
        /// Тип технического администратора из параметров
        /// </summary>
        public int TechAdminType
        {
            get
            {
                // Read once from system parameters and kept for the life of this helper, so a
                // later change to the parameter is not seen by an existing instance.
                if (!_techAdminType.HasValue)
                    _techAdminType = SysContext.Current.SYS_PARMS.SystemParms.TECH_ADMIN_TYPE;
                return _techAdminType.Value;
            }
        }

        /// <summary>
        /// Права администратора безопасности
        /// </summary>
        public bool HasSecurityAdmin
        {
            get
            {
                // A user with ISN_LCLASSIF equal to 0 is a security administrator regardless of
                // the admin type or any flag.
                if (_user.ISN_LCLASSIF == 0)
                    return true;

                // With type 1 the user's own IS_SECUR_ADM field decides. With any other type the
                // user needs the Admin right and the Users tech right (HasTechRight already
                // requires Admin), and must have no USER_TECH entry for Users, so Users access
                // limited to departments does not count.
                if (TechAdminType == 1)
                    return _user.IS_SECUR_ADM > 0;
                else
                {
                    if (HasDeloRight(AbsoluteRight.Admin) && HasTechRight(TechRight.Users))
                        return !_user.USER_TECH_List.Exists(ut =>
                            ut.FUNC_NUM == (int)TechRight.Users);
                    else
                        return false;
                }
            }
        }

        #endregion

        #region Работа с настройкой системы

        /// <summary>
        /// Наличие опции для работы
        /// </summary>
        public bool HasOption(DeloOption option)
        {
            // The option's enum value is a 1-based index into AV_SYSTEMS: option value 3 reads
            // s[2], and a string of length 2 or an empty string gives false.
            string s = _user.AV_SYSTEMS;
            if (string.IsNullOrEmpty(s)
                || (s.Length < (int)option))
                return false;
            else
                return s[(int)option - 1] == DeloOptionStrings.TRUE_VALUE;
        }

        #endregion

        #region Работа с учетной документацией (Дело)

        /// <summary>
        /// Флаг разрешения для пользователя
        /// </summary>
        public char GetDeloRightFlag(AbsoluteRight right)
        {
            // Same positional encoding as AV_SYSTEMS, but the character itself is returned so
            // callers can tell full, own and other levels apart; a short or empty string means no
            // right.
            string s = _user.DELO_RIGHTS;
            if (string.IsNullOrEmpty(s)
                || (s.Length < (int)right))
                return DeloRightValues.RIGHT_NONE;
            // The undefined marker is mapped to none, so callers only ever see none or a real
            // level.
            char result = s[(int)right - 1];
            return (result != DeloRightValues.RIGHT_UNDEFINED)
                ? result
                : DeloRightValues.RIGHT_NONE;
        }

        /// <summary>
        /// Наличие права (безусловное проверка пользователя, без учета используемого источника)
        /// </summary>
        public bool HasDeloRight(AbsoluteRight right)
        {
            // Any flag other than none counts, so both full and own levels give true.
            return GetDeloRightFlag(right) != DeloRightValues.RIGHT_NONE;
        }

        #endregion

        #region Работа с папками, картотеками и т.д. (все что относитсяя к Карма)

        /// <summary>
        /// Флаг разрешения для пользователя
        /// </summary>
        public char GetCardRightFlag(CardRight right, string dueCard)
        {
            // Uses the first USERCARD entry whose DUE equals dueCard exactly; if none matches,
            // DefaultIfEmpty turns the empty sequence into none instead of letting First throw.
            if (string.IsNullOrEmpty(dueCard))
                throw AppTrace.Err("Значение параметра dueCard должно быть не пустой строкой.");
            return _user.USERCARD_List
                .Where(uc => uc.DUE == dueCard)
                .Select(uc => uc.GetRight(right))
                .DefaultIfEmpty(DeloRightValues.RIGHT_NONE)
                .First();
        }
        
        /// <summary>
        /// Наличие права для пользователя
        /// </summary>
        public bool HasCardRight(CardRight right, string dueCard)
        {
            // Card-level check without a document group; any non-none flag on the matching card
            // grants it.
            return GetCardRightFlag(right, dueCard) != DeloRightValues.RIGHT_NONE;
        }

        /// <summary>
        /// Флаг разрешения для пользователя с указанием групп документов
        /// </summary>
        public char GetCardRightFlag(CardRight right, string dueCard, string dueDocgroup)
        {
            // Both codes are required; the document-group-specific flag comes from the matching
            // card entry's GetRight overload.
            if (string.IsNullOrEmpty(dueCard))
                throw AppTrace.Err("Значение параметра dueCard должно быть не пустой строкой.");
            if (string.IsNullOrEmpty(dueDocgroup))
                throw AppTrace.Err("Значение параметра dueDocgroup должно быть не пустой строкой.");
            return _user.USERCARD_List
                .Where(uc => uc.DUE == dueCard)
                .Select(uc => uc.GetRight(right, dueDocgroup))
                .DefaultIfEmpty(DeloRightValues.RIGHT_NONE)
                .First();
        }

        /// <summary>
        /// Наличие права для пользователя с указанием групп документов
        /// </summary>
        [Obsolete("Нужно использовать HasCardRight(CardRight right, string dueCard, string dueDocgroup, string dueCardReg)")]
        public bool HasCardRight(CardRight right, string dueCard, string dueDocgroup)
        {
            // Unlike the four-argument overload, an own-level flag counts as granted here whatever
            // the registering card is.
            return GetCardRightFlag(right, dueCard, dueDocgroup) != DeloRightValues.RIGHT_NONE;
        }

        /// <summary>
        /// Наличие права для пользователя с указанием групп документов
        /// </summary>
        public bool HasCardRight(CardRight right, string dueCard, string dueDocgroup, string dueCardReg)
        {
            // An own-level flag grants only when the document's registering card is this same
            // card. Callers that pass null for dueCardReg therefore get false on own-level,
            // because dueCard is never empty past GetCardRightFlag.
            char right_flag = GetCardRightFlag(right, dueCard, dueDocgroup);
            if (right_flag == DeloRightValues.RIGHT_NONE)
                return false;
            else if (right_flag == DeloRightValues.RIGHT_OWN)
                return (dueCard == dueCardReg);
            else
                return true;
        }

        #endregion

        #region Работа с источниками прав для пользователя

        /// <summary>
        /// Наличие права по подразделению в результате просмотра полных и неполных разрешений источника
        /// </summary>
        public bool HasDeloRightFor(AbsoluteRight right, string dueDep, Func<string, string> getDueOrg)
        {
            // Every branch below is reached only when the plain flag in DELO_RIGHTS is set; a
            // missing flag short-circuits to false without touching the lists.
            if (!HasDeloRight(right))
                return false;

            // Для нестандартных разрешений
            if (right == AbsoluteRight.SendRegistry)
            {
                // The most specific entry wins: the matching entry with the longest DUE prefix of
                // dueDep decides through ALLOWED. With entries "0." allowed and "0.2." with
                // ALLOWED 0, department "0.2.5." picks "0.2." and returns false.
                USERDEP_Entity ud = _user.USERDEP_List
                    .Where(d => (d.FUNC_NUM == (int)right)
                        && (dueDep.StartsWith(d.DUE)))
                    .OrderByDescending(d => d.DUE.Length)
                    .FirstOrDefault();
                // No entry covering the department means no right, even though the plain flag is
                // set.
                return (ud != null)
                    ? (ud.ALLOWED == 1)
                    : false;
            }
            else if ((right == AbsoluteRight.ViewConfidentionalFile)
                || (right == AbsoluteRight.ViewStrictAccessFile))
            {
                // Если установлено разрешение только на головное подразделение источника,
                // тогда права установлены для всех вложенных подразделений
                USERDEP_Entity ud = _user.USERDEP_List
                    .Where(d => d.FUNC_NUM == (int)right
                        && (dueDep == d.DUE || (dueDep != "0." && d.DUE.StartsWith(dueDep))
                            || d.DEEP == 1 && dueDep.StartsWith(d.DUE))).FirstOrDefault();

                // Any matching entry grants; ALLOWED is not consulted in this branch.
                return (ud != null);
            }

            // Для абсолютных разрешений
            else if (dueDep.StartsWith("0."))
            {
                // Department codes beginning with "0." need either an exact entry or a DEEP entry
                // above them; a non-DEEP entry for "0.2." does not cover "0.2.5.".
                USERDEP_Entity ud = _user.USERDEP_List
                    .Where(d => (d.FUNC_NUM == (int)right)
                        && ((dueDep == d.DUE)
                            || ((d.DEEP == 1) && dueDep.StartsWith(d.DUE))))
                    .FirstOrDefault();
                return (ud != null);
            }

            // Для организационных разрешений (при отсутствии прав результат - ложь, без проверки на полное разрешение)
            else
            {
                // These four rights are never granted for a department outside the "0." tree.
                switch (right)
                {
                    case AbsoluteRight.AddCitizen:
                    case AbsoluteRight.AddOrganization:
                    case AbsoluteRight.EditCitizen:
                    case AbsoluteRight.EditOrganization:
                        return false;
                }
                // The organisation lookup is required from here on. Wrappers that pass null for
                // getDueOrg throw here when dueDep does not start with "0." and the right is not
                // one of the cases above.
                if (getDueOrg == null)
                    throw AppTrace.Err("Не задан код организации для проверки права.");
                // The callback maps the department to its organisation DUE; an empty result is
                // treated the same as a missing callback.
                string dueOrg = getDueOrg(dueDep);
                if (string.IsNullOrEmpty(dueOrg))
                    throw AppTrace.Err("Не задан код организации для проверки права.");
                // Any organisation entry whose DUE is a prefix of the organisation code grants the
                // right; there is no longest-match or ALLOWED test here.
                USER_ORGANIZ_Entity uo = _user.USER_ORGANIZ_List
                    .Where(d => (d.FUNC_NUM == (int)right)
                        && (dueOrg.StartsWith(d.DUE)))
                    .FirstOrDefault();
                return (uo != null);
            }
        }

        /// <summary>
        /// Наличие права по группе документов
        /// </summary>
        public bool HasDeloRightForDocgroup(AbsoluteRight right, string due)
        {
            // The empty-code check comes after the flag test, so an empty due with no flag returns
            // false instead of throwing.
            if (!HasDeloRight(right))
                return false;

            if (string.IsNullOrEmpty(due))
                throw AppTrace.Err("Значение параметра due должно быть не пустой строкой.");
            // Longest matching prefix wins, as with SendRegistry departments: for due "0.1.3."
            // with entries "0.1." allowed and "0.1.3." with ALLOWED 0, the result is false. Any
            // ALLOWED value other than 0 grants.
            USER_RIGHT_DOCGROUP_Entity d = _user.USER_RIGHT_DOCGROUP_List.
                Where(urd => (urd.FUNC_NUM == (int)right) && due.StartsWith(urd.DUE))
                .OrderByDescending(ucdg => ucdg.DUE.Length).FirstOrDefault();
            if (d == null || d.ALLOWED == 0)
                return false;
            return true;
        }

        #endregion

        #region Разрешения ДЕЛО

        #region Опции

        /// <summary>
        /// Each option property reads its own position in AV_SYSTEMS through HasOption;
        /// HasMobileChiefOption reads the ARM position.
        /// </summary>
        public bool HasDeloWebOption { get { return HasOption(DeloOption.DeloWeb); } }
        public bool HasEdsOption { get { return HasOption(DeloOption.Eds); } }
        public bool HasScanOption { get { return HasOption(DeloOption.Scan); } }
        public bool HasStreamScanOption { get { return HasOption(DeloOption.StreamScan); } }
        public bool HasPrintBarCodeOption { get { return HasOption(DeloOption.PrintBarCode); } }
        public bool HasNotificationOption { get { return HasOption(DeloOption.Notification); } }
        public bool HasFindBarCodeOption { get { return HasOption(DeloOption.FindBarCode); } }
        public bool HasMobileCabinetOption { get { return HasOption(DeloOption.MobileCabinet); } }
        public bool HasMobileChiefOption { get { return HasOption(DeloOption.ARM); } }
        public bool HasBrirariaDesktopService { get { return HasOption(DeloOption.BrirariaDesktopService); } }
        #endregion

        #region Абсолютные

        /// <summary>
        /// Each property below tests only the plain DELO_RIGHTS flag, without regard to
        /// departments, organisations or document groups.
        /// </summary>
        public bool HasAdmin { get { return HasDeloRight(AbsoluteRight.Admin); } }
        public bool HasSearchInAllCards { get { return HasDeloRight(AbsoluteRight.SearchInAllCards); } }
        public bool HasSendRegistry { get { return HasDeloRight(AbsoluteRight.SendRegistry); } }
        public bool HasViewAllResolutions { get { return HasDeloRight(AbsoluteRight.ViewAllResolution); } }
        public bool HasAddResolution { get { return HasDeloRight(AbsoluteRight.AddResolution); } }
        public bool HasExecResolution { get { return HasDeloRight(AbsoluteRight.ExecResolution); } }
        public bool HasControlResolution { get { return HasDeloRight(AbsoluteRight.ControlResolution); } }
        public bool HasAddCitizen { get { return HasDeloRight(AbsoluteRight.AddCitizen); } }
        public bool HasAddOrganization { get { return HasDeloRight(AbsoluteRight.AddOrganization); } }
        public bool HasEditCitizen { get { return HasDeloRight(AbsoluteRight.EditCitizen); } }
        public bool HasEditOrganization { get { return HasDeloRight(AbsoluteRight.EditOrganization); } }
        /// <summary>
        /// The "AllFields" and "EmptyFields" properties split one right by level: the full flag
        /// means every field may be edited, and the own flag gives the "EmptyFields" variant.
        /// Either level also makes HasEditCitizen or HasEditOrganization true.
        /// </summary>
        public bool HasEditCitizenAllFields { get { return GetDeloRightFlag(AbsoluteRight.EditCitizen) == DeloRightValues.RIGHT_FULL; } }
        public bool HasEditOrganizationAllFields { get { return GetDeloRightFlag(AbsoluteRight.EditOrganization) == DeloRightValues.RIGHT_FULL; } }
        public bool HasEditCitizenEmptyFields { get { return GetDeloRightFlag(AbsoluteRight.EditCitizen) == DeloRightValues.RIGHT_OWN; } }
        public bool HasEditOrganizationEmptyFields { get { return GetDeloRightFlag(AbsoluteRight.EditOrganization) == DeloRightValues.RIGHT_OWN; } }
        public bool HasEditFreeNum { get { return HasDeloRight(AbsoluteRight.EditFreeNum); } }
        /// <summary>
        /// Право на визирование проекта
        /// </summary>
        public bool HasVisaProject { get { return HasDeloRight(AbsoluteRight.VisaProject); } }
        public bool HasSignProject { get { return HasDeloRight(AbsoluteRight.SignProject); } }
        public bool HasMakeSystemQuery { get { return HasDeloRight(AbsoluteRight.MakeSystemQuery); } }
        public bool HasGroupDeleteDoc { get { return HasDeloRight(AbsoluteRight.GroupDeleteDoc); } }
        public bool HasManageNotifications { get { return HasDeloRight(AbsoluteRight.ManageNotifications); } }
        public bool HasReadFileInAllCards { get { return HasDeloRight(AbsoluteRight.ReadFileInAllCards); } }
        public bool HasAddResolutionProject { get { return HasDeloRight(AbsoluteRight.AddResolutionProject); } }
        /// <summary>
        /// Not a separate position: it is true when the AddResolutionProject flag is at the own
        /// level, so it and HasAddResolutionProject can both be true.
        /// </summary>
        public bool HasSendResolutionProject { get { return GetDeloRightFlag(AbsoluteRight.AddResolutionProject) == DeloRightValues.RIGHT_OWN; } }
        public bool HasViewConfidentionalRc { get { return HasDeloRight(AbsoluteRight.ViewConfidentionalRc); } }
        public bool HasViewConfidentionalFile { get { return HasDeloRight(AbsoluteRight.ViewConfidentionalFile); } }
        public bool HasViewStrictAccessFile { get { return HasDeloRight(AbsoluteRight.ViewStrictAccessFile); } }
        public bool HasAddResolutionIsUnlim { get { return HasDeloRight(AbsoluteRight.AddResolutionIsUnlim); } }
        public bool HasAddResolutionProjectIsUnlim { get { return HasDeloRight(AbsoluteRight.AddResolutionProjectIsUnlim); } }
        public bool HasAddProject { get { return HasDeloRight(AbsoluteRight.AddProject); } }
        public bool HasSSTU { get { return HasDeloRight(AbsoluteRight.SSTU); } }
        /// <summary>
        /// HasAddNP and HassEditNP read the same positions as the AddDossier and WorkWithDossier
        /// rights.
        /// </summary>
        public bool HasAddNP { get { return HasDeloRight(AbsoluteRight.AddDossier); } }
        public bool HassEditNP { get { return HasDeloRight(AbsoluteRight.WorkWithDossier); } }
        #region Согласно

        public bool HasExecProject { get { return HasDeloRight(AbsoluteRight.ExecProject); } }

        public bool HasViewProject { get { return HasDeloRight(AbsoluteRight.ViewProject); } }
        #endregion
        #region Группы поиска по интересующим

        /// <summary>
        /// Наличие права "Использовать свои группы поиска по интересующим"
        /// </summary>
        public bool HasUseSrchGroup { get { return HasDeloRight(AbsoluteRight.UseSrchGroup); } }
        #endregion

        #region МИПА

        /// <summary>
        /// Наличие права "Работать с МИПА"
        /// </summary>
        public bool HasWorkWithMIPA { get { return HasDeloRight(AbsoluteRight.MIPA); } }
        #endregion
        #endregion
        #endregion

        #region Технологические разрешения

        /// <summary>
        /// Наличие технического разрешения для пользователя
        /// </summary>
        public bool HasTechRight(TechRight techRigh)
        {
            // An empty string, or a right whose position lies past the end of TECH_RIGHTS, gives
            // false before the admin check runs.
            if (string.IsNullOrEmpty(_user.TECH_RIGHTS)) return false;
            if ((int)techRigh > _user.TECH_RIGHTS.Length) return false;
            //Есть технологические права и пользователь - администратор
            return HasAdmin && (_user.TECH_RIGHTS.Substring((int)techRigh - 1, 1) == "1");
        }

        #region При работе с учетными документами

        /// <summary>
        /// Наличие права на установку резолюций по подразделению
        /// </summary>
        public bool HasAddResolutionFor(string dueDep, Func<string, string> getDueOrg)
        {
            // The resolution, visa and sign wrappers pass getDueOrg through, so they can handle
            // departments outside the "0." tree via the organisation branch.
            return HasDeloRightFor(AbsoluteRight.AddResolution, dueDep, getDueOrg);
        }
        /// <summary>
        /// Наличие права на установку резолюций по подразделению
        /// </summary>
        public bool HasAddResolutionProjectFor(string dueDep, Func<string, string> getDueOrg)
        {
            return HasDeloRightFor(AbsoluteRight.AddResolutionProject, dueDep, getDueOrg);
        }

        /// <summary>
        /// Наличие права исполнения по подразделению
        /// </summary>
        public bool HasExecResolutionFor(string dueDep, Func<string, string> getDueOrg)
        {
            return HasDeloRightFor(AbsoluteRight.ExecResolution, dueDep, getDueOrg);
        }

        /// <summary>
        /// Наличие права контроля по подразделению
        /// </summary>
        public bool HasControlResolutionFor(string dueDep, Func<string, string> getDueOrg)
        {
            return HasDeloRightFor(AbsoluteRight.ControlResolution, dueDep, getDueOrg);
        }

        /// <summary>
        /// Наличие права на визирование по подразделению
        /// </summary>
        public bool HasVisaProjectFor(string dueDep, Func<string, string> getDueOrg)
        {
            return HasDeloRightFor(AbsoluteRight.VisaProject, dueDep, getDueOrg);
        }

        /// <summary>
        /// Наличие права на закрытые РК по подразделению
        /// </summary>
        public bool HasViewConfidentionalRcFor(string dueDep)
        {
            // Passes no organisation callback, so only department codes starting with "0." can be
            // checked without an exception.
            return HasDeloRightFor(AbsoluteRight.ViewConfidentionalRc, dueDep, null);
        }

        /// <summary>
        /// Наличие права на закрытые файлы по подразделению
        /// </summary>
        public bool HasViewConfidentionalFileFor(string dueDep)
        {
            // Uses the nested-department rule of the confidential/strict branch, where an entry on
            // a parent with DEEP set, or on a child, counts.
            return HasDeloRightFor(AbsoluteRight.ViewConfidentionalFile, dueDep, null);
        }

        /// <summary>
        /// Наличие права на закрытые файлы по подразделению
        /// </summary>
        public bool HasViewStrictAccessFileFor(string dueDep)
        {
            return HasDeloRightFor(AbsoluteRight.ViewStrictAccessFile, dueDep, null);
        }
        /// <summary>
        /// Наличие права на подписание документов по подразделению
        /// </summary>
        public bool HasSignProjectFor(string dueDep, Func<string, string> getDueOrg)
        {
            return HasDeloRightFor(AbsoluteRight.SignProject, dueDep, getDueOrg);
        }

        /// <summary>
        /// Согласно
        /// </summary>
        /// <param name="dueDep"></param>
        /// <returns></returns>
        public bool HasExecProjectFor(string dueDep)
        {
            // No callback is passed, so a dueDep outside the "0." tree throws in HasDeloRightFor.
            return HasDeloRightFor(AbsoluteRight.ExecProject, dueDep, null);
        }

        /// <summary>
        /// Проекты
        /// </summary>
        /// <param name="dueDep"></param>
        /// <returns></returns>
        public bool HasViewProjectFor(string dueDep)
        {
            return HasDeloRightFor(AbsoluteRight.ViewProject, dueDep, null);
        }
        #endregion

        #region При работе с регистрами

        /// <summary>
        /// Наличие права на формирование регистров без ограниченю отдела
        /// </summary>
        public bool HasSendRegistryUnlimit()
        {
            // Unlimited means every SendRegistry department entry is an allowed entry for the root
            // "0."; a user with the flag and no such entries at all also counts as unlimited.
            if (!HasDeloRight(AbsoluteRight.SendRegistry))
                return false;

            return !_user.USERDEP_List
                .Any(ud => (ud.FUNC_NUM == (int)AbsoluteRight.SendRegistry)
                    && ((ud.ALLOWED != 1) || (ud.DUE != "0.")));
        }

        /// <summary>
        /// Наличие права на просмотр регистра по подразделению
        /// </summary>
        public bool HasSendRegistryFor(string dueDep)
        {
            // Goes through the longest-prefix rule of the SendRegistry branch.
            return HasDeloRightFor(AbsoluteRight.SendRegistry, dueDep, null);
        }

        #endregion

        #region Работа с Номенклатурой дел Наличие права 

        /// <summary>
        /// Наличие права на добавление Номенклатурного дела
        /// </summary>
        public bool HasAddDossierFor(string dueDep)
        {
            // HasAddDossierFor and HasAddNPFor run the identical check, as do
            // HasWorkWithDossierFor and HasEditNPFor.
            return HasDeloRightFor(AbsoluteRight.AddDossier, dueDep, null);
        }

        /// <summary>
        /// Наличие права на работу с Номенклатурным делом
        /// </summary>
        public bool HasWorkWithDossierFor(string dueDep)
        {
            return HasDeloRightFor(AbsoluteRight.WorkWithDossier, dueDep, null);
        }

        /// <summary>
        /// Наличие права на добавление Номенклатурного дела
        /// </summary>
        public bool HasAddNPFor(string dueDep)
        {
            return HasDeloRightFor(AbsoluteRight.AddDossier, dueDep, null);
        }

        /// <summary>
        /// Наличие права на работу с Номенклатурным делом
        /// </summary>
        public bool HasEditNPFor(string dueDep)
        {
            return HasDeloRightFor(AbsoluteRight.WorkWithDossier, dueDep, null);
        }
        #endregion

        #region При работе с картотеками
        
        /// <summary>
        /// Наличие права поиска в картотеке
        /// </summary>
        public bool HasSearchInCard(string dueCard)
        {
            // Ignores document groups and uses the two-argument card check, where any non-none
            // flag grants.
            return HasCardRight(CardRight.SEARCH, dueCard);
        }

        /// <summary>
        /// Наличие права добавлять документы в картотеку
        /// </summary>
        public bool HasRegDocInCard(string dueCard, string dueDocgroup)
        {
            // A null registering card means an own-level REGDOC flag never grants here.
            return HasCardRight(CardRight.REGDOC, dueCard, dueDocgroup, null);
        }

        /// <summary>
        /// Наличие права редактировать документы в картотеке
        /// </summary>
        public bool HasEditDocInCard(string dueCard, string dueDocgroup, string dueCardReg)
        {
            // Defaults the right to EDITRC; the overload below lets callers check another card
            // right with the same own-card rule.
            return HasEditDocInCard(dueCard, dueDocgroup, dueCardReg, CardRight.EDITRC);
        }

        public bool HasEditDocInCard(string dueCard, string dueDocgroup, string dueCardReg, CardRight right)
        {
            return HasCardRight(right, dueCard, dueDocgroup, dueCardReg);
        }

        /// <summary>
        /// Наличие права работать с папкой (ссылка папки для вторых экземпляров)
        /// </summary>
        public bool IsFolderAvailable(long isnCab, int folderKind)
        {
            // Looks through cabinets under every card of the user; the first cabinet with this ISN
            // that reports the folder kind as available makes it true.
            return _user.USERCARD_List
                .SelectMany(uc => uc.USER_CABINET_List)
                .FirstOrDefault(ucab => (ucab.ISN_CABINET == isnCab)
                    && ucab.IsFolderAvailable(folderKind)) != null;
        }
        #endregion

        #region При работе с параметрами ДЕЛО

        /// <summary>
        /// Наличие определенного уровня доступа в параметрах системы
        /// </summary>
        public bool HasSecurAccess(long securlevel)
        {
            // Needs an entry for exactly this level; a higher or lower level in the list does not
            // count.
            return _user.USERSECUR_List
                .FirstOrDefault(us => us.SECURLEVEL == securlevel) != null;
        }

        /// <summary>
        /// Наличие определенного уровня доступа для файлов в параметрах системы
        /// </summary>
        public bool HasFileSecurAccess(long securlevel)
        {
            // Same exact-level rule, but against the file security list, which is kept apart from
            // the document one.
            return _user.USER_FILESECUR_List
                .FirstOrDefault(us => us.SECURLEVEL == securlevel) != null;
        }

        /// <summary>
        /// Наличие права на группу документов
        /// </summary>
        public bool HasDocgroupAccess(string dueDocgroup)
        {
            // Longest DUE prefix of the group wins, so a more specific denial overrides a broader
            // grant. No entry at all means no access.
            var udg = _user.USER_DOCGROUP_ACCESS_List
                .Where(udg => dueDocgroup.StartsWith(udg.DUE))
                .OrderByDescending(udg => udg.DUE.Length)
                .FirstOrDefault();
            return (udg != null) && (udg.ALLOWED == DocgroupAccess.ACCESS_ISSET);
        }
        #endregion

        #region При работе с конкретным документом

        /// <summary>
        /// Наличие конкретного технологического права для группы документов PRJ_DUE пользователя
        /// </summary>
        public bool HasSevSend(string dueCard, string dueDocgroup)
        {
            // Uses the document-group card check with no registering card, so only a non-own flag
            // grants.
            return HasCardRight(CardRight.SEVSEND, dueCard, dueDocgroup, null);
        }

        /// <summary>
        /// Наличие права регистрации проектов документов в группе документов
        /// </summary>
        public bool HasAddProjectForDocgroup(string due)
        {
            return HasDeloRightForDocgroup(AbsoluteRight.AddProject, due);
        }

        #endregion

        #region ЭЦП и Удаленное подписание

        /// <summary>
        /// Права EDM
        /// </summary>
        public bool HasAddEds
        {
            get
            {
                // Creating signatures needs all four conditions. In particular, a user configured
                // for a remote crypto server is refused here even when licensed.
                return SysContext.Current.SYS_PARMS.Licensed(DeloSubSystem.Eds) //Лицензия ЭЦП
                       && HasEdsOption //Опция Eds у пользователя
                       && !_user.Parms.REMOTE_CRYPTO_SERVER
                       && NotCBOrSignatura;
            }
        }
        public bool HasVerifEds
        {
            get
            {
                // Verification is allowed with either the local signature licence plus the user
                // option, or the remote signing licence alone. The CB condition below applies in
                // both cases.
                return ((SysContext.Current.SYS_PARMS.Licensed(DeloSubSystem.Eds) && HasEdsOption) //Лицензии есть и у пользователя Eds тоже
                        || SysContext.Current.SYS_PARMS.Licensed(DeloSubSystem.RemoutEds) //Есть лицензия на УП
                       ) && NotCBOrSignatura;
            }

        }

        /// <summary>
        /// Passes when the CB_FUNCTIONS option is off; otherwise the user's ANCUD parameter must be
        /// exactly "SIGNATURA".
        /// </summary>
        private bool NotCBOrSignatura => 
            !SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS") || //Нет функций ЦБ которые обязывают передавать признак "анцуд"
            _user.Parms.ANCUD == "SIGNATURA"; //Но у подписавшего признак заполнен как надо

        #endregion

        #region Технологические права

        /// <summary>
        /// Наличие конкретного технологического права для подразделения
        /// </summary>
        public bool HasTechRightFor(TechRight techRigh, string due)
        {
            // Every case first requires the tech flag together with the Admin right.
            if (!HasTechRight(techRigh))
                return false;

            switch (techRigh)
            {
                case TechRight.Users:
                    // No Users entries means the right is not limited to departments, so any due,
                    // including null, passes.
                    IEnumerable<USER_TECH_Entity> uts = _user.USER_TECH_List
                        .Where(ut => ut.FUNC_NUM == (int)techRigh);
                    if (uts.FirstOrDefault() == null)
                        return true;
                    if (String.IsNullOrEmpty(due))
                        return false;
                    // When the department is a node with a parent, the check moves up exactly one
                    // level to that parent, and the parent's DEPARTMENT_DUE must equal an entry's
                    // DUE exactly.
                    DEPARTMENT_Entity dep = new DEPARTMENT_Ref(due).Entity;
                    if (dep != null && dep.IS_NODE == 1 && dep.ParentRef != null)
                        dep = ((DEPARTMENT_Ref)dep.ParentRef).Entity;
                    // Reached when the DUE resolves to no department entity; this is reported as
                    // an error instead of returning false.
                    if (dep == null)
                        throw AppTrace.Err("Неправильное значение внутреннего кода DUE подразделения пользователя.");
                    var depDue = dep.DEPARTMENT_DUE;
                    return (uts.FirstOrDefault(ut => ut.DUE == depDue) != null);

                case TechRight.Rubrics:
                case TechRight.Docgroups:
                case TechRight.Departments:
                case TechRight.DeloNomenkl:
                case TechRight.Cabinets:
                case TechRight.ProcPeredachiDocs:
                    if (string.IsNullOrEmpty(due))
                        throw AppTrace.Err("Значение параметра DUE должно быть не пустой строкой.");
                    // Among entries whose DUE is a prefix of due, the last one in list order
                    // decides, not the longest. No match gives 0, so false. Entries "0.1." with
                    // ALLOWED 1 then "0." with ALLOWED 0, checked for "0.1.5.", return false.
                    var result = _user.USER_TECH_List.Where(ut =>
                            (ut.FUNC_NUM == (int)techRigh) &&
                            (due.StartsWith(ut.DUE))).Select(ut => ut.ALLOWED).DefaultIfEmpty(0).Last() == 1;
                    return result;
                // Tech rights not listed above need only the flag.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Again the tech flag plus Admin is required before any list is examined.
        /// </summary>
        public bool HasTechRightForAll(TechRight techRigh)
        {
            if (!HasTechRight(techRigh))
                return false;

            switch (techRigh)
            {
                case TechRight.Users:
                    // With a null due, HasTechRightFor returns true only when the user has no
                    // Users entries, so unrestricted means no department list.
                    return HasTechRightFor(TechRight.Users, null);
                case TechRight.Rubrics:
                case TechRight.Docgroups:
                case TechRight.Departments:
                case TechRight.DeloNomenkl:
                case TechRight.Cabinets:
                case TechRight.ProcPeredachiDocs:
                    // All-access means no entry for this right has ALLOWED other than 1; no
                    // entries at all also give true.
                    return !_user.USER_TECH_List.Any(ut =>
                        (ut.FUNC_NUM == (int)techRigh) &&
                        (ut.ALLOWED != 1));
                default:
                    return true;
            }
        }

        /// <summary>
        /// Наличие прав на регистрацию любого пользователя
        /// </summary>
        public bool HasTechRightForAllUsers
        {
            get
            {
                return HasTechRightForAll(TechRight.Users);
            }
        }

        /// <summary>
        /// Наличие технологического права "Работать со справочниками видов документов"
        /// </summary>
        public bool HasTechDocvid()
        {
            // A plain flag check with no DUE narrowing.
            return HasTechRight(TechRight.DocVid);
        }
        #endregion


        #region Маршрутизация

        /// <summary>
        /// Наличие техн. права на управление экземплярами бизнес-процессов указанного типа
        /// </summary>
        public bool HasTechBpmProcManage(long isnProcessType)
        {
            if (!HasTechRight(TechRight.BpmProcManage))
                return false;
            // Besides the tech flag, the process type must appear in the user's list; an empty
            // list denies every type.
            return _user.BPM_USER_PROCESS_TYPE_List.Any(e => e.ISN_PROCESS_TYPE == isnProcessType);
        }

        #endregion

        #region Разрешения потокового сканера

        /// <summary>
        /// Получение флага установленного разрешения
        /// </summary>
        public char GetStreamScanRightFlag(StreamScanRight right)
        {
            // Same positional encoding and undefined-to-none mapping as GetDeloRightFlag, applied
            // to STREAM_SCAN_RIGHTS.
            string s = _user.STREAM_SCAN_RIGHTS;
            if (string.IsNullOrEmpty(s)
                || (s.Length < (int)right))
                return DeloRightValues.RIGHT_NONE;
            char result = s[(int)right - 1];
            return (result != DeloRightValues.RIGHT_UNDEFINED)
                ? result
                : DeloRightValues.RIGHT_NONE;
        }

        /// <summary>
        /// Наличие права
        /// </summary>
        public bool HasStreamScanRight(StreamScanRight right)
        {
            return GetStreamScanRightFlag(right) != DeloRightValues.RIGHT_NONE;
        }
        /// <summary>
        /// Есть право работать со потоковым сканированием в потоке 1
        /// </summary>
        public bool HasStreamScanRun { get { return HasStreamScanRight(StreamScanRight.Run); } }

        /// <summary>
        /// Есть право настраивать потковое сканированние в потоке 1
        /// </summary>
        public bool HasStreamScanAdm { get { return HasStreamScanRight(StreamScanRight.Adm); } }
        #endregion
        #endregion

        /// <summary>
        /// Список прав, которые проверяются у пользователей со всеми источниками
        /// </summary>
        public static List<AbsoluteRight> UnlimitZoneOfAbsoluteRights
        {
            get
            {
                // Built on first access and then kept in a static field. The same list object is
                // returned to every caller, so a change made through it is seen by all later
                // callers.
                if (_unlimitZoneOfAbsoluteRights == null)
                {
                    _unlimitZoneOfAbsoluteRights = new[]
                    {
                        AbsoluteRight.Admin,
                        AbsoluteRight.SearchInAllCards,
                        AbsoluteRight.ViewAllResolution,
                        AbsoluteRight.GroupDeleteDoc,
                        AbsoluteRight.ReadFileInAllCards,
                        AbsoluteRight.UndeleteRc
                    }.ToList();
                }
                return _unlimitZoneOfAbsoluteRights;
            }
        }

        /// <summary>
        /// Список прав, которые проверяются у пользователей только с локальными источниками
        /// </summary>
        public static List<AbsoluteRight> LocalZoneOfAbsoluteRights
        {
            get
            {
                // Same lazy, shared-instance behaviour as the unlimited list above.
                if (_localZoneOfAbsoluteRights == null)
                {
                    _localZoneOfAbsoluteRights = new List<AbsoluteRight> {
                        AbsoluteRight.AddCitizen,
                        AbsoluteRight.AddOrganization,
                        AbsoluteRight.EditCitizen,
                        AbsoluteRight.EditOrganization,
                        AbsoluteRight.EditFreeNum,
                        AbsoluteRight.OnControl,
                        AbsoluteRight.MakeSystemQuery,
                        AbsoluteRight.ManageNotifications,
                        AbsoluteRight.UseSrchGroup,
                        AbsoluteRight.MIPA
                    };
                }
                return _localZoneOfAbsoluteRights;
            }
        }

        public static CardRight[] CARD_RIGHTS_WITH_DOCGROUP = {
                CardRight.REGDOC, CardRight.EDITRC, CardRight.DELRC,
                CardRight.ADDFILES, CardRight.READFILES, CardRight.UPDFILES, CardRight.DELFILES,
                CardRight.EDIT_AR_RC_VALUE, CardRight.EDIT_REF_RUBRIC, CardRight.EDIT_REF_LINK };

        /// <summary>
        /// Set only by the constructor; every check reads the entity's lists and strings through
        /// this reference at call time.
        /// </summary>
        private USER_CL_Entity _user;
        private int? _techAdminType; //кеширует TechAdminType
        /// <summary>
        /// Both static lists stay null until their property getters first build them.
        /// </summary>
        private static List<AbsoluteRight> _unlimitZoneOfAbsoluteRights = null;
        private static List<AbsoluteRight> _localZoneOfAbsoluteRights = null;
    }
}
