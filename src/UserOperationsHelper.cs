/*
 * Creates, fills, re-authenticates and deletes user records of the "Пользователи" classifier, and
 * checks the caller's rights before each change. CreateUserCl inserts the record inside a database
 * transaction. Unless the system parameter TECH_ADMIN_TYPE is 1, it then passes the record to
 * EnrichUser, which copies settings from another user by a digit mask and calls AdjustDLRights to
 * set up the department cabinet, card, security levels and default rights. AssignRole and
 * FillUserCl reuse this copying path for existing users. ChangeLogin switches the authentication
 * type and password, and EraseUser calls it before blanking the record and its child rows in its
 * own transaction.
 */
using Briraria.Delo.Abstractions;
using Briraria.Delo.Abstractions.ExtProt;
using ExtProtOperation = Briraria.Delo.Abstractions.ExtProt.ExtProtOperation;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.ExtProt;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Utils;
using Briraria.Delo.Wapi;
using Briraria.Platform.Identity;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Briraria.Delo96.Api
{
    public static class UserOperationsHelper
    {

        #region Create User
        /// <summary>
        /// Returns the real database ISN of the new user and requires the caller to be a security
        /// administrator. Every step after BeginDbTran, including EnrichUser, runs in one
        /// transaction, which is rolled back on any exception before the exception is rethrown.
        /// Department-derived values are filled only when dueDL is given, and explicit arguments
        /// take precedence over them.
        /// </summary>
        public static long CreateUserCl(WorkContext context, string classifName, string dueDL, string role, 
            long isn_copyfrom, string techDue, string note, int? userType = null, string surname = null, string copy_mask = "123456")
        {
            USER_CL_Entity user = context.User();
            if (!user.Rights.HasSecurityAdmin)
                throw AppTrace.Err("Недостаточно прав для создания пользователя.");

            // fromLetter decides whether the new record is enriched at once with role, rights and
            // copied settings; when TECH_ADMIN_TYPE is 1 only the bare record is saved.
            var fromLetter = false;
            if (SysContext.Current.SYS_PARMS.SystemParms.TECH_ADMIN_TYPE != 1)
                fromLetter = true;

            // The transaction is opened on context.Head, and the separate Changes saves made by
            // EnrichUser and AdjustDLRights run while it is still open.
            IHead head = context.Head;
            head.BeginDbTran();
            try
            {
                Changes changes = new Changes();

                // The ISN here is a temporary one from this Changes set; the real key is known
                // only after Save and is read back through SequenceMap below.
                USER_CL_Entity user4create = new USER_CL_Entity()
                {
                    _State = EntityStateEnum.Create,
                    ISN_LCLASSIF = changes.CreateTempISN(),
                    CLASSIF_NAME = classifName,
                    SURNAME_PATRON = !string.IsNullOrEmpty(surname) ? surname : classifName,
                    DELO_RIGHTS = "0",
                    IS_PASSWORD = 0
                };

                user4create.DELO_RIGHTS = "0";
                // Fixed initial value of AV_SYSTEMS; EraseUser later replaces every character of
                // this string with '0' and keeps its length.
                user4create.AV_SYSTEMS = "0000000000000000000000000000            ";

                // Можно создавать сразу ОС-аутентификацию ("по входу")
                if (userType != null)
                {
                    // Only types 3 and 4 are accepted at creation; any other value, or null,
                    // becomes -1, so userType 5 gives -1. ChangeLogin requires a password for type
                    // 3 and checks the login against the OS-authentication pattern for type 4.
                    if (userType == 3 || userType == 4)
                    {
                        user4create.USERTYPE = userType.Value;
                    }
                    else
                    {
                        user4create.USERTYPE = -1;
                    }
                }
                else
                {
                    user4create.USERTYPE = -1;
                }

                changes.Put(user4create);

                // Заполняем пользователя на основании карточки его отделения
                DEPARTMENT_Entity dep = null;
                if (!string.IsNullOrEmpty(dueDL))
                {
                    // dueDL is the position code, and its department card supplies the default
                    // surname, the login and the technical department, which is the position's
                    // parent.
                    dep = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(dueDL));
                    user4create.DUE_DEP = dep.DUE;
                    if (string.IsNullOrEmpty(surname))
                        user4create.SURNAME_PATRON = dep.SURNAME;
                    if (string.IsNullOrEmpty(classifName))
                    {
                        string upperSurname = dep.SURNAME.ToUpper();
                        // A missing login is built from the department surname in upper case, cut
                        // to at most 12 characters: a 15-letter surname gives its first 12
                        // letters, and a 5-letter one stays whole.
                        user4create.CLASSIF_NAME = upperSurname.Substring(0, Math.Min(12, upperSurname.Length));
                    }
                    // TECH_DUE_DEP is the department against which HasTechRightFor checks in this
                    // class are made when this user is later edited or copied.
                    user4create.TECH_DUE_DEP = dep.PARENT_DUE;

                }
                // An explicit techDue replaces the department's parent even when dueDL was given.
                if (!string.IsNullOrEmpty(techDue))
                    user4create.TECH_DUE_DEP = techDue;

                // Without an explicit note, the note takes the name of the technical department,
                // and "0." is excluded from that lookup.
                if (!string.IsNullOrEmpty(note))
                {
                    user4create.NOTE = note;
                }
                else if (!string.IsNullOrEmpty(user4create.TECH_DUE_DEP) && user4create.TECH_DUE_DEP != "0.")
                {
                    DEPARTMENT_Entity parnetDep = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(user4create.TECH_DUE_DEP));
                    user4create.NOTE = parnetDep.CLASSIF_NAME;
                }

                // Save must come before GetFixed, which maps the temporary ISN to the key assigned
                // on saving; EnrichUser then loads the user by that real key.
                changes.Save();

                long isnUser4create = changes.SequenceMap.GetFixed(user4create.ISN_LCLASSIF);

                if (fromLetter)
                {
                    // Runs inside the open transaction, so a failure while copying rights or
                    // settings also rolls back the new user record.
                    EnrichUser(context, isnUser4create, dueDL, role, isn_copyfrom, copy_mask);
                }

                head.Commit();
                
                return isnUser4create;
            }
            catch
            {
                // Any exception, including permission errors raised inside EnrichUser, undoes
                // everything done since BeginDbTran and is then rethrown unchanged.
                head.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Refills an existing user from the stored position, with a role and an optional copy
        /// source, and returns 0 on success. The caller needs the "Системный технолог" right, the
        /// Users tech right, and that right for the target's technical department. Unlike
        /// CreateUserCl, no transaction is opened here.
        /// </summary>
        public static int FillUserCl(WorkContext context, long isn_user, string role, long isn_copyfrom, string copy_mask = "1236")
        {

            var currentUserEntity = context.User();

            // The user is loaded before the rights checks, but a missing user is reported only
            // after the caller's general rights have passed.
            var userForEdit = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn_user));
            if (!currentUserEntity.Rights.HasDeloRight(AbsoluteRight.Admin))
                throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования пользователя.");

            if (!currentUserEntity.Rights.HasTechRight(TechRight.Users))
                throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования пользователя.");
            
            if (userForEdit == null)
                throw AppTrace.Err("Пользователь не существует.");

            if (!currentUserEntity.Rights.HasTechRightFor(TechRight.Users, userForEdit.TECH_DUE_DEP))
                throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования данного пользователя.");

            // The user's current DUE_DEP is passed as dueDL, so a user who has a position must be
            // given a non-empty role or EnrichUser throws.
            EnrichUser(context, isn_user, userForEdit.DUE_DEP, role, isn_copyfrom, copy_mask);
            
            return 0;
        }

        /// <summary>
        /// Заполняем пользователя по отделению-копии и подразделению dueDL
        /// copy_mask - маска копирования полей по ID вкладка AV = 1, IP = 2, UP = 3, RIGHT = 4, KL = 5, LIST = 6
        /// </summary>
        private static void EnrichUser(WorkContext context, long uisn, string dueDL, string role, long isn_copyfrom, string copy_mask = "1236")
        {
            // Проверка на наличие ДЛ и роли пользователя
            if (!string.IsNullOrEmpty(dueDL) && string.IsNullOrEmpty(role))
            {
                // A position without a role is rejected before anything is loaded or saved; with
                // no position the role may be empty.
                throw LogicTrace.Err("Не задана роль пользователя.");
            }

            USER_CL_Entity userCopy = null;
            // isn_copyfrom 0 means no source. Otherwise the source must exist, and the caller
            // needs the Users tech right for the source's technical department.
            if (isn_copyfrom != 0)
            {
                USER_CL_Entity currentUserEntity = context.User();
                userCopy = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn_copyfrom));
                if (userCopy == null)
                    throw AppTrace.Err("Пользователь не существует.");

                if (!currentUserEntity.Rights.HasTechRightFor(TechRight.Users, userCopy.TECH_DUE_DEP))
                    throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для копирования настроек от данного пользователя.");
            }
            // Загружаем пользователя
            USER_CL_Entity user = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(uisn));
            // Digits are tested with Contains, so their order in the mask does not matter: "36"
            // and "63" both copy parameters and STText lists. These copies run only when a source
            // user was given.
            if (userCopy != null)
            {
                // Скопировать настройки пользователя
                if (copy_mask.Contains("3"))
                    CopyUserParms(userCopy, user);

                // CopyUserLists and CopySTText save their own Changes at once, while the parameter
                // copy and the stream-scan rights only change the loaded user, which is saved
                // below.
                if (copy_mask.Contains("5"))
                    CopyUserLists(isn_copyfrom, uisn);

                if (copy_mask.Contains("4"))
                    user.STREAM_SCAN_RIGHTS = userCopy.STREAM_SCAN_RIGHTS;

                // Скопировать дополнительные права пользователя
                if (copy_mask.Contains("6"))
                    CopySTText(isn_copyfrom, uisn);
            }

            // Если не КП, то есть они указали dep_due записываем ДЛ и копируем парметры по ДЛ
            if (!string.IsNullOrEmpty(dueDL))
            {
                // Копируем права ДЛ
                AdjustDLRights(context, uisn, copy_mask.Contains("1") ? isn_copyfrom : 0, copy_mask);
            }
            // Если не выбрали ДЛ, то добавляем права на секретно
            else
            {
                // Добавляем права на секретно
                SECURITY_CL_Entity secur1 = new SECURITY_CL_Ref(1).Entity;
                // Security level 1 is granted only when its classifier entry exists and has
                // PROTECTED = 1; otherwise secur1 is cleared and both blocks below are skipped.
                if (secur1 != null && secur1.PROTECTED != 1) secur1 = null;

                // The level is added to the user's level list and to the file level list
                // separately, each only when that level is not already present, so repeated calls
                // add no duplicates.
                if (secur1 != null && !user.USERSECUR_List.Exists(l => l.SECURLEVEL == secur1.SECURLEVEL))
                {
                    USERSECUR_Entity newUserSecur = EntityUpdateHelper.CreateEmpty<USERSECUR_Entity>();
                    newUserSecur.SECURLEVEL = secur1.SECURLEVEL;
                    newUserSecur.ISN_LCLASSIF = user.ISN_LCLASSIF;
                    user.USERSECUR_List.AddUnique(newUserSecur);
                }

                if (secur1 != null && !user.USER_FILESECUR_List.Exists(l => l.SECURLEVEL == secur1.SECURLEVEL))
                {
                    USER_FILESECUR_Entity fileSecur = EntityUpdateHelper.CreateEmpty<USER_FILESECUR_Entity>();
                    fileSecur.SECURLEVEL = secur1.SECURLEVEL;
                    fileSecur.ISN_LCLASSIF = user.ISN_LCLASSIF;
                    user.USER_FILESECUR_List.AddUnique(fileSecur);
                }
            }

            // Записываем роль пользователя
            if (!string.IsNullOrEmpty(role))
            {
                // CopyUserParms above skips CATEGORY, so the role written here is not taken from
                // the copied parameters.
                user.Parms.CATEGORY = role;
            }
            
            Changes upUcl = new Changes();
            upUcl.Put(user);
            // Saved before AdjustDLRights, which loads the user again by ISN and relies on the
            // position stored here.
            upUcl.Save();

            // When dueDL was given, AdjustDLRights has already run above, and this second call
            // passes isn_copyfrom whatever the mask's "1" digit says. Most additions inside it are
            // guarded by existence checks. It also covers a stored position when dueDL was empty.
            if (!string.IsNullOrEmpty(user.DUE_DEP))
            {
                // Если пользователь уже записан в подразделение, но не выдали прав, подразделению то мы через роль дадим права!
                AdjustDLRights(context, uisn, isn_copyfrom, copy_mask);
            }
        }
        /// <summary>
        /// Корректировка прав ДЛ пользователя,копируются права только внутри подразделения, не копируются карточки адресации
        /// по нему можно проверить человек уже получил карточку для себя или нет, чтобы не добалять ему историю карточек
        /// copy_mask - маска копирования полей по ID вкладка AV = 1, IP = 2, UP = 3, RIGHT = 4, KL = 5, LIST = 6
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isn_user"></param>
        /// <param name="isn_copyfrom"></param>
        /// <param name="copy_mask"></param>
        public static void AdjustDLRights(WorkContext context, long isn_user, long isn_copyfrom, string copy_mask = "12")
        {
            // Works on the stored DUE_DEP of the user being edited, not on an argument, so the
            // position must be saved before this method is called.
            USER_CL_Entity user = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn_user));
            USER_CL_Entity currUser = context.User();
            string dueDep = user.DUE_DEP;
            CABINET_Entity cab_new = null;
            // The department is loaded for edit because a newly created cabinet is written back to
            // its ISN_CABINET below.
            var dep = EntityHelper.LoadForEdit<DEPARTMENT_Entity>(new DEPARTMENT_Ref(dueDep));
            // An existing department cabinet is reused. Otherwise a cabinet is created only if the
            // caller has the Cabinets tech right for the department's parent; if not, cab_new
            // stays null and no cabinet access is added later.
            if (dep.ISN_CABINET != null)
            {
                //устанавливаем кабинет для подразделения пользователя
                cab_new = dep.CABINET_Ref.Entity;
            }
            else if (currUser.Rights.HasTechRightFor(TechRight.Cabinets, dep.PARENT_DUE))
            {
                // Создаем кабинет по ДЛ
                CABINET_Helper cabhelp = new CABINET_Helper()
                {
                    Context = context,
                    Changes = new Changes()
                };
                // The new cabinet belongs to the parent department, is named after the department
                // surname and opens folders 1 to 10. It is saved in its own Changes and then
                // reloaded by the real ISN obtained from SequenceMap.
                cab_new = cabhelp.Create();
                cab_new.DUE = dep.PARENT_DUE;
                cab_new.CABINET_NAME = dep.SURNAME;
                cabhelp.OpenFolders(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
                cabhelp.Changes.Put(cab_new);
                cabhelp.Changes.Save();
                long newIsn = cabhelp.Changes.SequenceMap.GetFixed(cab_new.ISN_CABINET);
                cab_new = EntityHelper.Load<CABINET_Entity>(new CABINET_Ref(newIsn));
            }
            // This branch sees a cabinet only when one was just created, because a reused cabinet
            // means ISN_CABINET already has a value. The right check repeats the one above, since
            // cab_new.DUE was set to dep.PARENT_DUE.
            if (cab_new != null && !dep.ISN_CABINET.HasValue && currUser.Rights.HasTechRightFor(TechRight.Cabinets, cab_new.DUE))
            {
                dep.ISN_CABINET = cab_new.ISN_CABINET;
                Changes upDep = new Changes();
                upDep.Put(dep);
                upDep.Save();
            }
            // Rows appended through this helper and the edits to user below end with the single
            // Save on helper.Changes at the end of the method.
            USER_CL_Helper helper = new USER_CL_Helper()
            {
                UserCl = user,
                Context = context,
                Changes = new Changes()
            };

            // toCARD is the card department of the user's position; the home card, card rights and
            // cabinet access below are set up for it.
            var toCARD = user.DEP_Ref.Entity.DEPARTMENT_DUE;
            // Same level-1 grant as in EnrichUser, repeated here so that callers reaching this
            // method directly, such as AssignRole, also get it.
            SECURITY_CL_Entity secur1 = new SECURITY_CL_Ref(1).Entity;
            if (secur1 != null && secur1.PROTECTED != 1) secur1 = null;
            
            if (secur1 != null && !user.USERSECUR_List.Exists(l => l.SECURLEVEL == secur1.SECURLEVEL))
            {
                USERSECUR_Entity newUserSecur = EntityUpdateHelper.CreateEmpty<USERSECUR_Entity>();
                newUserSecur.SECURLEVEL = secur1.SECURLEVEL;
                newUserSecur.ISN_LCLASSIF = user.ISN_LCLASSIF;
                user.USERSECUR_List.AddUnique(newUserSecur);
            }

            if (secur1 != null && !user.USER_FILESECUR_List.Exists(l => l.SECURLEVEL == secur1.SECURLEVEL))
            {
                USER_FILESECUR_Entity fileSecur = EntityUpdateHelper.CreateEmpty<USER_FILESECUR_Entity>();
                fileSecur.SECURLEVEL = secur1.SECURLEVEL;
                fileSecur.ISN_LCLASSIF = user.ISN_LCLASSIF;
                user.USER_FILESECUR_List.AddUnique(fileSecur);
            }

            // Everything up to the card set-up below is copied only when the source user is
            // non-zero.
            if (isn_copyfrom != 0)
            {
                USER_CL_Entity userFrom = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn_copyfrom));
                #region Secur and Filesecur
                // Security levels are merged: levels the source has and the target lacks are
                // added, and none are removed.
                foreach (USERSECUR_Entity srcus in userFrom.USERSECUR_List)
                {
                    if (user.USERSECUR_List.Exists(l => l.SECURLEVEL == srcus.SECURLEVEL) == false)
                    {
                        USERSECUR_Entity newUserSecur = EntityUpdateHelper.CreateEmpty<USERSECUR_Entity>();
                        newUserSecur.SECURLEVEL = srcus.SECURLEVEL;
                        newUserSecur.ISN_LCLASSIF = user.ISN_LCLASSIF;
                        user.USERSECUR_List.AddUnique(newUserSecur);
                    }
                }

                foreach (USER_FILESECUR_Entity srcus in userFrom.USER_FILESECUR_List)
                {
                    if (user.USER_FILESECUR_List.Exists(l => l.SECURLEVEL == srcus.SECURLEVEL) == false)
                    {
                        USER_FILESECUR_Entity fileSecur = EntityUpdateHelper.CreateEmpty<USER_FILESECUR_Entity>();
                        fileSecur.SECURLEVEL = srcus.SECURLEVEL;
                        fileSecur.ISN_LCLASSIF = user.ISN_LCLASSIF;
                        user.USER_FILESECUR_List.AddUnique(fileSecur);
                    }
                }
                #endregion
                // Базовые права копируем вообще всегда
                user.DELO_RIGHTS = userFrom.DELO_RIGHTS;
                // These rights strings are replaced whole, unlike the lists around them, which are
                // merged.
                user.TECH_RIGHTS = userFrom.TECH_RIGHTS;
                user.ARCHIVE_RIGTHS = userFrom.ARCHIVE_RIGTHS;
                user.STREAM_SCAN_RIGHTS = userFrom.STREAM_SCAN_RIGHTS;

                #region Copy technological rights
                foreach (USER_TECH_Entity copyRight in userFrom.USER_TECH_List)
                {
                    // Tech rights are matched on classifier, function number and DUE. A match only
                    // takes the source's ALLOWED value, so target rows absent from the source are
                    // kept.
                    var right = user.USER_TECH_List.FirstOrDefault(t => t.CLASSIF_ID == copyRight.CLASSIF_ID && t.FUNC_NUM == copyRight.FUNC_NUM && t.DUE == copyRight.DUE);
                    if (right == null)
                    {
                        right = EntityUpdateHelper.CreateEmpty<USER_TECH_Entity>();
                        right.FUNC_NUM = copyRight.FUNC_NUM;
                        right.DUE = copyRight.DUE;
                        right.ISN_LCLASSIF = user.ISN_LCLASSIF;
                        right.ALLOWED = copyRight.ALLOWED;
                        right.CLASSIF_ID = copyRight.CLASSIF_ID;
                        user.USER_TECH_List.Add(right);
                    }
                    else
                    {
                        right.ALLOWED = copyRight.ALLOWED;
                    }
                }
                #endregion

                #region Copy doc groupe rights
                foreach (USER_RIGHT_DOCGROUP_Entity copyRight in userFrom.USER_RIGHT_DOCGROUP_List)
                {
                    // Document-group rights are matched on function number and DUE only, with the
                    // same rule: add the row, or overwrite ALLOWED.
                    var right = user.USER_RIGHT_DOCGROUP_List.FirstOrDefault(t => t.FUNC_NUM == copyRight.FUNC_NUM && t.DUE == copyRight.DUE);
                    if (right == null)
                    {
                        right = EntityUpdateHelper.CreateEmpty<USER_RIGHT_DOCGROUP_Entity>();
                        right.FUNC_NUM = copyRight.FUNC_NUM;
                        right.DUE = copyRight.DUE;
                        right.ISN_LCLASSIF = user.ISN_LCLASSIF;
                        right.ALLOWED = copyRight.ALLOWED;
                        user.USER_RIGHT_DOCGROUP_List.Add(right);
                    }
                    else
                    {
                        right.ALLOWED = copyRight.ALLOWED;
                    }
                }
                #endregion

                // Digit "1" also copies department rights, organisation rights and org-type
                // editing rights.
                if (copy_mask.Contains("1"))
                {
                    // Копируем права по отделениям в пределах подразделения пользователя без карточек адресации
                    foreach (USERDEP_Entity udep in userFrom.USERDEP_List)
                    {
                        // A right on the source's own position is moved to the target's position,
                        // so a source at position A holding a right on A gives the target that
                        // right on its own position. Rights on other departments keep their DUE
                        // and DEEP, while moved rights keep the DEEP that Append_USERDEP gives
                        // them.
                        string dep_sved = userFrom.DUE_DEP == udep.DUE ? user.DUE_DEP : udep.DUE;
                        // The duplicate check uses the mapped DUE, so a right the target already
                        // holds on its own position is not appended again.
                        if (!user.USERDEP_List.Exists(ud => ud.DUE == dep_sved && ud.FUNC_NUM == udep.FUNC_NUM))
                        {
                            USERDEP_Entity right = helper.Append_USERDEP(dep_sved, (AbsoluteRight)udep.FUNC_NUM);
                            if (userFrom.DUE_DEP != udep.DUE)
                                right.DEEP = udep.DEEP;
                        }
                    }

                    // Копируем комбинированные права на подразделения и отделения
                    foreach (USER_ORGANIZ_Entity uorg in userFrom.USER_ORGANIZ_List)
                    {
                        if (!user.USER_ORGANIZ_List.Exists(l => l.DUE == uorg.DUE && l.FUNC_NUM == uorg.FUNC_NUM))
                        {
                            USER_ORGANIZ_Entity user_org = EntityUpdateHelper.CreateEmpty<USER_ORGANIZ_Entity>();
                            user_org.ISN_LCLASSIF = user.ISN_LCLASSIF;
                            user_org.FUNC_NUM = uorg.FUNC_NUM;
                            user_org.DUE = uorg.DUE;
                            // WEIGHT is the list size before adding, so new entries go after
                            // existing ones: with three rows present, the first copied row gets 3
                            // and the next gets 4.
                            user_org.WEIGHT = user.USER_ORGANIZ_List.Count;
                            user.USER_ORGANIZ_List.Add(user_org);
                        }
                    }

                    // Копируем права редактирования админструктуры (типа организации)
                    foreach (USER_EDIT_ORG_TYPE_Entity uorg_type in userFrom.USER_EDIT_ORG_TYPE_List)
                    {
                        // Org-type rights are keyed only by ISN_ORG_TYPE, and a type the target
                        // already has is left as it is.
                        if (!user.USER_EDIT_ORG_TYPE_List.Exists(t => t.ISN_ORG_TYPE == uorg_type.ISN_ORG_TYPE))
                        {
                            USER_EDIT_ORG_TYPE_Entity user_org = EntityUpdateHelper.CreateEmpty<USER_EDIT_ORG_TYPE_Entity>();
                            user_org.ISN_USER = user.ISN_LCLASSIF;
                            user_org.ISN_ORG_TYPE = uorg_type.ISN_ORG_TYPE;
                            user.USER_EDIT_ORG_TYPE_List.Add(user_org);
                        }
                    }
                    // Проверяем какие права были назначены и есть ли они у источника. Приводим их к минимальному уровню!
                    for (int i = 0; i < userFrom.DELO_RIGHTS.ToArray().Length; i++)
                    {
                        if (i <= user.DELO_RIGHTS.Length && userFrom.DELO_RIGHTS.ToArray()[i] == '2' && user.DELO_RIGHTS.ToArray()[i] == '1')
                        {
                            user.DELO_RIGHTS.ToArray()[i] = '2';
                        }
                    }
                }

                // Digit "2" copies the source's cards. The card of the source's own position is
                // mapped to the target's toCARD, and other cards keep their DUE.
                if (copy_mask.Contains("2"))
                {
                    // dueDepFrom stays null for a source without a position, and then no card
                    // matches it for remapping.
                    string dueDepFrom = null;
                    if (!string.IsNullOrEmpty(userFrom.DUE_DEP))
                        dueDepFrom = userFrom.DEP_Ref.Entity.DEPARTMENT_DUE;

                    foreach (USERCARD_Entity ucard in userFrom.USERCARD_List)
                    {
                        string cardDUEnew = dueDepFrom == ucard.DUE ? toCARD : ucard.DUE;
                        // An existing target card with that DUE is reused; otherwise
                        // Append_USERCARD adds one.
                        USERCARD_Entity toUSERCARD = user.USERCARD_List.FirstOrDefault(c => c.DUE == cardDUEnew);
                        if (toUSERCARD == null)
                            toUSERCARD = helper.Append_USERCARD(new DEPARTMENT_Ref(cardDUEnew));

                        // только для родительской карточки
                        if (toUSERCARD.DUE == ucard.DUE)
                        {
                            // Копируем кабинеты и параметры
                            foreach (USER_CABINET_Entity ucab in ucard.USER_CABINET_List)
                            {
                                // Cabinet access is copied only for cards that kept the source's
                                // DUE, not for the remapped card. A cabinet is skipped when the
                                // target card already lists it for this user and card.
                                if (!toUSERCARD.USER_CABINET_List.Exists(c => c.DEPARTMENT_DUE == toUSERCARD.DUE && c.ISN_LCLASSIF == user.ISN_LCLASSIF && c.ISN_CABINET == ucab.ISN_CABINET))
                                {
                                    // Copied cabinets never become home cabinets here; the
                                    // visibility flags and available folders come from the source
                                    // entry.
                                    var ucab2 = helper.Append_USERCAB(toUSERCARD, new CABINET_Ref(ucab.ISN_CABINET));
                                    ucab2.HOME_CABINET = 0;
                                    ucab2.HIDE_INACCESSIBLE_PRJ = ucab.HIDE_INACCESSIBLE_PRJ;
                                    ucab2.HIDE_INACCESSIBLE = ucab.HIDE_INACCESSIBLE;
                                    ucab2.FOLDERS_AVAILABLE = ucab.FOLDERS_AVAILABLE;
                                }
                            }
                            // Из полученных обнуляем домашнюю карточку
                            toUSERCARD.HOME_CARD = 0;
                        }
                        // FUNCLIST is overwritten on every copied card, including the remapped
                        // one, while the document-group rights below are merged by DUE and
                        // function number.
                        toUSERCARD.FUNCLIST = ucard.FUNCLIST;

                        // Копируем права по группам документов
                        foreach (USER_CARD_DOCGROUP_Entity ucd in ucard.USER_CARD_DOCGROUP_List)
                        {
                            if (!toUSERCARD.USER_CARD_DOCGROUP_List.Exists(ucdg => ucdg.DUE == ucd.DUE && ucdg.FUNC_NUM == ucd.FUNC_NUM))
                            {
                                USER_CARD_DOCGROUP_Entity right = helper.Append_USER_CARD_DG(toUSERCARD, new USER_CARD_DOCGROUP_Ref(user.ISN_LCLASSIF, toUSERCARD.DUE, ucd.DUE, ucd.FUNC_NUM));
                                right.ALLOWED = ucd.ALLOWED;
                                right.FUNC_NUM = ucd.FUNC_NUM;
                            }
                        }
                    }
                }
                // Копируем роль пользователя
                if (copy_mask.Contains("2") || copy_mask.Contains("1"))
                {
                    // The role is copied for digit "1" or "2". CopyRole does nothing when the
                    // target has no position or the source has no CATEGORY parameter.
                    CopyRole(userFrom, user);
                }
            }

            // Подгрузка доступов к карточкам
            USERCARD_Entity newUSERCARD = user.USERCARD_List.FirstOrDefault(c => c.DUE == toCARD);
            // The position's card is ensured with or without a source. A newly added card starts
            // from a fixed FUNCLIST before the three rights below are added.
            if (newUSERCARD == null)
            {
                newUSERCARD = helper.Append_USERCARD(new DEPARTMENT_Ref(toCARD));
                newUSERCARD.FUNCLIST = "010000000000000000";
            }

            // AppendFuncList runs on every call, whether the card is new or already existed.
            helper.AppendFuncList(newUSERCARD, new CardRight[] { CardRight.SEARCH, CardRight.READFILES, CardRight.VIEWRESOL });

            // Если у карточки нет полного доступа к домашней папке, то добавляем их!
            if (!newUSERCARD.USER_CARD_DOCGROUP_List.Any(udg => udg.FUNC_NUM == (int)CardRight.READFILES && udg.DUE == "0." && udg.DUE_CARD == newUSERCARD.DUE))
            {
                // Adds an allowed READFILES right on the "0." group for this card, unless such a
                // row already exists.
                newUSERCARD.USER_CARD_DOCGROUP_List.Add(new USER_CARD_DOCGROUP_Entity() { DUE = "0.", ISN_LCLASSIF = newUSERCARD.ISN_LCLASSIF, DUE_CARD = newUSERCARD.DUE, FUNC_NUM = (int)CardRight.READFILES, ALLOWED = 1 });
            }

            // The position's card becomes home only if the user has no home card at all. This also
            // covers a user whose home card was reset to 0 while cards were copied above.
            if (!user.USERCARD_List.Exists(c => c.HOME_CARD == 1))
                newUSERCARD.HOME_CARD = 1;

            // Подгрузка доступов к кабинетам при необходимости
            USER_CABINET_Entity userCABINET = cab_new == null ? null : newUSERCARD.USER_CABINET_List.FirstOrDefault(c => c.DEPARTMENT_DUE == toCARD && c.ISN_CABINET == cab_new.ISN_CABINET);
            // Access to the department cabinet on the position's card is added when it is missing;
            // without a cabinet nothing happens.
            if (userCABINET == null && cab_new != null)
            {
                userCABINET = helper.Append_USERCAB(newUSERCARD, new CABINET_Ref(cab_new.ISN_CABINET));
            }

            if (userCABINET != null)
            {
                // The folder string is overwritten on every call, including for an access row that
                // already existed.
                userCABINET.FOLDERS_AVAILABLE = "123456789A";

                // The home cabinet is set only when the card has none yet.
                if (!newUSERCARD.USER_CABINET_List.Exists(cab => cab.HOME_CABINET == 1))
                    userCABINET.HOME_CABINET = 1;
            }


            #region Copy others rights

            // Выполнениние резолюции
            if (!user.Rights.HasExecResolutionFor(dueDep, ClassifHelper.DueDep2DueOrganiz))
                helper.Append_USERDEP(dueDep, AbsoluteRight.ExecResolution, true);

            // Визирование и подписание проекта
            if (!user.Rights.HasVisaProjectFor(dueDep, ClassifHelper.DueDep2DueOrganiz))
                helper.Append_USERDEP(dueDep, AbsoluteRight.VisaProject, true);

            // Each default right is appended on the user's own position only when the user's
            // rights do not already cover it. The execution, visa and sign checks also pass
            // ClassifHelper.DueDep2DueOrganiz to the rights lookup.
            if (!user.Rights.HasSignProjectFor(dueDep, ClassifHelper.DueDep2DueOrganiz))
                helper.Append_USERDEP(dueDep, AbsoluteRight.SignProject, true);

            if (!user.Rights.HasAddDossierFor(dueDep))
                helper.Append_USERDEP(dueDep, AbsoluteRight.AddDossier, true);

            if (!user.Rights.HasWorkWithDossierFor(dueDep))
                helper.Append_USERDEP(dueDep, AbsoluteRight.WorkWithDossier, true);

            // Исполнение документа в проекте
            if (!user.Rights.HasExecProjectFor(dueDep))
                helper.Append_USERDEP(dueDep, AbsoluteRight.ExecProject, true);

            // Просмотр конфиденциальных regcard
            if (!user.Rights.HasViewConfidentionalRcFor(dueDep))
                helper.Append_USERDEP(dueDep, AbsoluteRight.ViewConfidentionalRc, true);

            // Просмотр конфиденциальных файлов
            if (!user.Rights.HasViewConfidentionalFileFor(dueDep))
                helper.Append_USERDEP(dueDep, AbsoluteRight.ViewConfidentionalFile, true);

            if (!user.Rights.HasViewStrictAccessFileFor(dueDep))
                helper.Append_USERDEP(dueDep, AbsoluteRight.ViewStrictAccessFile, true);
            #endregion

            // The user, with every list changed above, is put last, so the helper's appended rows
            // and the user's edits go through one Save.
            helper.Changes.Put(user);
            helper.Changes.Save();
        }
        #endregion

        #region ChangeLogin
        /// <summary>
        /// Switches a user's authentication type, login and password, and returns 0. A null
        /// userType keeps the current type, and a blank classifName keeps the login. Failures
        /// before saving are written to the external protocol when the context has one, and are
        /// then rethrown.
        /// </summary>
        public static int ChangeLogin(WorkContext context, long isn_user, int? userType, string classifName, string pass, bool callFromErase = false)
        {
            USER_CL_Entity upd_ucl = null;
            int oldAuth = -1;

            // The protocol note mentions a password change only when a password was passed.
            string extProtMessage = (!string.IsNullOrEmpty(pass) ? "(смена пароля)" : null);

            ExtProtBuffer extProtBuffer = null;

            // Without context.ExtProt no buffer is created, and failures are simply rethrown.
            if (context.ExtProt != null)
                extProtBuffer = new ExtProtBuffer();

            try
            {
                // ISN 0 is refused before any rights check.
                if (isn_user == 0)
                    throw AppTrace.Err("Запрещено изменять пользователя-владельца БД.");

                USER_CL_Entity user = context.User();
                // callFromErase with userType -1, as EraseUser passes it, lets a security
                // administrator skip the three rights checks below; in every other case all three
                // apply.
                bool callFromErase_UserAccountEffect = callFromErase && user.Rights.HasSecurityAdmin && userType == -1;

                if (!callFromErase_UserAccountEffect && !user.Rights.HasDeloRight(AbsoluteRight.Admin))
                    throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования пользователя.");

                if (!callFromErase_UserAccountEffect && !user.Rights.HasTechRight(TechRight.Users))
                    throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования пользователя.");

                upd_ucl = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn_user));

                if (upd_ucl == null)
                    throw AppTrace.Err("Пользователь не существует.");

                // A blank CLASSIF_NAME marks a deleted user, because EraseUser stores a single
                // space there.
                if (string.IsNullOrWhiteSpace(upd_ucl.CLASSIF_NAME))
                    throw AppTrace.Err("Пользователь удалён.");

                if (!callFromErase_UserAccountEffect && !user.Rights.HasTechRightFor(TechRight.Users, upd_ucl.TECH_DUE_DEP))
                    throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования данного пользователя.");

                oldAuth = upd_ucl.USERTYPE;
                string oldLogin = upd_ucl.CLASSIF_NAME;
                string oldOracleId = upd_ucl.ORACLE_ID;

                // Type and login are updated first, so the checks below apply to the resulting
                // values: a user already of type 3, called with no userType, still needs a
                // password.
                if (userType != null)
                    upd_ucl.USERTYPE = userType.Value;

                if (!string.IsNullOrWhiteSpace(classifName))
                    upd_ucl.CLASSIF_NAME = classifName;

                if (string.IsNullOrEmpty(pass) && upd_ucl.USERTYPE == 3)
                    throw LogicTrace.Err("Не задан пароль.");

                if (userType == 4)
                {
                    if (!System.Text.RegularExpressions.Regex.IsMatch(upd_ucl.CLASSIF_NAME, @"^[^\\/:\*\?""<>\|]{1,256}@[^,~:!@#\$%\^&'\(\)\{\}_ ]{2,255}$", RegexOptions.CultureInvariant))
                        throw LogicTrace.Err("Логин пользователя не соответствует шаблону ОС-аутентификации.");
                }

                // Errors from the domain check are swallowed, so a login that cannot be confirmed
                // in the domain is still saved.
                if (userType == 4)
                {
                    try
                    {
                        TestUserDomain(context, upd_ucl.CLASSIF_NAME);
                    }
                    catch
                    {
                    }
                }

                // For any type other than -1, the database login ORACLE_ID follows the login; for
                // -1 the old ORACLE_ID is kept.
                if (upd_ucl.USERTYPE != -1)
                    upd_ucl.ORACLE_ID = upd_ucl.CLASSIF_NAME;
            }
            catch (Exception ex)
            {
                // The user is reloaded for the record when the error happened before it was
                // loaded, and if the user does not exist nothing is written.
                if (extProtBuffer != null)
                {
                    if (upd_ucl == null)
                        upd_ucl = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn_user));

                    if (upd_ucl != null)
                    {
                        extProtBuffer.Add(upd_ucl, ExtProtOperation.Update, extProtMessage);
                        extProtBuffer.Write(context.ExtProt, ex);
                    }
                }
                throw;
            }

            // Saving happens outside the try block, so errors from here on are not written to the
            // protocol buffer.
            Changes changes = new Changes();
            changes.Put(upd_ucl);

            // A password is set for type 3, and switching away from type 3 sets it to null:
            // oldAuth 3 with userType 4 clears the stored password.
            if (upd_ucl.USERTYPE == 3)
            {
                changes.Put(new USER_CL_TRule() { ObjectRef = upd_ucl.Ref, SetPassword = true, NewPassword = pass });
            }
            else if (oldAuth == 3)
            {
                changes.Put(new USER_CL_TRule() { ObjectRef = upd_ucl.Ref, SetPassword = true, NewPassword = null });
            }

            // Type 3 goes through PostAdminSetPassword, which sets IS_PASSWORD to 1 and the
            // expiry; every other type ends with IS_PASSWORD 0.
            if (upd_ucl.USERTYPE == 3)
            {
                PostAdminSetPassword(upd_ucl);
            }
            else
            {
                if (upd_ucl.IS_PASSWORD != 0)
                    upd_ucl.IS_PASSWORD = 0;
            }
            changes.Save();

            return 0;
        }

        /// <summary>
        /// Проверка пользователя в домене Windows
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <param name="userName">Имя пользователя</param>
        /// <returns>Код результата выполнения</returns>
        public static int TestUserDomain(WorkContext context, string userName)
        {
            // The checker is taken from the static service provider, and its asynchronous call is
            // waited on synchronously. Any exception it throws is wrapped, with its message, into
            // an application error.
            var identityChecker = StaticServiceProvider.GetService<IOSIdentityChecker>();
            bool found = false;
            try
            {
                var isFoundTask = identityChecker.IsUserValidAsync(userName);
                found = isFoundTask.GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw AppTrace.ErrEx("Ошибка проверки пользователя.\r\n{0}", ex, ex.Message);
            }
            // A user who is not found raises a logic error rather than returning a value; the
            // method returns 0 whenever it returns at all.
            if (!found)
                throw LogicTrace.Err("Пользователь {0} не найден в домене.", userName);

            return 0;
        }

        /// <summary>
        /// Удалить логин пользователя из БД
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isn_user"></param>
        /// <returns></returns>
        [Obsolete]
        public static int DropLogin(WorkContext context, long isn_user)
        {

            USER_CL_Entity user = context.User();

            if (!user.Rights.HasDeloRight(AbsoluteRight.Admin))
                throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования пользователя.");

            if (!user.Rights.HasTechRight(TechRight.Users))
                throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования пользователя.");

            USER_CL_Entity upd_ucl = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn_user));

            if (upd_ucl == null)
                throw AppTrace.Err("Пользователь не существует.");

            if (!user.Rights.HasTechRightFor(TechRight.Users, upd_ucl.TECH_DUE_DEP))
                throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования данного пользователя.");

            // Both a login and IS_PASSWORD are required, so a user who never had a password set
            // through PostAdminSetPassword is refused here.
            if (string.IsNullOrEmpty(upd_ucl.ORACLE_ID))
                throw AppTrace.Err("Не задан логин пользователя.");

            if (upd_ucl.IS_PASSWORD == 0)
                throw AppTrace.Err("Пользователю не заданы логин/пароль.");

            // Types other than 3 have the database login removed by sp_remove_user before anything
            // is saved; type 3 only has its stored password set to null below.
            if (upd_ucl.USERTYPE != 3)
                context.Head.Execute("sp_remove_user", upd_ucl.ORACLE_ID);

            // Всё ок!
            Changes changes = new Changes();
            changes.Put(upd_ucl);

            if (upd_ucl.USERTYPE == 3)
            {
                changes.Put(new USER_CL_TRule() { ObjectRef = upd_ucl.Ref, SetPassword = true, NewPassword = null });
            }

            // The login, ORACLE_ID and type stay as they were; only the password flag and expiry
            // are cleared.
            upd_ucl.IS_PASSWORD = 0;
            upd_ucl.PASSWORD_DATE = null;
            changes.Save();
            return 0;
        }

        /// <summary>
        /// Смена пароля для пользователя
        /// </summary>
        [Obsolete]
        public static int ChangePassword(WorkContext context, long isn_user, string pass)
        {

            USER_CL_Entity user = context.User();

            if (!user.Rights.HasDeloRight(AbsoluteRight.Admin))
                throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования пользователя.");

            if (!user.Rights.HasTechRight(TechRight.Users))
                throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования пользователя.");

            USER_CL_Entity upd_ucl = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn_user));

            if (upd_ucl == null)
                throw AppTrace.Err("Пользователь не существует.");

            if (!user.Rights.HasTechRightFor(TechRight.Users, upd_ucl.TECH_DUE_DEP))
                throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования данного пользователя.");

            if (string.IsNullOrEmpty(upd_ucl.ORACLE_ID))
                throw AppTrace.Err("Не задан логин пользователя.");

            if (upd_ucl.IS_PASSWORD == 0)
                throw AppTrace.Err("У пользователя ещё не создан логин БД. Изменение пароля невозможно.");

            string extProtMessage = string.Format("пользователь {0} {1} (смена пароля)", upd_ucl.SURNAME_PATRON, upd_ucl.CLASSIF_NAME);
            try
            {

                // For types other than 3 the password is changed in the database through
                // upd_pasw_by_id with the ORACLE_ID; for type 3 it is stored through a
                // USER_CL_TRule.
                if (upd_ucl.USERTYPE != 3)
                    context.Head.Execute("upd_pasw_by_id", upd_ucl.ORACLE_ID, pass);

                Changes changes = new Changes();
                changes.Put(upd_ucl);

                if (upd_ucl.USERTYPE == 3)
                {
                    changes.Put(new USER_CL_TRule() { ObjectRef = upd_ucl.Ref, SetPassword = true, NewPassword = pass });
                }

                // PostAdminSetPassword runs for every type here, unlike in ChangeLogin, so
                // IS_PASSWORD becomes 1 and the expiry is recalculated.
                PostAdminSetPassword(upd_ucl);
                changes.Save();
                // Success and failure are both written to the external protocol with code 125 and
                // the user's surname and login, and failures are then rethrown.
                ExtProt.Update(125, upd_ucl.ISN_LCLASSIF, extProtMessage);

            }
            catch (Exception)
            {
                ExtProt.FailUpdate(125, upd_ucl.ISN_LCLASSIF, extProtMessage);
                throw;
            }
            return 0;
        }
        /// <summary>
        /// Выставление признака администраторского ввода пароля
        /// </summary>
        public static void PostAdminSetPassword(USER_CL_Entity u)
        {
            u.IS_PASSWORD = 1;
            if (string.IsNullOrEmpty(u.DUE_DEP)) // если ДЛ не проставлен, то срок действия пароля не задаём
                u.PASSWORD_DATE = null;
            else
            {
                // With ChangePass on, the expiry is today plus PASS_DATE days, so 30 gives a date
                // 30 days after today, and 0 or less means no expiry. With ChangePass off, the
                // date is set to yesterday, which already lies in the past.
                if (SysContext.Current.SYS_PARMS.SystemParms.ChangePass)
                {
                    int days = SysContext.Current.SYS_PARMS.SystemParms.PASS_DATE;
                    if (days <= 0)
                        u.PASSWORD_DATE = null;
                    else
                        u.PASSWORD_DATE = DbDateTime.Now.Date.AddDays(days);
                }
                else
                    u.PASSWORD_DATE = DbDateTime.Now.Date.AddDays(-1);
            }
        }
        #endregion

        #region EraseUser
        /// <summary>
        /// Удаление пользователя из ДЕЛА
        /// </summary>
        public static int EraseUser(WorkContext context, long isn_user)
        {
            if (isn_user == 0)
                throw AppTrace.Err("Запрещено удалять владельца БД.");

            USER_CL_Entity user = context.User();
            // A user cannot erase their own record, and only a security administrator may erase
            // anyone.
            if (isn_user == user.ISN_LCLASSIF)
                throw AppTrace.Err("Пользователь не может удалить сам себя.");

            if (!user.Rights.HasSecurityAdmin)
                throw AppTrace.Err("Недостаточно прав для удаления пользователя.");

            USER_CL_Entity upd_ucl = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn_user));

            if (upd_ucl == null)
                throw AppTrace.Err("Пользователь не существует.");

            // Сбрасываем Логин/Пароль БД (если был)
            if (upd_ucl.USERTYPE != -1)
                ChangeLogin(context, isn_user, -1, null, null, true);
            // The login reset above saves through ChangeLogin before BeginDbTran, so it is not
            // part of the transaction begun here.
            IHead head = context.Head;
            head.BeginDbTran();
            try
            {
                // Reloaded for edit inside the transaction after the login reset and checked again
                // for a blank name, so a second erase fails with "уже удалён".
                upd_ucl = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn_user));
                if (upd_ucl == null)
                    throw AppTrace.Err("Пользователь не существует.");

                if (string.IsNullOrWhiteSpace(upd_ucl.CLASSIF_NAME))
                    throw AppTrace.Err("Пользователь уже удалён.");

                Changes changes = new Changes();
                changes.Put(upd_ucl);

                // The record is kept but blanked. A single-space name marks it as deleted for
                // ChangeLogin and for this method, and the database login, position, technical
                // department and admin flag are cleared.
                upd_ucl.CLASSIF_NAME = " ";
                upd_ucl.ORACLE_ID = null;
                upd_ucl.DELETED = 1;
                upd_ucl.IS_PASSWORD = 0;
                upd_ucl.IS_SECUR_ADM = 0;
                upd_ucl.DUE_DEP = null;
                upd_ucl.TECH_DUE_DEP = null;

                // Rights and system strings keep their length with every character set to '0', so
                // "1201" becomes "0000"; null or empty strings are left as they are.
                if (!string.IsNullOrEmpty(upd_ucl.AV_SYSTEMS))
                    upd_ucl.AV_SYSTEMS = new string('0', upd_ucl.AV_SYSTEMS.Length);
                if (!string.IsNullOrEmpty(upd_ucl.ADM_SYSTEMS))
                    upd_ucl.ADM_SYSTEMS = new string('0', upd_ucl.ADM_SYSTEMS.Length);
                if (!string.IsNullOrEmpty(upd_ucl.DELO_RIGHTS))
                    upd_ucl.DELO_RIGHTS = new string('0', upd_ucl.DELO_RIGHTS.Length);
                if (!string.IsNullOrEmpty(upd_ucl.STREAM_SCAN_RIGHTS))
                    upd_ucl.STREAM_SCAN_RIGHTS = new string('0', upd_ucl.STREAM_SCAN_RIGHTS.Length);
                if (!string.IsNullOrEmpty(upd_ucl.ARCHIVE_RIGTHS))
                    upd_ucl.ARCHIVE_RIGTHS = new string('0', upd_ucl.ARCHIVE_RIGTHS.Length);
                if (!string.IsNullOrEmpty(upd_ucl.TECH_RIGHTS))
                    upd_ucl.TECH_RIGHTS = new string('0', upd_ucl.TECH_RIGHTS.Length);

                // Почтовые адреса для уведомлений
                foreach (NTFY_USER_EMAIL_Entity item in upd_ucl.NTFY_USER_EMAIL_List)
                {
                    // Child rows are marked for deletion and handled by the Save below: e-mails,
                    // tech rights, department and organisation rights, security levels,
                    // certificates, parameters, cards, subscriptions and search groups.
                    item._State = EntityStateEnum.Delete;
                }

                // Доп. права
                foreach (USER_TECH_Entity item in upd_ucl.USER_TECH_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                #region Replace RIGHTs authorize on all groups of document
                foreach (USER_DOCGROUP_ACCESS_Entity right in upd_ucl.USER_DOCGROUP_ACCESS_List)
                {
                    // The access row on the "0." group is kept with ALLOWED 0, and every other
                    // document-group access row is deleted.
                    if (right.DUE == "0.")
                    {
                        right.ALLOWED = 0;
                    }
                    else
                    {
                        right._State = EntityStateEnum.Delete;
                    }
                }
                #endregion

                // Доп. права 
                foreach (USERDEP_Entity item in upd_ucl.USERDEP_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                foreach (USER_ORGANIZ_Entity item in upd_ucl.USER_ORGANIZ_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                foreach (USERSECUR_Entity item in upd_ucl.USERSECUR_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                foreach (USER_CERTIFICATE_Entity item in upd_ucl.USER_CERTIFICATE_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                foreach (USER_PARMS_Entity item in upd_ucl.USER_PARMS_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                foreach (USERCARD_Entity item in upd_ucl.USERCARD_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                //Подписки
                foreach (USER_REQUEST_Entity item in upd_ucl.USER_REQUEST_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                foreach (USER_SRCH_GROUP_Entity item in upd_ucl.USER_SRCH_GROUP_List)
                {
                    item._State = EntityStateEnum.Delete;
                }

                changes.Save();

                //Списки
                Query<USER_LISTS_Entity> query_searchUserLists = new Query<USER_LISTS_Entity>(LoadMode.Extent);

                query_searchUserLists.SetCriterion<long>(ul => ul.ISN_LCLASSIF, upd_ucl.ISN_LCLASSIF);

                // After the entity changes are saved, user lists are removed one by one through
                // the DELETE_CLASSIF procedure inside the same transaction. An answer containing
                // "del_logic", in any letter case, is treated as a failure and rolls the
                // transaction back.
                foreach (USER_LISTS_Entity list in EntityHelper.Search<USER_LISTS_Entity>(query_searchUserLists))
                {
                    CmdArguments aps = new CmdArguments()
                    {
                        { "aTable", "USER_LISTS" },
                        { "aIsn_Node", list.ISN_LIST.ToString() },
                        { "aDirect", "ISN,SD,MSG" },
                        { "aAnswer", null },
                        { "aText", null }
                    };
                    // aAnswer and aText are passed as null, and aAnswer is read back from the same
                    // argument set after the call.
                    WorkContext.Current.Head.Execute("DELETE_CLASSIF", aps);
                    if (((string)aps["aAnswer"]).ToLower().IndexOf("del_logic") != -1)
                        throw AppTrace.Err("Ошибка удаления списка.");
                }
                
                head.Commit();
                return 0;
            }
            catch
            {
                head.Rollback();
                throw;
            }
        }
        #endregion

        /// <summary>
		/// Перегружаем списк по клонированию
		/// </summary>
		/// <param name="isn_user_from">ISN пользователя-отправителя</param>
		/// <param name="isn_user">ISN пользователя-получателя</param>
		public static void CopyUserLists(long isn_user_from, long isn_user)
        {

            // Only list header fields are copied: classifier, name, ALL_FLAG and kind. Each new
            // list gets a temporary ISN and the target as owner, and all of them are saved through
            // one Changes set.
            Query<USER_LISTS_Entity> searchUserLists = new Query<USER_LISTS_Entity>(LoadMode.Extent);
            searchUserLists.SetCriterion<long>(e => e.ISN_LCLASSIF, isn_user_from);

            List<USER_LISTS_Entity> userListFrom = EntityHelper.Search<USER_LISTS_Entity>(searchUserLists).ToList();
            Changes changes = new Changes();

            for (int i = 0; i < userListFrom.Count; i++)
            {
                USER_LISTS_Entity newList = EntityUpdateHelper.CreateEmpty<USER_LISTS_Entity>();

                newList.ISN_LIST = changes.CreateTempISN();
                newList.CLASSIF_ID = userListFrom[i].CLASSIF_ID;
                newList.ISN_LCLASSIF = isn_user;
                newList.NAME = userListFrom[i].NAME;
                newList.ALL_FLAG = userListFrom[i].ALL_FLAG;
                newList.LIST_KIND = userListFrom[i].LIST_KIND;
                newList._State = EntityStateEnum.Create;

                changes.Put(newList);
            }

            changes.Save();
        }

        /// <summary>
        /// Merges the source's parameters into the target's list without saving. CATEGORY is left
        /// to CopyRole, and group -99 is never copied. A parameter matched by name and group takes
        /// the source value, and when the source row's REAL_ISN_USER_OWNER is -99 the target row is
        /// explicitly marked as modified; unmatched parameters are added with the target as owner.
        /// </summary>
        public static void CopyUserParms(USER_CL_Entity user_from, USER_CL_Entity user)
        {
            foreach (USER_PARMS_Entity up_from in user_from.USER_PARMS_List)
            {
                if (up_from.PARM_NAME != "CATEGORY")
                {
                    if (up_from.PARM_GROUP != -99)
                    {
                        USER_PARMS_Entity user_parm = user.USER_PARMS_List.FirstOrDefault(p => p.PARM_NAME == up_from.PARM_NAME && p.PARM_GROUP == up_from.PARM_GROUP);
                        if (user_parm != null)
                        {
                            user_parm.PARM_VALUE = up_from.PARM_VALUE;
                            if (up_from.REAL_ISN_USER_OWNER == -99)
                                user_parm._State = EntityStateEnum.Modify;
                        }
                        else
                        {
                            user_parm = EntityUpdateHelper.CreateEmpty<USER_PARMS_Entity>();
                            user_parm.PARM_NAME = up_from.PARM_NAME;
                            user_parm.PARM_VALUE = up_from.PARM_VALUE;
                            user_parm.PARM_GROUP = up_from.PARM_GROUP;
                            user_parm.ISN_USER_OWNER = user.ISN_LCLASSIF;
                            user.USER_PARMS_List.Add(user_parm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the source's STTEXT lists and their entries to the target with new temporary
        /// ISNs, all in one Save. A list that points at another list through REF_ISN_STTEXT_LIST is
        /// skipped when that list has ALL_FLAG 1. A self-referencing list stays self-referencing
        /// under its new ISN, other references are kept, and every copy gets ALL_FLAG 0.
        /// </summary>
        public static void CopySTText(long isn_user_from, long isn_user)
        {
            Query<STTEXT_LIST_Entity> searchSTTEXT_LIST = new Query<STTEXT_LIST_Entity>(LoadMode.Extent);
            searchSTTEXT_LIST.SetCriterion<long>(e => e.ISN_USER, isn_user_from);

            List<STTEXT_LIST_Entity> sttext_listFrom = EntityHelper.Search<STTEXT_LIST_Entity>(searchSTTEXT_LIST).ToList();
            Changes changes = new Changes();

            for (int i = 0; i < sttext_listFrom.Count; i++)
            {
                if (sttext_listFrom[i].REF_ISN_STTEXT_LIST != sttext_listFrom[i].ISN_STTEXT_LIST)
                {
                    STTEXT_LIST_Entity ref_sttext_list = EntityHelper.Load<STTEXT_LIST_Entity>(new STTEXT_LIST_Ref(sttext_listFrom[i].REF_ISN_STTEXT_LIST));
                    if (ref_sttext_list.ALL_FLAG == 1) continue;
                }

                STTEXT_LIST_Entity newSTTEXT_List = EntityUpdateHelper.CreateEmpty<STTEXT_LIST_Entity>();

                newSTTEXT_List.ISN_STTEXT_LIST = changes.CreateTempISN();
                newSTTEXT_List.ISN_USER = isn_user;
                newSTTEXT_List.LIST_NAME = sttext_listFrom[i].LIST_NAME;
                if (sttext_listFrom[i].REF_ISN_STTEXT_LIST == sttext_listFrom[i].ISN_STTEXT_LIST)
                    newSTTEXT_List.REF_ISN_STTEXT_LIST = newSTTEXT_List.ISN_STTEXT_LIST;
                else
                    newSTTEXT_List.REF_ISN_STTEXT_LIST = sttext_listFrom[i].REF_ISN_STTEXT_LIST;
                newSTTEXT_List.ALL_FLAG = 0;
                newSTTEXT_List.WEIGHT = sttext_listFrom[i].WEIGHT;
                newSTTEXT_List._State = EntityStateEnum.Create;

                for (int j = 0; j < sttext_listFrom[i].STTEXT_List.Count; j++)
                {
                    STTEXT_Entity newSTTEXT = EntityUpdateHelper.CreateEmpty<STTEXT_Entity>();
                    newSTTEXT.ISN_STTEXT = changes.CreateTempISN();
                    // Entries point to the new list's temporary ISN, which is created in the same
                    // Changes set they are saved with.
                    newSTTEXT.ISN_STTEXT_LIST = newSTTEXT_List.ISN_STTEXT_LIST;
                    newSTTEXT.STTEXT = sttext_listFrom[i].STTEXT_List[j].STTEXT;
                    newSTTEXT.ST_TEXT = sttext_listFrom[i].STTEXT_List[j].ST_TEXT;
                    newSTTEXT.CODE = sttext_listFrom[i].STTEXT_List[j].CODE;
                    newSTTEXT.WEIGHT = sttext_listFrom[i].STTEXT_List[j].WEIGHT;
                    newSTTEXT_List.STTEXT_List.Add(newSTTEXT);
                }

                changes.Put(newSTTEXT_List);
            }

            changes.Save();
        }
        /// <summary>
        /// Копирование роли пользователя
        /// </summary>
        /// <param name="user_from">Файл роли</param>
        /// <param name="user">Файл на запись</param>
        public static void CopyRole(USER_CL_Entity user_from, USER_CL_Entity user)
        {
            // Nothing is copied to a user without a position, and nothing is copied when the
            // source has no CATEGORY parameter.
            if (string.IsNullOrEmpty(user.DUE_DEP))
                return;

            USER_PARMS_Entity up_from = user_from.USER_PARMS_List.FirstOrDefault(p => p.PARM_NAME == "CATEGORY");//Получаем должность роли
            if (up_from == null)
                return;
            // When the target has no CATEGORY row, one is created with the source's group and
            // value; otherwise only its value is replaced, with the same -99 rule as in
            // CopyUserParms. The changes stay on the target object until the caller saves it.
            USER_PARMS_Entity user_parm = user.USER_PARMS_List.FirstOrDefault(p => p.PARM_NAME == "CATEGORY");
            if (user_parm == null)// Не создана должность, то добавляем новую строку для записи в такой файл
            {
                user_parm = EntityUpdateHelper.CreateEmpty<USER_PARMS_Entity>();
                user_parm.ISN_USER_OWNER = user.ISN_LCLASSIF;
                user_parm.PARM_NAME = "CATEGORY";
                user_parm.PARM_GROUP = up_from.PARM_GROUP;
                user_parm.PARM_VALUE = up_from.PARM_VALUE;
                user.USER_PARMS_List.Add(user_parm);
            }
            else //Иначе дописываем
            {
                user_parm.PARM_VALUE = up_from.PARM_VALUE;
                if (up_from.REAL_ISN_USER_OWNER == -99)
                    user_parm._State = EntityStateEnum.Modify;
            }
        }

        /// <summary>
        /// Сделать юзера назначением роли в другой роли
        /// </summary>
        public static int AssignRole(WorkContext context, long userId, long roleId, string copy_mask = "123456")
        {
            // Gives a user the settings of a role user and returns 1. The two must differ, and the
            // role must exist and have a position.
            if (userId == roleId)
                throw AppTrace.Err("Один и тот же пользователь.");

            USER_CL_Entity role = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(roleId));

            if (role == null)
                throw AppTrace.Err("Не найдена роль.");

            if (string.IsNullOrEmpty(role.DUE_DEP))
                throw AppTrace.Err("У роли нет ДЛ.");

            USER_CL_Entity user = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(userId));
            // Nothing is copied for roleId 0. Otherwise the mask digits act as in EnrichUser,
            // except that AdjustDLRights always receives roleId as its source, whatever digit "1"
            // says.
            if (roleId != 0)
            {
                #region Copy rights
                // Скопировать настройки пользователя
                if (copy_mask.Contains("3"))
                    CopyUserParms(role, user);

                if (copy_mask.Contains("5"))
                    CopyUserLists(roleId, user.ISN_LCLASSIF);

                if (copy_mask.Contains("4"))
                    user.STREAM_SCAN_RIGHTS = role.STREAM_SCAN_RIGHTS;

                // Скопировать дополнительные права пользователя
                if (copy_mask.Contains("6"))
                    CopySTText(roleId, user.ISN_LCLASSIF);
                #endregion

                // AdjustDLRights runs only when the target already has a position, because it
                // works on the stored DUE_DEP.
                if (!string.IsNullOrEmpty(user.DUE_DEP))
                {
                    // Копируем права ДЛ
                    AdjustDLRights(context, user.ISN_LCLASSIF, roleId, copy_mask);
                }
            }
            // Saves the user loaded here, which holds the parameters and stream-scan rights copied
            // above; AdjustDLRights has already saved the instance it loaded itself.
            Changes changes = new Changes();
            changes.Put(user);
            changes.Save();
            return 1;
        }

        #region Fill user fields
        /// <summary>
        /// Fills only the user's empty fields from a department and its parent, loading the parent
        /// from dep when none is given; nothing is saved.
        /// </summary>
        public static void FillFieldsByDep(USER_CL_Entity user, DEPARTMENT_Entity dep, DEPARTMENT_Entity parent)
        {
            if (dep != null && parent == null)
            {
                parent = EntityHelper.Load<DEPARTMENT_Entity>(dep.ParentRef);
            }

            if (string.IsNullOrEmpty(user.NOTE) && parent != null)
                user.NOTE = parent.CLASSIF_NAME;

            // The surname is filled before the login is derived, so a user with neither gets both
            // from the department. The login is the upper-case surname cut to 12 characters, as in
            // CreateUserCl.
            if (string.IsNullOrEmpty(user.SURNAME_PATRON) && dep != null)
                user.SURNAME_PATRON = dep.SURNAME;

            if (string.IsNullOrEmpty(user.CLASSIF_NAME) && !string.IsNullOrEmpty(user.SURNAME_PATRON))
            {
                string upperSurname = user.SURNAME_PATRON.ToUpper();
                user.CLASSIF_NAME = upperSurname.Substring(0, Math.Min(12, upperSurname.Length));
            }
        }
        #endregion
    }
}
