/*
 * Static helpers for the classifier (reference-book) entities. They load tree nodes by DUE, create
 * departments, organizations and contacts, read user lists and attribute descriptions, and pick
 * the departments and contacts a user may name as resolution author. They also find departments
 * linked to organizations, compute due dates through database commands, and renumber the WEIGHT
 * sort order of classifier entries. Cached lookups share WorkContext.Current: TableFromCache
 * writes its Cache and the linked-department lists go through GetCached, so results hold for the
 * life of that context. Creation helpers that take a Changes only stage entities, and the caller
 * must save them, while Contact2Department and ChangeWeight write to the database themselves.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Entities;
using Briraria.Delo.Utils;
using Briraria.Platform.Identity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class ClassifHelper
    {
        /// <summary>
        /// ConvertArDefValue uses this to parse decimal defaults in the ru-RU format, where the
        /// decimal separator is a comma.
        /// </summary>
        private static CultureInfo ruCulture = CultureInfo.GetCultureInfo("ru-RU");

        [Obsolete("Нужно использовать USER_LISTS_Helper.ClassifId().")]    
        public static string UserListClassifId(string classifName)
        {
            // Delegates unchanged; the obsolete wrapper only keeps old callers compiling.
            return USER_LISTS_Helper.ClassifId(classifName);
        }

        public static long GetIsnByDue(string classifName, string due)
        {
            // An empty DUE or the root DUE "0." gives 0 without any load. Any other DUE, such as
            // "0.151.", is loaded through GetClassifTreeEntity, which throws for an unknown
            // classifier name.
            if (string.IsNullOrEmpty(due) || due == "0.") return 0;
            ClassifTree entity = GetClassifTreeEntity(classifName, due);
            return entity.ISN_NODE;
        }

        public static T RefByIsn<T>(long isn) where T : EntityBaseRef
        {
            // Finds entries by ISN_LCLASSIF and returns the first match, or default(T) when
            // nothing matches.
            var sa = new SearchArguments {Criteria = {{"ISN_LCLASSIF", isn.ToString()}}};
            return EntityHelper.SearchRef<T>(sa).FirstOrDefault();
        }

        public static ClassifTree GetClassifTreeEntity(string classifName, string due)
        {
            // An empty DUE is treated as the root "0.", so the dispatch below loads the root entry
            // of the chosen tree.
            if (string.IsNullOrEmpty(due)) due = "0.";
            switch (classifName)
            {
                // CONTACT has no tree of its own here and loads the organization entity with the
                // given DUE.
                case "ORGANIZ_CL":
                case "CONTACT":
                    return EntityHelper.Load<ORGANIZ_CL_Entity>(new ORGANIZ_CL_Ref(due));
                case "DEPARTMENT":
                    return EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(due));
                case "DOCGROUP_CL":
                    return EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(due));
                case "RUBRIC_CL":
                    return EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(due));
                case "REGION_CL":
                    return EntityHelper.Load<REGION_CL_Entity>(new REGION_CL_Ref(due));
                case "CITSTATUS_CL":
                    return EntityHelper.Load<CITSTATUS_CL_Entity>(new CITSTATUS_CL_Ref(due));
                default:
                    // Any classifier name not listed above is rejected with an application error.
                    throw AppTrace.Err("Неизвестный справочник {0}", classifName);
            }
        }

        public static DEPARTMENT_Entity CreateDepartmentForContact(CONTACT_Ref contactRef)
        {
            // CreateEmptyDepartment(null) assigns a fresh ISN and a top-level DUE; the fields
            // below then bind the department to the contact. The result is not saved here.
            DEPARTMENT_Entity dep = CreateEmptyDepartment(null);
            dep.ISN_CONTACT = contactRef.ISN_CONTACT;
            dep.IS_NODE = 1; //Нужно добавить подразделение неявно
            dep.DEPARTMENT_DUE = "0.";
            return dep;
        }

        public static DEPARTMENT_Entity CreateDepartmentForContact(CONTACT_Entity contact)
        {
            // The contact's Ref is cast to CONTACT_Ref, so the entity's Ref must be of that type.
            return CreateDepartmentForContact((CONTACT_Ref)contact.Ref);
        }

        public static DEPARTMENT_Entity CreateEmptyDepartment(string parentDue)
        {
            DEPARTMENT_Entity depart = EntityUpdateHelper.CreateEmpty<DEPARTMENT_Entity>();
            // Uses its own Changes only to draw the next ISN from SEQ_CLASSIF; nothing is put into
            // or saved through it.
            depart.ISN_NODE = new Changes().CreateISN("SEQ_CLASSIF");
            if (string.IsNullOrEmpty(parentDue))
            {
                // With no parent, the DUE is built from the new ISN alone by
                // ClassifTree.CreateDue.
                depart.DUE = ClassifTree.CreateDue(depart.ISN_NODE);
            }
            else
            {
                // Any non-empty parentDue throws, so this method only creates top-level
                // departments.
                throw LogicTrace.Err("не реализовано");
            }
            return depart;
        }

        public static string DueDep2DueOrganiz(string dueDep)
        {
            var dep = new DEPARTMENT_Ref(dueDep).Entity;
            // Returns null when no department exists for the DUE, rather than throwing.
            if (dep == null) return null;
            return dep.DUE_ORGANIZ;
        }

        public static DEPARTMENT_Ref Contact2Department(CONTACT_Ref contactRef)
        {
            // Head-only search for a department whose ISN_CONTACT points at the contact; the first
            // match found is reused.
            var q = new Query<DEPARTMENT_Entity>(LoadMode.Head);
            q.SetCriterion(d => d.ISN_CONTACT, contactRef.ISN_CONTACT);
            var dep = EntityHelper.Search<DEPARTMENT_Entity>(q).FirstOrDefault();
            if (dep != null)
                return (DEPARTMENT_Ref)dep.Ref;

            // No department exists yet, so one is created for the contact and saved at once in its
            // own Changes. Calling this method can therefore write to the database.
            DEPARTMENT_Entity newDep = CreateDepartmentForContact(contactRef);
            // The new entity is marked Added before Put so that Save treats it as an insert.
            newDep._State = EntityStateEnum.Added;
            Changes changes = new Changes();
            changes.Put(newDep);
            changes.Save();
            return (DEPARTMENT_Ref)newDep.Ref;
        }

        public static string DecorFormat(string classifName, string asked)
        {
            // Only an empty or null request gets a default template chosen by classifier name; any
            // other value is returned as given. For example, ("USER_CL", null) gives
            // "{SURNAME_PATRON}" and ("CARDINDEX", "{X}") gives "{X}".
            if (string.IsNullOrEmpty(asked))
                switch (classifName)
                {
                    case "CONTACT":
                        return "{ORGANIZ_CL_Ref.Entity.CLASSIF_NAME}{br( - )}{SURNAME}{br( - )}{DUTY}{br( - )}{DEPARTMENT}";
                    case "CITIZEN":
                        return "{CLASSIF_NAME}{br( - )}{CITIZEN_CITY}";
                    case "USER_CL":
                        return "{SURNAME_PATRON}";
                    case "CARDINDEX":
                        return "{CARD_NAME}";
                    default:
                        // Any other classifier, CITIZEN and CONTACT aside, falls back to showing
                        // its CLASSIF_NAME.
                        return "{CLASSIF_NAME}";
                }
            return asked;
        }

        [Obsolete("Нужно использовать Query.TextCriterion()")]
        public static string TextQuery(string s, bool equal)
        {
            // Forwards to Query<object>.TextQuery with the same arguments.
            return Query<object>.TextQuery(s, equal);
        }

        public static ORGANIZ_CL_Entity CreateEmptyOrganization(ORGANIZ_CL_Entity node, Changes changes)
        {
            // A parent node is required; the error text treats IS_NODE equal to 1 as an
            // organization, which cannot contain another organization.
            if (node == null) throw LogicTrace.Err("Не указана вершина, для добавления организации.");
            if (node.IS_NODE == 1) throw LogicTrace.Err("Добавление организации в организацию недопустимо.");

            ORGANIZ_CL_Entity org = EntityUpdateHelper.CreateEmpty<ORGANIZ_CL_Entity>();
            // The ISN comes from the caller's Changes, and the organization is put into it below,
            // so nothing is persisted until the caller saves that Changes.
            org.ISN_NODE = changes.CreateISN("SEQ_CLASSIF");
            // The child DUE is the parent's DUE extended by the segment ClassifTree.CreateDue
            // builds from the new ISN.
            org.DUE = node.DUE + ClassifTree.CreateDue(org.ISN_NODE);
            org.ISN_HIGH_NODE = node.ISN_NODE;
            // The initial sort WEIGHT is taken from the new ISN.
            org.WEIGHT = org.ISN_NODE;
            changes.Put(org);

            // Every new organization gets one contact whose ISN_CONTACT equals the organization's
            // ISN and whose ORDERNUM is 0. ContactsForResolutionAuthor keeps only contacts with
            // ORDERNUM above 0, so it never offers this contact.
            CONTACT_Entity contact = EntityUpdateHelper.AppendChild<CONTACT_Entity>(org);
            contact.ISN_ORGANIZ = org.ISN_NODE;
            contact.ORDERNUM = 0;
            contact.ISN_CONTACT = org.ISN_NODE;
            contact.DUE = org.DUE;
            return org;
        }

        public static CONTACT_Entity AppendContact(ORGANIZ_CL_Entity org, Changes changes)
        {

            // The new contact is appended to the organization, shares its DUE and ISN, and takes
            // its ISN_CONTACT from the caller's Changes.
            var contact = EntityUpdateHelper.AppendChild<CONTACT_Entity>(org);
            contact.ISN_CONTACT = changes.CreateISN("SEQ_CLASSIF");
            contact.DUE = org.DUE;
            contact.ISN_ORGANIZ = org.ISN_NODE;
            // The order number is derived by EntityUpdateHelper.GetOrdernum from the ORDERNUM
            // values already in the organization's CONTACT_List.
            contact.ORDERNUM = EntityUpdateHelper.GetOrdernum<CONTACT_Entity, int?>(org.CONTACT_List, c => c.ORDERNUM);
            return contact;
        }

        public static LINK_CL_Ref DelaultLinkRef()
        {
            // Uses the parameters of the current user from UserContext.
            return DelaultLinkRef(UserContext.Current.USER_CL.Parms);
        }

        public static LINK_CL_Ref DelaultLinkRef(USER_PARMS_Helper ParmsList)
        {
            //Настройки операциониста
            long def_link = System.Convert.ToInt64(ParmsList.LINKED_LINKTYPE);
            //Тип не должен быть на удалении..
            List<LINK_CL_Entity> linkTypes = UsedOrNonDeleted<LINK_CL_Entity>(null);
            // The user's default link type is accepted only if it is among the non-deleted link
            // types.
            LINK_CL_Entity delaHumanCon = linkTypes.FirstOrDefault(cls => cls.ISN_LCLASSIF == def_link);
            if (delaHumanCon == null)
            {
                //в классификаторе нет связи с типом по умолчанию или она удалена
                //Возврат первого типа связи в классификаторе
                return (LINK_CL_Ref)linkTypes[0].Ref;
            }
            else
            {
                //возвращаем тип по умолчанию из настроек пользователя
                return new LINK_CL_Ref(def_link);
            }
        }

        /// <summary>
        /// Reorders link types so that each one is followed at once by the type named in its
        /// ISN_PARE_LINK. Anything already placed is skipped. For example, [A paired with B, C, B
        /// paired with A] becomes A, B, C: A adds B after itself, C has no partner found, and B is
        /// already present.
        /// </summary>
        private static IEnumerable<LINK_CL_Entity> SortPareLink(List<LINK_CL_Entity> lst)
        {
            
            // обратная вставка в лист, с учетом связок
            List<LINK_CL_Entity> ret = new List<LINK_CL_Entity>(lst.Count);
            foreach (LINK_CL_Entity li in lst)
            {
                // Contains stops a partner that was added early from being added a second time
                // when the loop reaches it.
                if (!ret.Contains(li))
                {
                    ret.Add(li);
                    // The condition on the candidate itself drops a type whose ISN_PARE_LINK
                    // equals its own ISN, so a self-paired type is not appended twice.
                    LINK_CL_Entity childLin = lst.FirstOrDefault(i => i.ISN_LCLASSIF == li.ISN_PARE_LINK && (i.ISN_LCLASSIF != i.ISN_PARE_LINK));
                    if (childLin != null)
                        ret.Add(childLin);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the cached, weight-ordered table of T filtered to entries with DELETED equal to
        /// 0. The entry named by usedIsn is also kept even when deleted, so a value already in use
        /// can still be shown. usedIsn must be a boxed long, or the cast below throws.
        /// </summary>
        public static List<T> UsedOrNonDeleted<T>(object usedIsn = null) where T : ClassifEntity
        {
            //классификаторы у которых deleted не 1
            EntityBaseRef usedRef = usedIsn == null ? null : EntityHelper.RefFromPK(typeof(T), (long)usedIsn);
            // The pair-grouping sort is typed for LINK_CL_Entity only.
            Func<List<LINK_CL_Entity>, IEnumerable<LINK_CL_Entity>> sortPareLink = SortPareLink;
            // The "as" cast yields null for any T other than LINK_CL_Entity, because List<T> is
            // invariant, so only link types get pair-grouped. The cache holds the unfiltered
            // table, and the DELETED filter is applied on every call.
            var res = TableFromCache<T>(q => q.SA.Criteria["orderby"] = "weight ASC", (object)sortPareLink as Func<List<T>, IEnumerable<T>>)
                .Where(cl => ((ClassifEntity)cl).DELETED == 0 || cl.Ref.SameAs(usedRef)).ToList();
            return res;
        }

        /// <summary>
        /// Получает список ЭП классификатора из пользовательского списка.
        /// </summary>
        /// <typeparam name="T">Тип классификатора, для которого нужно получить список ЭП.</typeparam>
        /// <param name="userListRef">Ссылка на пользовательский список, элементы которого соответствуют ЭП классификатора.</param>
        /// <param name="skipDeleted">Нужно ли при формировании списка ЭП пропускать элементы классификатора, у которых поле DELETED установлено в 1.</param>
        /// <param name="includeNodes">Нужно ли в список ЭП включать элементы узлы.</param>
        /// <param name="includeLeafs">Нужно ли в список ЭП включать элементы-листья.</param>
        public static List<T> GetClassifRefsFromUserList<T>(USER_LISTS_Ref userListRef, bool skipDeleted = true, bool includeNodes = true, bool includeLeafs = true) where T : EntityBaseRef
        {
            // Получим пользовательский список.
            USER_LISTS_Entity userList = EntityHelper.Load<USER_LISTS_Entity>(userListRef);
            // A missing list is an application error, not an empty result.
            if (userList == null)
                throw AppTrace.Err("Не найден пользовательский список по ссылке. Ref={0}.", userListRef);

            // Сразу определим имя классификатора запрашиваемого типа.
            string classifName = EntitiesFactory.GetEntityName(typeof(T));

            // Проверим тип списка (classif_id) и классификатора (classif_name).
            if (userList.CLASSIF_ID.ToString() != USER_LISTS_Helper.ClassifId(classifName))
                throw AppTrace.Err("Тип пользовательского списка не совпадает с запрошенным типом справочника. LIST_KIND={0}, CLASSIF_NAME={1}.",
                    userList.LIST_KIND, classifName);

            // Выполним выборку элементов классификатора по ISN_LIST из пользовательского списка.
            // Этот запрос возвращает множество с кратностью => необходимо дополнительно прилинковать и отсортировать LIST_ITEMS (см. ниже).
            SearchArguments sa = new SearchArguments
            {
                Result = classifName,
                LoadMode = LoadMode.Head
            };
            // Restricts the classifier query to entries referenced by items of this list, matched
            // through ISN_LIST.
            sa.AppendCriterion("LISTITEM.ISN_LIST", userList.REF_ISN_LIST.ToString());
            // With skipDeleted, entries with DELETED set are excluded in the query itself.
            if (skipDeleted) sa.AppendCriterion("deleted", "0");
            // At least one of the node and leaf kinds must be requested; asking for neither
            // throws.
            if (!includeNodes && !includeLeafs) throw AppTrace.Err("Параметры includeNodes и includeLeafs одновременно установлены в false.");

            // With includeNodes false only entries with is_node 1 remain, and with includeLeafs
            // false only entries with is_node 0 remain.
            if (!includeNodes) sa.AppendCriterion("is_node", "1");
            if (!includeLeafs) sa.AppendCriterion("is_node", "0");

            // Адаптер для контактов.
            if (typeof(T) == typeof(CONTACT_Ref))
            {
                // Contacts are matched to list items by ISN_CONTACT rather than ISN_LCLASSIF, so
                // they take this separate path.
                var contacts = EntityHelper.Search<CONTACT_Entity>(sa);

                // Аналог select * from contact inner join LIST_ITEMS on... order by LIST_ITEMS.REF_ISN.
                var sorted = contacts.
                    Join(userList.LIST_ITEMS_List, cls => cls.ISN_CONTACT, li => li.REF_ISN, (cls, li) => new { cls, li }).
                    OrderBy(elem => elem.li.WEIGHT).
                    Select(elem => (T)elem.cls.Ref);
                // The inner join drops entries with no matching list item. Order follows the list
                // items' WEIGHT, and ties keep the search order because OrderBy is stable.
                return sorted.ToList();
            }

            // Получаем все элементы классификатора по сформированному запросу.
            List<ClassifEntity> classifList = EntityHelper.Search<ClassifEntity>(sa);

            // Достанем из пользовательского списка все ЭП сортированные по порядку WEIGHT.
            // Аналог select * from WRKDOC_TYPES inner join LIST_ITEMS on... order by LIST_ITEMS.REF_ISN.
            var sortedList = classifList.
                Join(userList.LIST_ITEMS_List, cls => cls.ISN_LCLASSIF, li => li.REF_ISN, (cls, li) => new { cls, li }).
                OrderBy(elem => elem.li.WEIGHT).
                Select(elem => (T)elem.cls.Ref);

            // Results follow the LIST_ITEMS WEIGHT order, not the classifier's own order.
            return sortedList.ToList();
        }

        public static List<AR_DESCRIPT_Entity> GetARDescriptList(DOCGROUP_CL_Ref docGroupRef)
        {
            // Loads the document group from the reference; the "R" owner filter is applied by the
            // overload.
            return GetARDescriptList(docGroupRef.Entity);
        }

        public static List<AR_DESCRIPT_Entity> GetARDescriptList(DOCGROUP_CL_Entity docGroup)
        {
            // Returns the attribute descriptions whose OWNER is "R".
            return GetARDescriptListForOwner(docGroup, "R");
        }

        public static List<AR_DESCRIPT_Entity> GetRubricARDescriptList(DOCGROUP_CL_Ref docGroupRef)
        {
            // Same as GetARDescriptList, but for descriptions owned by "T".
            return GetRubricARDescriptList(docGroupRef.Entity);
        }

        public static List<AR_DESCRIPT_Entity> GetRubricARDescriptList(DOCGROUP_CL_Entity docGroup)
        {
            // Returns the attribute descriptions whose OWNER is "T".
            return GetARDescriptListForOwner(docGroup, "T");
        }

        public static List<AR_DESCRIPT_Entity> GetARDescriptListForOwner(DOCGROUP_CL_Entity docGroup, string owner)
        {
            // Walks the group's AR_DOCGROUP links in TAB_ORDER, loads each linked description, and
            // keeps those of the requested owner, so the result is in tab order.
            return (from ARDocGroup in docGroup.AR_DOCGROUP_List.OrderBy(adg => adg.TAB_ORDER)
                    select ARDocGroup.AR_DESCRIPT_Ref.Entity).Where(ad => ad.OWNER == owner).ToList();
        }

        public static List<AR_DESCRIPT_Entity> GetCommonArDescriptList(DOCGROUP_CL_Ref docGroupRef1, DOCGROUP_CL_Ref docGroupRef2)
        {
            // Both lists use owner "R".
            var docGroupList1 = GetARDescriptList(docGroupRef1);
            var docGroupList2 = GetARDescriptList(docGroupRef2);
            // Keeps entries of the first group whose API_NAME also occurs in the second, in the
            // first group's order. If an API_NAME appears twice in the second list, the matching
            // entry is returned twice.
            var results =
                (from ad1 in docGroupList1
                    join ad2 in docGroupList2 on ad1.API_NAME equals ad2.API_NAME
                    select ad1).ToList();
            return results;
        }

        private static List<T> TableFromCache<T>(Action<Query<T>> filter, Func<List<T>, IEnumerable<T>> sort) where T : EntityBase
        {
            // The key is the entity name plus " Table", with the filter method's name added, so
            // filtered and unfiltered loads of one type are cached apart.
            string key = EntitiesFactory.GetEntityName(typeof(T)) + " Table";
            if (filter != null) key += filter.Method.Name;
            List<T> data = WorkContext.Current.Cache[key] as List<T>;
            // Any non-null cached list is returned, an empty one included, so the query runs at
            // most once per key in this WorkContext. The filter and sort given on a later call are
            // not applied to the cached list.
            if (data != null) return data;

            var q = new Query<T>(LoadMode.Head);
            if (filter != null) filter(q);
            data = EntityHelper.Search<T>(q);
            // Sorting happens before caching, so the cached list is already in sorted order.
            if (sort != null) data = sort(data).ToList();
            WorkContext.Current.Cache[key] = data;
            return data;
        }

        public static IEnumerable<DEPARTMENT_Entity> AuthorsForResolutionProjectLim(USER_CL_Entity user, DOC_RC_Entity rc)
        {
            // A user with neither resolution right gets an empty sequence.
            if (!user.Rights.HasAddResolution && !user.Rights.HasAddResolutionProject) return new DEPARTMENT_Entity[] { };

            // Departments for the resolution right are limited to the card's REF_ACCESS_CARD
            // departments unless the right is unlimited or no card is given.
            IEnumerable<DEPARTMENT_Entity> dep1 = DepartmentsForRight(user, AbsoluteRight.AddResolution);
            if (!user.Rights.HasAddResolutionIsUnlim && rc != null)
                dep1 = dep1.Where(ud => rc.REF_ACCESS_CARD_List.Exists(rac => ud.DEPARTMENT_DUE == rac.DUE));

            // The project right is limited in the same way, using its own unlimited flag.
            IEnumerable<DEPARTMENT_Entity> dep2 = DepartmentsForRight(user, AbsoluteRight.AddResolutionProject);
            if (!user.Rights.HasAddResolutionProjectIsUnlim && rc != null)
                dep2 = dep2.Where(ud => rc.REF_ACCESS_CARD_List.Exists(rac => ud.DEPARTMENT_DUE == rac.DUE));

            // Union with the by-reference comparer lists a department granted by both rights once.
            // The result is lazy and is evaluated on enumeration.
            var dep = dep1.Union(dep2, new EntityHelper.EntityByRefEqualityComparer<DEPARTMENT_Entity>());
            return dep;
        }

        public static bool UserCanCreateResProject(USER_CL_Entity user, DOC_RC_Entity rc)
        {
            if (!user.Rights.HasAddResolution && !user.Rights.HasAddResolutionProject) return false;

            // Collects the distinct department DUEs the user holds for either resolution right.
            List<string> duelist = user.USERDEP_List.Where(ud => ud.FUNC_NUM == (int)AbsoluteRight.AddResolution || ud.FUNC_NUM == (int)AbsoluteRight.AddResolutionProject)
                                                                       .OrderBy(ud => ud.FUNC_NUM).Select(ud => ud.DUE).Distinct().ToList();

            // Count mode: the search fills TotalRecords instead of returning entities.
            var q = new Query<DEPARTMENT_Entity>(LoadMode.Count);
            q.SetCriterion(d => d.DELETED, 0);
            q.SetCriterion(d => d.IS_NODE, 1);
            // Builds one prefix pattern from the DUEs; for example ["0.1.", "0.5."] gives
            // "0.1.%|0.5.%". With no DUEs the criterion is just "%".
            q.SetCriterion(d => d.DUE, String.Join("%|", duelist.ToArray()) + "%");

            // An unlimited resolution right with departments of its own needs no card access list,
            // as in AuthorsForResolutionProjectLim.
            if (rc != null && !user.Rights.HasAddResolutionProjectIsUnlim
                && !(user.Rights.HasAddResolutionIsUnlim && DepartmentsForRight(user, AbsoluteRight.AddResolution).Any()))
                q.SetCriterion(d => d.DEPARTMENT_DUE, String.Join("|", rc.REF_ACCESS_CARD_List.Select(rac => rac.DUE).ToArray()));

            // The search result is discarded; the answer is whether the count found any matching
            // department.
            EntityHelper.Search(q);
            return q.SA.TotalRecords > 0;
        }

        public static IEnumerable<DEPARTMENT_Entity> AuthorsForResolutionLim(USER_CL_Entity user, DOC_RC_Entity rc)
        {
            // Only the resolution right counts here, not the project right.
            if (!user.Rights.HasAddResolution) return new DEPARTMENT_Entity[] { };

            IEnumerable<DEPARTMENT_Entity> dep = DepartmentsForRight(user, AbsoluteRight.AddResolution);
            if (!user.Rights.HasAddResolutionIsUnlim && rc != null)
                return dep.Where(d => rc.REF_ACCESS_CARD_List.Exists(rac => d.DEPARTMENT_DUE == rac.DUE)).ToList();

            return dep;
        }

        public static IEnumerable<DEPARTMENT_Entity> DepartmentsForRight(USER_CL_Entity user, AbsoluteRight right, bool byClassifName)
        {
            // Collects the DUEs of the user's department rows for the given right, in the order of
            // USERDEP_List.
            List<string> dues = user.USERDEP_List.Where(ud => ud.FUNC_NUM == (int)right).Select(ud => ud.DUE).ToList();
            List<DEPARTMENT_Entity> res = new List<DEPARTMENT_Entity>();
            // With no DUEs no query runs and the result is empty.
            if (dues.Count > 0)
            {
                var q = new Query<DEPARTMENT_Entity>(LoadMode.Head);
                q.SetCriterion(d => d.DELETED, 0);
                q.SetCriterion(d => d.IS_NODE, 1);
                // Selects non-deleted entries with IS_NODE 1 under any of the DUE prefixes, joined
                // as "a%|b%".
                q.SetCriterion(d => d.DUE, String.Join("%|", dues.ToArray()) + "%");

                // The database orders by name, or by the WDUE view when byClassifName is false.
                q.SA.OrderBy = byClassifName ? "CLASSIF_NAME ASC" : "DEPARTMENT_WDUE_VIEW.WDUE ASC";

                res =EntityHelper.Search<DEPARTMENT_Entity>(q);
            }

            // When the user holds the right at the root "0.", the database order is returned as
            // is, with no grouping by the user's DUE order.
            if (dues.Contains("0.")) return res;

            if (byClassifName)
                return res.OrderBy(d => dues.FindIndex(due => d.DUE.StartsWith(due) ) ).ThenBy(d => d.CLASSIF_NAME);

            // Same grouping as above, but the index from Select keeps the database's WDUE order
            // inside each group.
            return res.Select((dep, index) => new {dep, index}).OrderBy(d => dues.FindIndex(due => d.dep.DUE.StartsWith(due))).ThenBy(d => d.index).Select(d => d.dep);
        }

        public static IEnumerable<DEPARTMENT_Entity> DepartmentsForRight(USER_CL_Entity user, AbsoluteRight right)
        {
            // By default, departments within each group are sorted by CLASSIF_NAME.
            return DepartmentsForRight(user, right, true);
        }

        public static IEnumerable<CONTACT_Entity> ContactsForResolutionAuthor(USER_CL_Entity user, string authorDue, int rownum)
        {
            // Uses the user's organization rows for the resolution right, not the department rows.
            List<string> dues = user.USER_ORGANIZ_List.Where(ud => ud.FUNC_NUM == (int)AbsoluteRight.AddResolution).Select(ud => ud.DUE).ToList();
            List<ORGANIZ_CL_Entity> res = new List<ORGANIZ_CL_Entity>();
            if (dues.Count() > 0)
            {
                var q = new Query<ORGANIZ_CL_Entity>();
                q.SetCriterion(o => o.CONTACT_List[0].DELETED, 0);
                // The query filters organizations on their contacts being non-deleted with
                // ORDERNUM from 1 upward; the same conditions are applied again in memory to each
                // CONTACT_List below.
                q.SetCriterion(o => o.CONTACT_List[0].ORDERNUM, "1:null");
                q.SetCriterion(o => o.DUE, String.Join("%|", dues.ToArray()) + "%");
                q.SA.Criteria["orderby"] = "CLASSIF_NAME_SEARCH ASC";

                res = EntityHelper.Search<ORGANIZ_CL_Entity>(q);
            }

            long isn = 0;
            // A value ending in "." is a DUE and is not parsed; a purely numeric value is taken as
            // the author's contact ISN. If parsing fails, TryParse leaves isn at 0.
            if (authorDue.HasValue() && !authorDue.EndsWith(".", StringComparison.Ordinal))
                long.TryParse(authorDue, out isn);

            // Organizations are grouped by the position of their matching DUE prefix, and their
            // eligible contacts are flattened in that order.
            var contactList = res.OrderBy(d => dues.FindIndex(due => d.DUE.StartsWith(due)))
                .SelectMany(org => org.CONTACT_List.Where(c => c.DELETED == 0 && c.ORDERNUM > 0));

            foreach (var contact in contactList)
            {
                // Clearing isn means an author already listed is not appended again after the
                // loop.
                if (contact.ISN_CONTACT == isn) isn = 0;
                yield return contact;
                // The count is decremented after each yield, so at most rownum contacts are
                // listed. A rownum of 0 or less never reaches 0 here, so the list is not limited.
                if (--rownum == 0) break;
            }

            // An author outside the listed contacts is appended, so up to rownum + 1 contacts can
            // be yielded. The lazy iterator runs these loads only when enumerated.
            if (isn != 0) yield return new CONTACT_Ref(isn).Entity;
        }

        public static List<DEPARTMENT_Entity> GetLinkedDepartmentList()
        {
            // Cached per WorkContext under a fixed key, so the query runs at most once per
            // context.
            return WorkContext.Current.GetCached("ClassifHelper-LinkedDepartmentList", () =>
            {
                Query<DEPARTMENT_Entity> q = new Query<DEPARTMENT_Entity>(LoadMode.Head);
                // Only departments whose DUE_LINK_ORGANIZ matches "0.%" are loaded, which are
                // those linked to an organization.
                q.SetCriterion(dep => dep.DUE_LINK_ORGANIZ, "0.%");
                return EntityHelper.Search(q).ToList();
            });
        }

        public static List<string> GetOwnOrganizNameList()
        {
            return WorkContext.Current.GetCached("ClassifHelper-OwnOrganizNameList", () =>
            {
                List<DEPARTMENT_Entity> depList = GetLinkedDepartmentList();
                // Loads each linked organization in turn to read its name; the resulting list is
                // cached under its own key.
                return depList.Select(x => x.LINK_ORGANIZ_Ref.Entity.CLASSIF_NAME).ToList();
            });
        }

        /// <summary>
        /// Ищет в списке подразделений, у которых в DUE_LINK_ORGANIZ указана ссылка на организацию,
        /// ближайшего предка подразделения, переданного по параметру DUE, то есть совпавшее подразделение
        /// с самым длинным DUE.
        /// Например в DUE указано '0.151.253.', список содержит подразделения '0.', '0.151.' и '0.151.253.'.
        /// В этом случае алгоритм вернет подразделение '0.151.253.', так как оно имеет
        /// самый длинный DUE из всех совпавших подразделений.
        /// </summary>
        /// <param name="departmentDue">DUE подразделения по котору необходимо определить ближайшего предка</param>
        public static DEPARTMENT_Entity GetDepartmentLinkFromDepartment(string departmentDue)
        {
            List<DEPARTMENT_Entity> depList = GetLinkedDepartmentList();
            // Every match is a prefix of departmentDue, so the matches are prefixes of one another
            // and descending order puts the longest, nearest one first. Null is returned when none
            // matches.
            return depList.Where(dep => { return departmentDue.StartsWith(dep.DUE); }).OrderByDescending(refa => refa.DUE).FirstOrDefault();
        }

        public static ORGANIZ_CL_Ref GetOrganizationLinkFromDepartment(string departmentDue)
        {
            DEPARTMENT_Entity dep = GetDepartmentLinkFromDepartment(departmentDue);
            if (dep != null)
                return dep.LINK_ORGANIZ_Ref;
            else
                return null;
        }

        public static DEPARTMENT_Entity GetDepartmentLinkFromOrganization(string orgDue)
        {
            List<DEPARTMENT_Entity> depList = GetLinkedDepartmentList();
            // Exact match on the linked organization DUE; the first such department in the cached
            // list is returned, or null.
            return depList.Where(dep => { return dep.DUE_LINK_ORGANIZ == orgDue; }).FirstOrDefault();
        }

        public static bool CanRegisterTemplate(string template)
        {
            // Returns false if the template contains any of the listed tokens, true otherwise; for
            // example "{1#}-{2}" gives false.
            if (template.Contains("{9}") || template.Contains("{A}") || template.Contains("{B}") || template.Contains("{C}") ||
                template.Contains("{1#}") || template.Contains("{2#}") || template.Contains("{3#}")) return false;
            return true;
        }

        public static object ConvertArDefValue(string value, string arType)
        {
            // A null or empty value gives null for every type.
            if (string.IsNullOrEmpty(value)) return null;
            if (arType == "text") return value;
            // Only "1" maps to 1; any other flag value maps to 0, returned as a boxed int.
            if (arType == "flag") return value == "1" ? 1 : 0;
            // Dates are parsed with the current culture, and unparsable text gives null instead of
            // throwing.
            if (arType == "date" || arType == "datetime") { DateTime dt; return DateTime.TryParse(value, out dt) ? (object)dt : null; }
            // Decimals use the ru-RU format, so "12,5" gives 12.5.
            if (arType == "decimal") return Convert.ToDecimal(value, ruCulture);
            // An unrecognized type gives null.
            return null;
        }

        /// <summary>
        /// Maps a generic field name to the column a given entity type really uses, and returns the
        /// name unchanged when no rule applies. A type matched by one of the switches but asked for
        /// another field falls through to the later checks; for example SECURITY_CL_Entity with
        /// "DUE" returns "DUE".
        /// </summary>
        public static string AltField(Type type, string fieldName)
        {
            if (type == typeof(SECURITY_CL_Entity))
                switch (fieldName)
                {
                    case "ISN_LCLASSIF": return "SECURLEVEL";
                    case "CLASSIF_NAME": return "GRIF_NAME";
                }
            if (type == typeof(CITIZEN_Entity))
                switch (fieldName)
                {
                    case "ISN_LCLASSIF": return "ISN_CITIZEN";
                    case "CLASSIF_NAME": return "CITIZEN_SURNAME";
                }
            if (type == typeof(DOC_TEMPLATES_Entity))
                switch (fieldName)
                {
                    case "ISN_LCLASSIF": return "ISN_TEMPLATE";
                    case "CLASSIF_NAME": return "NAME_TEMPLATE";
                }
            if (type == typeof(FORMAT_CL_Entity) && fieldName == "CLASSIF_NAME") return "NOTE";
            if (type == typeof(FILE_CATEGORY_CL_Entity) && fieldName == "CLASSIF_NAME") return "NAME";
            if (type == typeof(MEDO_NODE_CL_Entity) && fieldName == "CLASSIF_NAME") return "NAME";
            // Any tree classifier keys its entries by ISN_NODE instead of ISN_LCLASSIF.
            if (type.IsSubclassOf(typeof(ClassifTree)) && fieldName == "ISN_LCLASSIF") return "ISN_NODE";
            // This type is matched by its name string rather than by typeof.
            if (type.Name == "NP_CODEX_TYPE_CL_Entity" && fieldName == "CLASSIF_NAME") return "CLASSIF_NAME_SHORT";
            return fieldName;
        }

        public static string AltField<T>(string fieldName) where T : EntityBase
        {
            // Same mapping, taking the type from the generic argument.
            return AltField(typeof(T), fieldName);
        }

        /// <summary>
        /// Заначение , отличающееся сложением по рабочим датам.
        /// </summary>
        /// <param name="d">Дата старта</param>
        /// <param name="days">количество рабочих дней</param>
        public static DateTime AddWorkDays(DateTime d, int days)
        {
            // Passes type 2 to DATE_ADD_DAYS, which the doc comment of DateAddDays gives as
            // working days.
            return DateAddDays(d, days, 2);
        }

        /// <summary>
        /// Перегрузка метода для работы и с рабочими и с календарными датями
        /// </summary>
        /// <param name="d">дата</param>
        /// <param name="days">Количество дней</param>
        /// <param name="flag">1 - календарные; 2 - рабочие</param>
        public static DateTime DateAddDays(DateTime d, int days, int flag)
        {
            // a_date_out is seeded with the start date and read back after the command runs, so
            // the database command supplies the result through that argument.
            CmdArguments args = new CmdArguments("a_date_in", d, "a_days", days, "a_type", flag, "a_date_out", d);
            WorkContext.Current.Head.Execute("DATE_ADD_DAYS", args);
            // Convert.ToDateTime turns the returned out value into the result.
            return Convert.ToDateTime(args["a_date_out"]);
        }


        public static DEPARTMENT_Entity getDepWithLinkedOrganiz(string dep_due)
        {
            DEPARTMENT_Entity dep = null;
            // An empty DUE or an unknown department gives null.
            if (string.IsNullOrEmpty(dep_due)) return null;

            DEPARTMENT_Entity cur_dep = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(dep_due));
            if (cur_dep == null) return null;

            // A department that has its own link is returned as is; otherwise the nearest linked
            // ancestor is searched for.
            if (cur_dep.DUE_LINK_ORGANIZ != null) dep = cur_dep;
            else
            {
                // Builds one alternative for each ancestor level, the department itself included.
                // For "0.151.253." the segments are ["0", "151", "253"] and the mask becomes
                // "0.|0.151.|0.151.253.".
                string[] parentDues = cur_dep.DUE.Split('.',StringSplitOptions.RemoveEmptyEntries);
                string mask = "";
                for (int i = 0; i < parentDues.Length; i++)
                {
                    mask += String.Join(".", parentDues.Take(i + 1)) + ".";
                    if (i < parentDues.Length - 1)
                        mask += "|";
                }

                var qDep = new Query<DEPARTMENT_Entity>(LoadMode.Head);
                qDep.SetCriterion(d => d.DUE, mask);
                // Only ancestors with a non-null DUE_LINK_ORGANIZ are loaded, queried directly
                // rather than through the cached linked list.
                qDep.SetCriterion(d => d.DUE_LINK_ORGANIZ, "isnotnull");
                
                List<DEPARTMENT_Entity> deps = EntityHelper.Search<DEPARTMENT_Entity>(qDep);
                // The longest DUE is the nearest ancestor; null remains when no ancestor is
                // linked.
                DEPARTMENT_Entity longest = deps.OrderByDescending(dep2 => dep2.DUE.Length).FirstOrDefault();

                if (longest != null)
                    dep = longest;

            }
            return dep;
        }

        public static ORGANIZ_CL_Entity GetLinkedOrganizForDep(string dep_due)
        {
            DEPARTMENT_Entity dep = getDepWithLinkedOrganiz(dep_due);
            // Loads the linked organization itself, or returns null when no linked department is
            // found.
            if (dep != null) return dep.LINK_ORGANIZ_Ref.Entity;
            return null;
        }


        /// <summary>
        /// Получить срок исполнения основываясь на данных по умолчанию документов из локального справочника документов
        /// </summary>
        public static DateTime? GetDateFromDocgroup(string dueDocgroup, DateTime docDate)
        {
           DOCGROUP_CL_Entity docgroup = EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(dueDocgroup));
           // An unknown document group gives null.
           if (docgroup == null) return null;
           
           DOC_DEFAULT_VALUE_Helper ddv = docgroup.DocRules;
          
           // Both the term type and the term are needed; if either is missing the result is null.
           if (ddv.TERM_EXEC_TYPE.HasValue)
           {
                if( ddv.TERM_EXEC.HasValue)
                {
                     DateTime? res = null;
                     // Type 1 adds calendar days in process; any other type is passed to
                     // DATE_ADD_DAYS. For example, a term of 10 with type 1 gives docDate plus 10
                     // days.
                     if (ddv.TERM_EXEC_TYPE == 1)
                         res = docDate.AddDays(ddv.TERM_EXEC.Value);
                     else res = ClassifHelper.DateAddDays(docDate, ddv.TERM_EXEC.Value, ddv.TERM_EXEC_TYPE.Value);
                    return res;
                }
           }
           return null;
        }

        public static DateTime? GetDateFromDocgroupW(string dueDocgroup, DateTime docDate)
        {
            DOCGROUP_CL_Entity docgroup = EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(dueDocgroup));
            if (docgroup == null) return null;

            DOC_DEFAULT_VALUE_Helper ddv = docgroup.DocRules;

            // TERM_EXEC_W is always added as calendar days, with no type taken into account.
            if (ddv.TERM_EXEC_W.HasValue)
            {
                DateTime? res = null;
                res = docDate.AddDays(ddv.TERM_EXEC_W.Value);
                return res;
            }
            return null;
        }

        /// <summary>
        /// Вычисляет дату исполнения по сроку, заданному для организации.
        /// </summary>
        /// <param name="adue_org">DUE организации.</param>
        /// <param name="adt_start">Дата начала отсчета срока.</param>
        public static DateTime? GetDateFromOrganiz(string adue_org, DateTime adt_start)
        {
            CmdArguments args = new CmdArguments("due_organiz", adue_org);

            DataTable dt = new DataTable();
            // Runs the GetTermFromOrganiz fill and reads the organization's term from the first
            // returned row.
            WorkContext.Current.Head.Fill("GetTermFromOrganiz", new DataTableFillHelper(dt).TakeResult, args);
            
            // No row means no term is defined, so the result is null.
            if (dt.Rows.Count == 0) return null;
            
            int term = Convert.ToInt32(dt.Rows[0]["term_exec"]);
            int term_type = Convert.ToInt32(dt.Rows[0]["term_exec_type"]);
            // A term of 0 means no term and gives null, before any date command runs.
            if (term == 0) return null;
            
            // The term type is passed through to DATE_ADD_DAYS unchanged.
            return ClassifHelper.DateAddDays(adt_start, term, term_type);
        }

        /// <summary>
        /// Выполняет перемещение выбранных элементов с заданным весом в указанном списке.
        /// </summary>
        /// <param name="typeName">Тип классификатора.</param>
        /// <param name="move">Строка содержащая идентификаторы перемещаемых элементов (иерархия - через запятую).</param>
        /// <param name="up">Перемещение вверх?</param>
        /// <param name="point">Идентификатор элемента-ориентира.</param>
        /// <param name="swapMode">Возможно ли использование алгоритма перестановки..</param>
        public static void ChangeWeight(string typeName, string move, bool up, string point, bool swapMode = true)
        {
            // The name is upper-cased before the entity type is looked up and before it is passed
            // to the queries and procedures below.
            typeName = typeName.ToUpper();
            var type = EntitiesFactory.GetEntityType(typeName);
            if (!type.IsSubclassOf(typeof(ClassifEntity))) throw AppTrace.Err("Тип {0} не является типом справочника.", typeName);
            if (string.IsNullOrWhiteSpace(move)) throw AppTrace.Err("Не заданы перемещаемые элементы.");

            var isTree = type.IsSubclassOf(typeof(ClassifTree));
            // Tree items are DUEs (digits, capital letters and dots) and flat items are ISNs
            // (digits), comma-separated; for example "0.151.253.,0.151.254." or "12,15".
            if (!Regex.IsMatch(move, "^" + (isTree ? @"[0-9A-Z\.,]+" : @"[0-9,]+") + "$")) throw AppTrace.Err("Неправильный формат списка идентификаторов перемещаемых элементов.");
            if (!string.IsNullOrEmpty(point))
            {
                // A point that is whitespace only becomes empty after trimming and is rejected. A
                // null or empty point means moving to the edge of the list.
                point = point.Trim();
                if (string.IsNullOrEmpty(point)) throw AppTrace.Err("Неправильный формат идентификатора элемента-ориентира.");
                if (!Regex.IsMatch(point, "^" + (isTree ? @"[0-9A-Z\.]+" : @"\d+") + "$")) throw AppTrace.Err("Неправильный формат идентификатора элемента-ориентира.");
            }
            else point = null;

            // Empty segments, as in "12,,15", survive the split and are rejected in the loop
            // below.
            var rnList = move.Split(',').ToList();

            string highDue = string.Empty;

            // Проверяем перемещаемые элементы.
            for (int i = 0; i < rnList.Count; i++)
            {
                if (string.IsNullOrEmpty(rnList[i])) throw AppTrace.Err("Неправильный формат идентификатора одного из перемещаемых элементов.");
                if (isTree)
                {
                    if (i == 0)
                    {
                        // The first item's parent sets the level. The point and every other item
                        // must be direct children of that parent, with exactly one more dot after
                        // highDue. With highDue "0.151.", "0.151.300." passes, because the first
                        // and the last dot after it coincide, while "0.151.300.5." fails.
                        highDue = ClassifTree.GetParentDue(rnList[i]);
                        if (string.IsNullOrEmpty(highDue)) throw AppTrace.Err("Перемещаемые элементы не имеют родительского элемента.");
                        if (point != null && (!point.StartsWith(highDue) || point.IndexOf('.', highDue.Length) != point.LastIndexOf('.'))) throw AppTrace.Err("Элемент-ориентир не принадлежит уровню перемещаемых элементов.");
                    }
                    else if (!rnList[i].StartsWith(highDue) || rnList[i].IndexOf('.', highDue.Length) != rnList[i].LastIndexOf('.')) throw AppTrace.Err("Перемещаемые элементы относятся к разным уровням.");
                }
                // The point may not itself be one of the moved items.
                if (point != null && point == rnList[i]) throw AppTrace.Err("Один из перемещаемых элементов совпадает с элементом-ориентиром.");
            }

            // More than 20 requested items disables the swap algorithm.
            if (rnList != null && rnList.Count > 20) swapMode = false;

            //загрузка элемента-ориентира с помощью DFA при необоходимости
            ClassifEntity pointEnt = null;
            // Without a point, the edge entry is loaded by a fill procedure: the maximum weight
            // when moving up and the minimum otherwise. For trees the search is limited to the
            // parent DUE.
            if (point == null)
            {
                string fill = "LoadClassifMinWeight";
                var fillArgs = new List<object> { typeName };
                var result = new List<EntityBase>();
                if (up)
                {
                    if (isTree)
                    {
                        fill = "LoadClassifTreeMaxWeight";
                        fillArgs.Add(highDue);
                    }
                    else fill = "LoadClassifMaxWeight";
                }
                else if (isTree)
                {
                    fill = "LoadClassifTreeMinWeight";
                    fillArgs.Add(highDue);
                }
                fillArgs.Add(0L);

                WorkContext.Current.Head.Fill(fill, new DfaFillHelper(result, type, fill).TakeResult, fillArgs.ToArray());
                pointEnt = (ClassifEntity)result.FirstOrDefault();
            }

            //загрузка перемещаемых элементов
            List<ClassifEntity> rnEnt = new List<ClassifEntity>(Enumerable.Repeat<ClassifEntity>(null, rnList.Count));
            Query<EntityBase> q = new Query<EntityBase>(LoadMode.Head);
            q.SA.Result = typeName;
            // One query loads the moved items, and the point too when it has not been loaded yet.
            // It uses the DUE column for trees and the ISN column otherwise, each mapped through
            // AltField.
            string inCriterion = string.Join<string>('|', rnList);
            if (point != null && pointEnt == null)
                inCriterion += "|" + point;
            if (isTree)
                q.SA.AppendCriterion(AltField(type, AltField(type, "DUE")), inCriterion);
            else
                q.SA.AppendCriterion(AltField(type, AltField(type, "ISN_LCLASSIF")), inCriterion);
            foreach (var item in EntityHelper.Search<EntityBase>(q).OfType<ClassifEntity>())
            {
                string key = isTree ? ((ClassifTree)(ClassifEntity)item).DUE : item.ISN_LCLASSIF.ToString();
                // The point is recognized by its key; any other result is matched to its slot in
                // rnList, and a missing weight is set to 0.
                if (pointEnt == null && point != null && point.Equals(key))
                    pointEnt = item;
                else
                {
                    for (int i = 0; i < rnList.Count; i++)
                        if (rnList[i] == key)
                        {
                            if (item.WEIGHT == null) item.WEIGHT = 0;
                            rnEnt[i] = item;
                            break;
                        }
                }
            }

            // A point that was named but not found, or that has no weight, stops the move.
            if (point != null && pointEnt == null) throw AppTrace.Err("Элемент-ориентир не найден.");
            if (pointEnt != null && pointEnt.WEIGHT == null) throw AppTrace.Err("Найденный элемент-ориентир не имеет веса.");

            //удаляем из перемещаемых не найденные элементы
            for (int i = rnEnt.Count - 1; i >= 0; i--)
                if (rnEnt[i] == null)
                {
                    rnEnt.RemoveAt(i);
                    rnList.RemoveAt(i);
                }

            // The limit is checked again after the removal; an empty set is an error.
            if (rnEnt.Count > 20) swapMode = false;
            if (rnEnt.Count == 0) throw AppTrace.Err("Перемещаемые элементы не найдены.");

            // Records whether the point is one of the moved items, which decides below whether it
            // is placed separately.
            bool pointInSet = pointEnt != null && rnEnt.Any(e => pointEnt.Ref.SameAs(e));
            bool setHasNullWeights = rnEnt.Any(e => e.WEIGHT == null);
            if (setHasNullWeights) swapMode = false;

            long? minW = null, maxW = null;
            // Weight bounds of the moved items, later widened to include the point.
            minW = rnEnt.Where(e => e.WEIGHT != null).Min(e => e.WEIGHT);
            maxW = rnEnt.Where(e => e.WEIGHT != null).Max(e => e.WEIGHT);
            bool outerListFirst = false;
            if (swapMode && pointEnt != null && pointEnt.WEIGHT != null && minW != null && maxW != null)
            {
                // Example: moved weights 3 and 4 with the point at 7 give maxW 4 ≤ 7, so the outer
                // items are placed first; a point at 5 with moved weights 3 and 8 lies inside the
                // range and forces shift mode.
                if (minW < pointEnt.WEIGHT && maxW > pointEnt.WEIGHT) //есть элемент за границей, swap не может быть, будет сдвиг
                    swapMode = false;
                else if (maxW <= pointEnt.WEIGHT) //все выбранные элементы выше точки переноса, при необходимости будем выгребать сверху
                    outerListFirst = true;
            }

            if (minW != null && pointEnt != null && pointEnt.WEIGHT != null)
            {
                // Widens the range to reach the point, so the items between the point and the set
                // are renumbered too.
                if (pointEnt.WEIGHT < minW) minW = pointEnt.WEIGHT.Value; //выгребаем снизу внешние элементы до точки переноса
                if (pointEnt.WEIGHT > maxW) maxW = pointEnt.WEIGHT.Value; //выгребаем сверху внешние элементы до точки переноса
            }

            List<ClassifEntity> outerList = null;
            // Loads same-level entries whose weight lies in [minW, maxW], in weight order, at most
            // 42 rows. A full page means too many would need renumbering, so swap mode is dropped.
            if (swapMode && minW != null && maxW != null)
            {
                //дополнительный компонент список, в котором участвуют внешние элементы
                Query<ClassifEntity> q1 = new Query<ClassifEntity>(LoadMode.Head);
                q1.SA.Result = typeName;
                q1.SA.AppendCriterion("WEIGHT", String.Format("{0}:{1}", minW ?? 0, maxW == null ? "null" : maxW.ToString()));
                if (isTree)
                {
                    long? highNode = ((ClassifTree)(ClassifEntity)rnEnt[0]).ISN_HIGH_NODE;
                    q1.SA.AppendCriterion("ISN_HIGH_NODE", highNode.ToString());
                }
                q1.SA.Criteria["orderby"] = "weight ASC";
                q1.SA.SimplePaging = true;
                q1.SA.StartRowIndex = 0;
                const int swapListMaximum = 42; // константа
                q1.SA.RecordsPerPage = swapListMaximum;
                outerList = EntityHelper.Search<ClassifEntity>(q1);
                if (outerList.Count == swapListMaximum)
                    // внешний список превышает допустимое значение
                    swapMode = false;
                else
                {
                    var comp = new EntityHelper.EntityByRefEqualityComparer<ClassifEntity>();
                    // Keeps the outer entries that have a weight and removes the point and the
                    // moved items, leaving only the entries to be reseated around them.
                    outerList = outerList.Where(e => e.WEIGHT != null).Where(e => pointEnt != null && !comp.Equals(pointEnt, e)).Except(rnEnt, comp).OrderBy(e => e.WEIGHT).ToList(); //в нашем списке точки ориентира может и не быть, если перешли в широкий диапазон
                }
            }
            else swapMode = false;

            // определение минимального значения
            long rangeStart = 1;
            // Shift mode starts at the point's weight, plus 1 when moving up with the point
            // outside the set; for example a point at 10 gives 11. Swap mode starts at minW.
            // Without a point, the smallest absolute ISN of the moved items is used.
            if (pointEnt != null && pointEnt.WEIGHT != null) rangeStart = !swapMode ? (up && !pointInSet ? pointEnt.WEIGHT.Value + 1 : pointEnt.WEIGHT.Value) : minW.Value;
            else rangeStart = rnEnt.Min(e => Math.Abs(e.ISN_LCLASSIF));//представленный в списке экземпляр с наименьшим WEIGHT может быть не нулевым (по каким-то причинам), поэтому используем ISN
            // A start weight of 0 is raised to 1.
            if (rangeStart == 0) rangeStart = 1;

            long rangeShift = 0;
            long rangeEnd = rangeStart;
            if (swapMode)
            {
                //выбран swap мод. Сформируем дополнительный набор на модификацию и перепишем целевой список

                rangeEnd = maxW.Value + 1; //собираемся перезаписать все начиная с самого старшего из вовлеченных в ренумерацию

                int shifted = rnEnt.Count + (!pointInSet && pointEnt != null && pointEnt.WEIGHT != null ? 1 : 0);
                // The shift is the number of renumbered entries minus the weight span, with a minW
                // of 0 counted as 1, and it is floored at 0. For example, 2 moved items, an
                // outside point and 2 outer items over weights 3 to 7 give 5 - 4 = 1.
                rangeShift = shifted + (outerList != null ? outerList.Count : 0) - (maxW.Value - (minW.Value == 0 ? 1 : minW.Value));//вычисляем смещение, которое должны сделать элементы-кандидаты на модификацию, для того чтобы минимизировать ренумерацию
                if (0 >= rangeShift) rangeShift = 0;
            }
            else rangeShift = rnEnt.Count;

            // Order of new weights: the outer items first when outerListFirst is set, then the
            // point before the set when moving up, the moved items in request order, the point
            // after the set when moving down, and otherwise the outer items last. Shift mode
            // writes only the moved items.
            List<ClassifEntity> ordered = new List<ClassifEntity>(rnEnt.Count + (outerList != null ? outerList.Count : 0) + 1);
            if (swapMode && outerListFirst && outerList != null) ordered.AddRange(outerList);
            if (swapMode && up && !pointInSet && pointEnt != null && pointEnt.WEIGHT != null) ordered.Add(pointEnt);
            ordered.AddRange(rnEnt);
            if (swapMode && !up && !pointInSet && pointEnt != null && pointEnt.WEIGHT != null) ordered.Add(pointEnt);
            if (swapMode && !outerListFirst && outerList != null) ordered.AddRange(outerList);

            var head = WorkContext.Current.Head;
            // Joins a transaction that is already open; only a transaction begun here is committed
            // or rolled back by this method.
            bool inPrevTran = head.InDbTran;
            head.BeginDbTran();
            try
            {
                List<ClassifEntity> shiftList = null;
                if (rangeShift > 0)
                {
                    string proc = typeof(ClassifEntity).Name + "$WeightShift";
                    // The entries at or above rangeEnd are read before the shift procedure runs,
                    // so they can be registered as changed afterwards.
                    Query<ClassifEntity> q3 = new Query<ClassifEntity>(LoadMode.Check);
                    q3.SA.Result = typeName;
                    q3.SA.AppendCriterion("WEIGHT", String.Format("{0}:null", rangeEnd));
                    var args = new List<object> { typeName, rangeEnd, rangeShift };
                    if (isTree)
                    {
                        proc = typeof(ClassifTree).Name + "$WeightShift";
                        long? high = ((ClassifTree)rnEnt[0]).ISN_HIGH_NODE;
                        args.Add(high);
                        q3.SA.AppendCriterion("ISN_HIGH_NODE", high.ToString());
                    }
                    shiftList = EntityHelper.Search(q3);
                    // The $WeightShift procedure gets the type name, rangeEnd and the shift, plus
                    // the parent ISN for trees.
                    head.Execute(proc, args.ToArray());
                }
                // The key of the first ordered entry is passed to every WeightModified call below.
                var changedRef = ordered[0].Ref.Keys[0];
                long startW = rangeStart;
                bool promptPut = true;
                foreach (var item in ordered)
                {
                    // An item that already holds the target weight is skipped, but the counter
                    // still advances; one the shift above moved (from rangeEnd on) no longer holds it.
                    if (item.WEIGHT != null && item.WEIGHT == startW && (rangeShift == 0 || item.WEIGHT < rangeEnd)) { startW++; continue; }
                    // The first entry that needs a new weight is saved through LoadForEdit and
                    // Changes; the rest are updated by the WeightModified procedures.
                    if (promptPut)
                    {
                        var classifier = (ClassifEntity)EntityHelper.LoadForEdit<EntityBase>(item.Ref);
                        classifier.WEIGHT = startW;
                        var changes = new Changes();
                        changes.Put(classifier);
                        changes.Save();
                        promptPut = false;
                    }
                    else
                    {
                        if (isTree)
                            head.Execute("ClassifTree$WeightModified", typeName, changedRef, ((ClassifTree)item).DUE, startW);
                        else
                            head.Execute("ClassifEntity$WeightModified", typeName, changedRef, item.ISN_LCLASSIF, startW);

                    }
                    // Weights are assigned consecutively from rangeStart in the order built above.
                    startW++;
                }
                // Every reordered entry and every shifted one is registered as changed before the
                // commit.
                foreach (var item in ordered) EntityHelper.RegisterChanged(item.Ref);
                if (shiftList != null) foreach (var item in shiftList) EntityHelper.RegisterChanged(item.Ref);
                if (!inPrevTran) head.Commit();
            }
            catch
            {
                // Rolls back only a transaction begun here and rethrows, so an outer transaction
                // stays with its owner.
                if (!inPrevTran) head.Rollback();
                throw;
            }
        }
    }
}
