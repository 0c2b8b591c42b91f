/*
 * Gives a dossier its access checks and static helpers for department ancestry, renumbering and
 * annotation checks. Rights come from the dossier's access rows: each Can method passes a row test
 * to CanEdit, which matches rows against the user's departments with function 14 and caches the
 * answer under the method's name. getParents supplies ancestors nearest first, which
 * changeDosFreeNum uses to move a reserved number between numbering departments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class DOSSIER_Helper : TypedHelper<DOSSIER_Entity>
    {
        public DOSSIER_Helper() : base() { }

        public DOSSIER_Helper(RequestContextBase context, DOSSIER_Entity entity = null) : base(context, entity) { }

        public DOSSIER_Entity Dossier
        {
            get { return Entity; }
            set { Entity = value; }
        }

        public static string changeDosFreeNum(RequestContextBase context, string dueOwner, string dueOwnerPrev, int orderNum) // Функция меняет в свободный номер для досье. С убиранием резервации у prevDueOwner и резерирование нумератора у dueOwner
        {
            // Surrounding double quotes are trimmed from both dues before looking up ancestors.
            DEPARTMENT_Entity[] parentsOldDue = getParents(dueOwnerPrev.Trim('\"')).ToArray();

            DEPARTMENT_Entity depHavingFlagNumCreationOldDue = parentsOldDue.FirstOrDefault(d => d.NUMCREATION_FLAG == 1);
            DEPARTMENT_Entity[] parentsNewDue = getParents(dueOwner.Trim('\"')).ToArray();
            DEPARTMENT_Entity depHavingFlagNumCreationNewDue = parentsNewDue.FirstOrDefault(d => d.NUMCREATION_FLAG == 1);
            // The same numbering department, or none on both sides, means nothing to move; the
            // empty string signals that.
            if (depHavingFlagNumCreationOldDue?.DUE == depHavingFlagNumCreationNewDue?.DUE) // Если отделы одни и те же, то и нечего менять
                return "";
            if (depHavingFlagNumCreationOldDue != null)
            {

                // Returns the old number to the previous owner's numbering department for the
                // current year, before a new one is reserved.
                CmdArguments cmdArguments = new CmdArguments(
                    "aOper", "R",
                    "aDueDep", depHavingFlagNumCreationOldDue.DUE,
                    "aYear", DateTime.Now.Year,
                    "aOrderNum", orderNum);
                WorkContext.Current.Head.Execute("RETURN_DOS_NUM", cmdArguments);
            }


            string depPrefix = "";
            int orderNumNew = 0;
            if (depHavingFlagNumCreationNewDue != null)
            {
                if (orderNumNew <= 0) // если уже получили не надо
                {
                    CmdArguments cmdArguments = new CmdArguments(
                        "aOper", "N",
                        "aDueDep", depHavingFlagNumCreationNewDue.DUE,
                        "aYear", DateTime.Now.Year,
                        "aOrderNum", 0,
                        "aSessionId", context.ISL_SID.ToString());

                    WorkContext.Current.Head.Execute("Reserve_Dos_Num", cmdArguments);

                    // The reserved number is read back from the argument set; only the resulting
                    // free number leaves this method.
                    orderNumNew = Convert.ToInt32(((Dictionary<string, object>)cmdArguments)["aOrderNum"]);
                    depPrefix = depHavingFlagNumCreationNewDue.DEPARTMENT_INDEX;
                }
            }

            if (!string.IsNullOrEmpty(depPrefix))
                depPrefix += "-";
            // Same format as DOSSIER_Builder: index, dash, number, dash, year, or "0-" plus the
            // year without a numbering department.
            return depPrefix + orderNumNew.ToString() + "-" + DateTime.Now.Year.ToString();
        }

        public static IEnumerable<DEPARTMENT_Entity> getParents(string dep_due) // В случае, если для рк используются номера отделов, то возвращаем родителей для отдела выполнения. Начинаем искать сначала у родительских отделов
        {
            if (string.IsNullOrEmpty(dep_due))
                return new List<DEPARTMENT_Entity>();

            // For "0.1.2." the parts are 0, 1 and 2, and the loop builds "0." and "0.1."; the last
            // part is skipped, so the due itself is never loaded.
            string[] dep_parse = dep_due.Split('.', StringSplitOptions.RemoveEmptyEntries);
            List<DEPARTMENT_Ref> list = new List<DEPARTMENT_Ref>(); // Выбираем информацию по всем родителям. От 1-го до последних родителей
            for (int i = 0; i < dep_parse.Length - 1; i++)
                list.Add(new DEPARTMENT_Ref(string.Join(".", dep_parse.Take(i + 1)) + "."));

            var departments = EntityHelper.Load<DEPARTMENT_Entity>(list);
            // Longer dues are deeper, so the nearest ancestor comes first.
            return departments.OrderByDescending(dep => dep.DUE.Length);
        }

        public class DosDocInfo
        {
            public long ISN_DOC;
            public KIND_DOC KIND_DOC;
            public string FREE_NUM;

            public DosDocInfo(long isn, KIND_DOC kind, string fn)
            {
                this.ISN_DOC = isn;
                this.KIND_DOC = kind;
                this.FREE_NUM = fn;
            }
        }

        public static List<DosDocInfo> verifyDossierAnnotate(int[] isnDocIds)
        {
            var docArr = EntityHelper.Load<DOC_RC_Entity>(isnDocIds.Select(x => new DOC_RC_Ref(x)));
            List<DOC_RC_Entity> result = new List<DOC_RC_Entity>();
            foreach (var doc in docArr)
                if (doc.ANNOTAT == null) // Комментарий не задан - вывести одно сообщение
                        result.Add(doc);
            // An empty result means no loaded card lacks an annotation.
            if (result.Count == 0)
                return new List<DosDocInfo>();
            List<DosDocInfo> list = new List<DosDocInfo>();
            foreach(DOC_RC_Entity doc in result)
            {
                list.Add(new DosDocInfo(doc.ISN_DOC, doc.KIND_DOC, doc.FREE_NUM));
            }
            return list;
        }

        public override bool BeforeSave()
        {
            return true;
        }
        public static IEntityHelper CreateHelper(DOSSIER_Entity entity, RequestContextBase context)
        {
            return new DOSSIER_Helper { Context = context, Entity = entity };
        }

        public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
        {
            // Overwrites any existing UserCanRead criterion and always reports success.
            searchArguments.Criteria["UserCanRead"] = requestContextBase.User().ISN_LCLASSIF.ToString();
            return true;
        }

        protected bool CanEdit(string name, string description, Func<DOS_ACL_Entity, bool> testFunc)
        {
            bool result;
            // Answers already registered under this name are returned without rechecking.
            if (Known(name, out result))
                return result;

            if (Dossier == null)
                throw AppTrace.Err("Не задана НП для проверки права {0}.", description);

            // A dossier still being added grants every right, and this answer is not cached.
            if (Dossier.IsState(EntityStateEnum.Adding))
                return true;

            // Only the user's department links with function number 14 count.
            var uds = User.USERDEP_List.Where(ud => ud.FUNC_NUM == 14);

            // A row counts when it passes the test and its department is the user's own, an
            // ancestor or a descendant by due prefix: row "0.1." matches user department "0.1.5."
            // and the reverse.
            result = Dossier.DOS_ACL_List.Any(acl => testFunc(acl) &&
                                    uds.Any(ud => acl.DUE_DEP.StartsWith(ud.DUE) || ud.DUE.StartsWith(acl.DUE_DEP)));

            RegisterAnswer(name, result);
            return result;
        }

        protected Func<DOS_ACL_Entity, bool> TestRIGHTField(char symbol)
        {
            // A right is granted by its letter appearing anywhere in RIGHTS.
            return (e => e.RIGHTS.Contains(symbol));
        }

        public override bool CanView()
        {
            // Viewing needs any access row in the user's department chain.
            return CanEdit("CanView", "просмотра досье", e => true);
        }

        public bool CanEditDossier()
        {
            return CanEdit("CanEditDossier", "редактирования досье", TestRIGHTField('U'));
        }

        public bool CanEditRc()
        {
            return CanEdit("CanEditRc", "редактирования состава досье", TestRIGHTField('L'));
        }

        public bool CanEditAcl()
        {
            return CanEdit("CanEditAcl", "редактирования журнала доступа к досье", TestRIGHTField('A'));
        }

        public bool CanEditAsOwner()
        {
            // Owner rights depend on the owner flag, not on letters.
            return CanEdit("CanEditAsOwner", "владельца досье", e => e.OWNER_FLAG == 1);
        }
    }
}
