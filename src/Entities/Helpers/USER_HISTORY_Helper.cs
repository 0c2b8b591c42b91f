/*
 * Keeps a per-user, per-operation history of accessed objects. AddRecent stamps the matching
 * history row with the current time, or creates that row if it is missing. Recent reads the
 * current user's rows for an operation, newest first, and filters them by kind. Each read also
 * trims the history, and RecentRefs turns the filtered rows into typed references by object ISN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public static class USER_HISTORY_Helper
	{
		/// <summary>
		/// Trim example: with 160 rows sorted newest first, rows 101 to 160 (the oldest) are
		/// deleted.
		/// </summary>
		const int LowerCount = 100; // начинаем удалять на достижении UpperCount (150) записей, в итоге остается 100
		const int UpperCount = 150;

		public static IEnumerable<USER_HISTORY_Entity> Recent(string operation, params int[] kinds)
		{
			var search = new SearchArguments()
			{
				Result = USER_HISTORY_Entity.CLS_NAME
				,
				LoadMode = LoadMode.ForList
				,
				UseBindParams = true
			};
			search.Criteria[USER_HISTORY_Entity.Columns.ISN_LCLASSIF] = UserContext.Current.USER_CL.ISN_LCLASSIF.ToString();
			search.Criteria[USER_HISTORY_Entity.Columns.OPERATION] = operation;
			search.Criteria["orderby"] = USER_HISTORY_Entity.Columns.LAST_ACCESS_TIME + " DESC" ;
			var lst = EntityHelper.Search<USER_HISTORY_Entity>(search);
			// Trimming runs before the kind filter, so the limit counts rows of every kind for
			// this operation.
			CheckLimit(lst);

			// An empty kinds array means no filtering. The Where is deferred and is evaluated only
			// when the caller enumerates it.
			return lst.Where(r => kinds.Length==0 || kinds.Contains(r.KIND_OBJ));
		}

		public static IEnumerable<T> RecentRefs<T>(string operation, params int[] kinds)
			where T : EntityBaseRef
		{
			// This is an iterator, so Recent, and with it the search and trimming, runs only when
			// enumeration starts.
			foreach (var row in Recent(operation, kinds))
				yield return CtorFactory.Create<T>(typeof(T), row.ISN_OBJ);
		}

		static void CheckLimit(List<USER_HISTORY_Entity> lst)
		{
			if (lst.Count < UpperCount)
				return ;

			var changes = new Changes();
			foreach (var item in lst.Skip(LowerCount)) {
				item._State = EntityStateEnum.Deleted;
				changes.Put(item);
			}

			changes.Save();
		}

		public static void AddRecent(long isn_obj, int kind_obj, string operation)
		{
			var userCls = UserContext.Current.USER_CL;
			var changes = new Changes();
			// Rows are keyed by user, object, kind and operation, so repeated access refreshes one
			// row instead of adding duplicates.
			var row = EntityHelper.LoadForEdit<USER_HISTORY_Entity>(new USER_HISTORY_Ref(userCls.ISN_LCLASSIF, isn_obj, kind_obj, operation));
			if (row == null) {
				row = EntityUpdateHelper.CreateEmpty<USER_HISTORY_Entity>();
				row.ISN_LCLASSIF = userCls.ISN_LCLASSIF;
				row.ISN_OBJ = isn_obj;
				row.KIND_OBJ = kind_obj;
				row.OPERATION = operation;
			}

			row.LAST_ACCESS_TIME = DateTime.Now;
			
			changes.Put(row);
			changes.Save();
		}
	}
}
