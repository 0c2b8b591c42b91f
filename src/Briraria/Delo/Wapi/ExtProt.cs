/*
 * Two static helpers for recording operations on objects. ExtProt maps the named operations and
 * their failure variants to fixed operation codes: 1 login, 3 view, 4 update, 5 create, 6 delete,
 * 7 print, 8 search and 9 execute. It pairs each code with a result flag of 1 for success or 0 for
 * failure and passes both to the private Write, along with the object kind, id, optional parent
 * and comment. ExtProtHelper builds the newer ExtProtInfo record for a few entity types. It picks
 * a kind code by type and adds a text description for documents and projects being deleted.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Abstraction = Briraria.Delo.Abstractions.ExtProt;

namespace Briraria.Delo.Wapi
{
    /// <summary>
    /// Класс управления протоколированием работы с объектами:
    /// ведение протокола с операциями CRUD
    /// по различным объектам через вызовы методов, например, Update или FailUpdate
    /// </summary>
    [Obsolete("Перейти на Briraria.Delo.Abstraction.ExtProt")]
    public static class ExtProt
    {
        public static void Login()
        {
            // Login passes no object and no comment, only the operation code and the success flag.
            Write(null, null, null, null, 1, 1, null);
        }

        public static void FailLogin(string user, string comment)
        {
            Write(null, null, null, null, 1, 0, comment);
        }

        public static void Logout(string userName)
        {
        }

        public static void View(int kind, long? isn)
        {
            Write(kind, isn, null, null, 3, 1, null);
        }

        public static void View(int kind, long isn, int kindParent, long isnParent)
        {
            // The overloads that take kindParent and isnParent pass them on as the parent object,
            // while the shorter overload leaves the parent null.
            Write(kind, isn, kindParent, isnParent, 3, 1, null);
        }

        public static void FailView(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 3, 0, comment);
        }

        public static void FailView(int kind, long isn, int kindParent, long isnParent, string comment)
        {
            Write(kind, isn, null, null, 3, 0, comment);
        }

        public static void Update(int kind, long? isn)
        {
            Write(kind, isn, null, null, 4, 1, null);
        }

        public static void Update(int kind, long isn, int kindParent, long isnParent)
        {
            Write(kind, isn, kindParent, isnParent, 4, 1, null);
        }

        /// <summary>
        /// This overload keeps the success flag but also carries a comment.
        /// </summary>
        public static void Update(int kind, long isn, string comment)
        {
            Write(kind, isn, null, null, 4, 1, comment);
        }

        public static void FailUpdate(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 4, 0, comment);
        }

        public static void FailUpdate(int kind, long isn, int kindParent, long isnParent, string comment)
        {
            Write(kind, isn, null, null, 4, 0, comment);
        }

        public static void Create(int kind, long? isn)
        {
            Write(kind, isn, null, null, 5, 1, null);
        }

        public static void Create(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 5, 1, comment);
        }

        public static void Create(int kind, long isn, int kindParent, long isnParent)
        {
            Write(kind, isn, kindParent, isnParent, 5, 1, null);
        }

        public static void FailCreate(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 5, 0, comment);
        }

        public static void FailCreate(int kind, long isn, int kindParent, long isnParent, string comment)
        {
            Write(kind, isn, kindParent, isnParent, 5, 0, comment);
        }

        public static void Delete(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 6, 1, comment);
        }

        public static void Delete(int kind, long isn, int kindParent, long isnParent, string comment)
        {
            Write(kind, isn, kindParent, isnParent, 6, 1, comment);
        }

        public static void FailDelete(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 6, 0, comment);
        }

        public static void FailDelete(int kind, long isn, int kindParent, long isnParent, string comment)
        {
            Write(kind, isn, null, null, 6, 0, comment);
        }

        public static void Print(int kind, long? isn, string comment)
        {
            Write(kind, isn, null, null, 7, 1, comment);
        }

        public static void FailPrint(string comment)
        {
            Write(null, null, null, null, 7, 0, comment);
        }

        public static void Search(int kind)
        {
            Write(kind, null, null, null, 8, 1, null);
        }

        public static void FailSearch(string comment)
        {
            Write(null, null, null, null, 8, 0, comment);
        }

        public static void Execute(string proc)
        {
            // The procedure name goes in the comment slot. FailExecute joins it to the failure
            // text, so proc "p_x" with comment "timeout" becomes "p_x:timeout".
            Write(null, null, null, null, 9, 1, proc);
        }

        public static void FailExecute(string proc, string comment)
        {
            Write(null, null, null, null, 9, 0, proc + ":" + comment);
        }

        public static void Success(ExtProtInfo info)
        {
            // The operation code is the integer value of info.oper. An empty or null comment is
            // passed as null, so success entries carry no blank text.
            Write(info.kind, info.isn, info.parentKind, info.parentIsn, (int)info.oper, 1, string.IsNullOrEmpty(info.comment) ? null : info.comment);
        }

        public static void Fail(ExtProtInfo info, string comment)
        {
            // Unlike Success, Fail passes the comment as given, even when it is empty.
            Write(info.kind, info.isn, info.parentKind, info.parentIsn, (int)info.oper, 0, comment);
        }

        private static void Write(
            int? kindObject, long? isnObject,
            int? kindParentObject, long? isnParentObject,
            int isnOper, int operResult, string? operResultComment
            )
        {
        }
    }

    [Obsolete("заменен Briraria.Delo.Abstractions.ExtProt.ExtProtInfo")]
    public class ExtProtInfo
    {
        /// <summary>
        /// Success and Fail pass the integer value of this field as the operation code.
        /// </summary>
        public ExtProtOperation oper;
        public int kind;
        public long? isn;
        public long? parentIsn;
        public int? parentKind;
        public string comment;
    }

    public static class ExtProtHelper
    {
        /// <summary>
        /// Returns null for any entity type not matched below, so callers must handle a null
        /// result.
        /// </summary>
        public static Abstraction.ExtProtInfo ProtInfo(EntityBase entity)
        {
            if (entity is DOC_RC_Entity dr)
            {
                // Documents use kind 1 with ISN_DOC as the id. A description is added only when
                // the entity's state is Delete.
                var info = CreateInfo(1, dr.ISN_DOC);
                // The description is FREE_NUM, "от", the date in dd.MM.yyyy format and the
                // document group name. A null group name still leaves a trailing space, because "
                // " + null yields " ".
                if (entity._State == EntityStateEnum.Delete && dr is not null)
                    info.objDesc = $"{dr.FREE_NUM} от {dr.DOC_DATE:dd.MM.yyyy}{" " + dr.DOCGROUP_Ref?.Entity?.CLASSIF_NAME}";
                return info;
            }

            if (entity is PRJ_RC_Entity pr)
            {
                var info = CreateInfo(7, pr.ISN_PRJ);
                // Projects follow the same pattern with kind 7 and PRJ_DATE, and the text ends
                // with ", номер версии=" followed by PRJ_VERSION.
                if (entity._State == EntityStateEnum.Delete && pr is not null)
                    info.objDesc = $"{pr.FREE_NUM} от {pr.PRJ_DATE:dd.MM.yyyy}{" " + pr.DOCGROUP_Ref?.Entity?.CLASSIF_NAME}, номер версии={pr.PRJ_VERSION}";
                return info;
            }

            if (entity is RESOLUTION_Entity resln)
            {
                var info = CreateInfo(114, resln.ISN_RESOLUTION);
                // A resolution gets kind 114. It points to its document as parent through
                // ISN_REF_DOC, using kind 1, the same code given to DOC_RC_Entity above.
                info.parentKind = 1;
                info.parentIsn = resln.ISN_REF_DOC;
                return info;
            }

            // Messages (kind 702) and folders (kind 704) get only a kind and an id, never a
            // description.
            if (entity is BUF_MESSAGE_Entity msg)
                return CreateInfo(702, msg.ISN_MESSAGE);

            if (entity is BUF_FOLDER_Entity folder)
                return CreateInfo(704, folder.ISN_FOLDER);

            return null;
        }

        /// <summary>
        /// Convert.ToInt64 accepts the id in any convertible type. A null id becomes 0, and a value
        /// outside the long range throws OverflowException.
        /// </summary>
        private static Abstraction.ExtProtInfo CreateInfo(int kind, object isn) => new Abstraction.ExtProtInfo
        {
            kind = kind,
            isn = Convert.ToInt64(isn)
        };

        private static Abstraction.ExtProtOperation Oper(EntityBase entity)
        {
            // Create and Delete map to the matching operation, and any other state maps to Update.
            return entity._State switch
            {
                EntityStateEnum.Create => Abstraction.ExtProtOperation.Create,
                EntityStateEnum.Delete => Abstraction.ExtProtOperation.Delete,
                _ => Abstraction.ExtProtOperation.Update,
            };
        }

        public static void Success(Changes changes)
        {

        }

        public static void Fail(Changes changes, string comment)
        {

        }
    }
}
