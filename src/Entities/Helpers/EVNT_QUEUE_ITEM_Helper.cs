/*
 * Queues event records by running the add_evnt_queue_item command once for each argument set.
 * SaveSingle builds the arguments for one object, and Save runs them inside a transaction.
 */
using System;
using Briraria.Delo.Common;
using System.Collections.Generic;
using Briraria.Delo.Abstractions;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public static class EVNT_QUEUE_ITEM_Helper
	{
		private static void Save(IEnumerable<CmdArguments> arguments)
		{
			var head = WorkContext.Current.Head;
			// An open transaction on Head is joined. Only a transaction this method began itself
			// is committed or rolled back here, so an outer caller keeps control of its own.
			var alreadyInDbTran = head.InDbTran;
			if (!alreadyInDbTran)
				head.BeginDbTran();
			try
			{
				foreach (var argsIter in arguments)
					head.Execute("add_evnt_queue_item", argsIter);
				if (!alreadyInDbTran)
					head.Commit();
			}
			catch (Exception ex)
			{
				if (!alreadyInDbTran)
					head.Rollback();
				throw ex;
			}
		}

		public static void SaveSingle<T>(string objectId, string flags, EVNT_QUEUE_KIND kindEvent, string dueDocgroup = "")
			where T : EntityBase
		{
			SaveSingle<T>(objectId, flags, (int)kindEvent, dueDocgroup);
		}

		public static void SaveSingle<T>(string objectId, string flags, int kindEvent, string dueDocgroup = "")
			where T : EntityBase
		{
			string[] aObjects = { "DOC_RC", "PRJ_RC", "RESOLUTION" };
			string aObjectName = EntitiesFactory.GetEntityName(typeof(T));
			string aDueDocgroup = "";
			// DOC_RC, PRJ_RC and RESOLUTION require a non-empty dueDocgroup, which is passed on.
			// Other entities send an empty string, whatever the caller gives.
			if (aObjects.Any(e => e == aObjectName))
			{
				if (string.IsNullOrEmpty(dueDocgroup))
				{
					throw new Exception("Не задано значение параметра DueDocgroup.");
				}
				else
				{
					aDueDocgroup = dueDocgroup;
				}
			}

			var args = new CmdArguments();
			args.Add("aKindEvent", kindEvent);
			args.Add("aObjectName", aObjectName);
			args.Add("aObjectId", objectId);
			args.Add("aDueDocgroup", aDueDocgroup);
			args.Add("aFlags", flags);
			Save(Enumerable.Repeat(args, 1));
		}

	}
}
