/*
 * Builds and queries user lists. Instance methods create a list, or a linked copy of a shared
 * list, and append items. They register each change in an externally assigned Changes set, which
 * is never saved here. Create or CreateLinked sets UserList, which Append then works on. Static
 * members map classifier names and ids, load a list's classifier entries in list order, find child
 * lists and check for deleted entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class USER_LISTS_Helper : HelperBase
	{
		public USER_LISTS_Entity UserList { get; set; }

		/// <summary>
		/// The getter throws when nothing was assigned, so a helper without its Changes fails on
		/// first use with a clear error.
		/// </summary>
		Changes _changes;
		public Changes Changes { 			
			get { 
				if (_changes == null)
					throw AppTrace.Err("Не задан объект Changes.");
				return _changes; 
			}
			set { _changes = value; } 
		}

		/// <summary>
		/// Replaces whatever list the helper held before, so later Append calls go to the new list.
		/// </summary>
		public USER_LISTS_Entity Create(long ownerIsn, int classif_id)
		{
			UserList = EntityUpdateHelper.CreateEmpty<USER_LISTS_Entity>();

			UserList.ISN_LCLASSIF = ownerIsn;
			UserList.CLASSIF_ID = classif_id;
			// это временный ISN, его можно сделать постоянным только в верхнем уровне


			UserList.ISN_LIST = Changes.CreateTempISN();
			
			Changes.Put(UserList);

			return UserList;
		}

		// Используется только для общих списков
		public USER_LISTS_Entity CreateLinked(USER_CL_Ref userRef, USER_LISTS_Ref parentListRef)
		{
			UserList = EntityUpdateHelper.CreateEmpty<USER_LISTS_Entity>();
			UserList.ISN_LCLASSIF = userRef.ISN_LCLASSIF;
			USER_LISTS_Entity parentList = parentListRef.Entity;
			UserList.CLASSIF_ID = parentList.CLASSIF_ID;
			UserList.NAME = parentList.NAME;
			// REF_ISN_LIST links the per-user copy to the shared parent, whose classifier and name
			// are copied.
			UserList.REF_ISN_LIST = parentList.ISN_LIST;
			UserList.ISN_LIST = Changes.CreateTempISN();

			Changes.Put(UserList);

			return UserList;
		}

		// Используется только для общих списков 
		public USER_LISTS_Entity CreateLinked(USER_CL_Ref userRef, USER_LISTS_Entity parentList)
		{
			// Same as the reference overload, but takes an already loaded parent entity.
			UserList = EntityUpdateHelper.CreateEmpty<USER_LISTS_Entity>();
			UserList.ISN_LCLASSIF = userRef.ISN_LCLASSIF;          
			UserList.CLASSIF_ID = parentList.CLASSIF_ID;
			UserList.NAME = parentList.NAME;
			UserList.REF_ISN_LIST = parentList.ISN_LIST;
			UserList.ISN_LIST = Changes.CreateTempISN();

			Changes.Put(UserList);

			return UserList;
		}

		public LIST_ITEMS_Entity Append(long refIsn)
		{
			// Each REF_ISN appears once. A live duplicate returns null, while a deleted one is
			// revived as Modified instead of adding a second row.
			var listItem = UserList.LIST_ITEMS_List.FirstOrDefault(li => li.REF_ISN == refIsn);
			if (listItem != null) {
				if (listItem.IsState(EntityStateEnum.Deleted))
					listItem._State = EntityStateEnum.Modified;
				else
					return null;
			} else {
				listItem = EntityUpdateHelper.AppendChild<LIST_ITEMS_Entity>(UserList);
				listItem.ISN_LIST = UserList.ISN_LIST;
				listItem.REF_ISN = refIsn;
			}

			// The weight is recomputed from the existing items' weights for both new and revived
			// items.
			listItem.WEIGHT = EntityUpdateHelper.GetOrdernum<LIST_ITEMS_Entity, long?>(UserList.LIST_ITEMS_List, li => li.WEIGHT);
			Changes.Put(UserList);

			return listItem;
		}

		/// <summary>
		/// CONTACT and ORGANIZ_CL both give "630", so Classif maps ORGANIZ_CL's id back to CONTACT.
		/// Unknown names return null.
		/// </summary>
		public static string ClassifId(string classifName)
		{
			switch (classifName) {
				case "CONTACT":
					return "630";
				case "ORGANIZ_CL":
					return "630";
				case "DEPARTMENT":
					return "104";
				case "DOCGROUP_CL":
					return "105";
				case "RUBRIC_CL":
					return "107";
				case "REGION_CL":
					return "333";
				case "CITSTATUS_CL":
					return "487";
				default:
					return null;
			}
		}

		public static string Classif(int classif_id)
		{
			return Classif(Convert.ToInt64(classif_id));
		}

		public static string Classif(long classif_id)
		{
			switch (classif_id) {
				case 630:
					return "CONTACT";
				case 104:
					return "DEPARTMENT";
				case 105:
					return "DOCGROUP_CL";
				case 107:
					return "RUBRIC_CL";
				case 333:
					return "REGION_CL";
				case 487:
					return "CITSTATUS_CL";
				case 106:
					return "ORGANIZ_CL";
				case 109:
					return "CITIZEN";
				default:
					// Unlike ClassifId, an unknown id throws. It also knows 106 and 109, which
					// ClassifId never returns.
					throw LogicTrace.Err("Недопустимый тип списка {0}", classif_id);
			}
		}

		public static List<T> GetClassifItems<T>(USER_LISTS_Entity userList)
			where T : EntityBase
		{
			SearchArguments search = new SearchArguments();
			search.Result = Classif(userList.CLASSIF_ID);

			// Skips deleted items. For example, items with REF_ISN 12 and 34 give "12|34|", and an
			// empty list gives "".
			string caseStr = userList.LIST_ITEMS_List.Where(it => !it.IsState(EntityStateEnum.Deleted)).
				Aggregate("", (s, i) =>
				{
					// строки д.б. с '|' на конце.
					s += i.REF_ISN.ToString() + "|";
					return s;
				});

			search.AppendCriterion(search.Result + ".ISN", caseStr);
			var cls = EntityHelper.Search<EntityBase>(search);

			// Contact rows match on ISN_CONTACT and other classifier rows on ISN_LCLASSIF. Results
			// are ordered by the list item's WEIGHT, and the cast to T throws for a row of another
			// type.
			var joined = from elem in cls.Join(
				userList.LIST_ITEMS_List,
				cls1 => cls1 is ClassifEntity ? ((ClassifEntity)cls1).ISN_LCLASSIF : ((CONTACT_Entity)cls1).ISN_CONTACT,
				li => li.REF_ISN,
				(cls1, li) => new { cls = cls1, li = li }
				)
						 orderby elem.li.WEIGHT
						 select (T)elem.cls;

			return joined.ToList();
		}

		public static List<USER_LISTS_Entity> getChildUserLists(USER_LISTS_Entity userList)
		{
			var q = new Query<USER_LISTS_Entity>();

			// поиск первого уровня
			q.SetCriterion(c => c.REF_ISN_LIST, userList.ISN_LIST);

			// поиск вложенных списков
			q.SetCriterion(c => c.ISN_LIST, "^" + userList.ISN_LIST.ToString());	// like 

			return EntityHelper.Search<USER_LISTS_Entity>(q);
		}

		public static bool HasDeleted(USER_LISTS_Entity userList)
		{
			var search = new SearchArguments() { LoadMode = LoadMode.Required, Result = USER_LISTS_Helper.Classif(userList.CLASSIF_ID) };
			// The criteria select classifier rows in this list that are flagged DELETED = 1. The
			// answer comes from TotalRecords, which Search fills in.
			search.AppendCriterion("LISTITEM.ISN_LIST", userList.ISN_LIST.ToString());
			search.AppendCriterion(search.Result + ".DELETED", "1");
			var rows = EntityHelper.Search<EntityBase>(search);
			return search.TotalRecords > 0;
		}
	}
}
