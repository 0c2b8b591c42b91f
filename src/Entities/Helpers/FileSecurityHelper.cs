/*
 * Fills in default security settings on a REF_FILE, taking the defaults from the document group of
 * a DOC_RC or PRJ_RC owner. Values the caller has already changed are kept. An unset SECURLEVEL or
 * ACCESS_MODE is filled from the group defaults, a confidential class raises the mode, and an
 * empty access list may be seeded from a configured user list.
 */
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	class FileSecurityHelper
	{
		private const string DEFAULT_SECURLEVEL = "SECURLEVEL_FILE";
		private const string DEFAULT_ACCESS_MODE = "ACCESS_MODE_FILE";
		private const string DEFAULT_ACCESS_LIST = "REF_FILE_ACCESS_LIST";

		public static void SetFileSecurity(REF_FILE_Entity rf, IFileHelper hlp, long defaultSecurlevel)
		{
			var checkAccess = true;
			if (!rf.IsDirty("SECURLEVEL"))
			{
				var securlevel = defaultValue(hlp, DEFAULT_SECURLEVEL);
				rf.SECURLEVEL = (securlevel > 0) ? securlevel : defaultSecurlevel;
				if (!rf.SECURLEVEL.HasValue || rf.SECURLEVEL.Value <= 0)
				{
					return;
				}
				// A deleted security class, or a group with no default level, falls back to
				// defaultSecurlevel and resets the mode and the access list. Setting checkAccess
				// to false then stops the list from being seeded.
				if (rf.SECURITY_CL_Ref.Entity.DELETED == 1 || securlevel == 0)
				{
					rf.SECURLEVEL = defaultSecurlevel;
					var accessMode = defaultValue(hlp, DEFAULT_ACCESS_MODE);
					rf.ACCESS_MODE = accessMode > 0 ? accessMode : 1;
					rf.REF_FILE_ACCESS_List.Clear();
					checkAccess = false;
				}
			}
			if (!rf.SECURLEVEL.HasValue || rf.SECURLEVEL.Value <= 0)
			{
				return;
			}
			if (!rf.IsDirty("ACCESS_MODE"))
			{
				var accessMode = defaultValue(hlp, DEFAULT_ACCESS_MODE);
				rf.ACCESS_MODE = (accessMode > 0) ? accessMode : 1;
			}
			else
			{
				checkAccess = false;
			}
			if (rf.SECURITY_CL_Ref.Entity.CONFIDENTIONAL == 1)
			{
				// For a confidential class, mode 1 or 2 becomes 4 and mode 3 becomes 5; other
				// modes stay as they are.
				switch (rf.ACCESS_MODE)
				{
					case 1:
					case 2:
						rf.ACCESS_MODE = 4;
						break;
					case 3:
						rf.ACCESS_MODE = 5;
						break;
				}
			}
			if (rf.ACCESS_MODE > 1 && rf.REF_FILE_ACCESS_List.Count == 0 && checkAccess)
			{
				var list_id = defaultValue(hlp, DEFAULT_ACCESS_LIST);
				if (list_id > 0)
				{
					var departments = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(list_id));
					foreach (var depIter in departments)
						hlp.Append_REF_FILE_ACCESS((REF_FILE_Ref)rf.Ref, depIter);
				}
			}
			// Modes 3 and 5 step down to 2 and 4 when no access rows exist, for example after a
			// list id of 0 seeded nothing.
			if (rf.ACCESS_MODE == 3 || rf.ACCESS_MODE == 5)
			{
				if (rf.REF_FILE_ACCESS_List.Count == 0)
				{
					rf.ACCESS_MODE = rf.ACCESS_MODE - 1;
				}
			}
		}

		private static int defaultValue(IFileHelper hlp, string id)
		{
			// Returns 0 for other helper types or for missing defaults, and callers treat 0 as no
			// default.
			if (hlp is DOC_RC_Helper)
			{
				var dg = (hlp as DOC_RC_Helper).DocRc.DOCGROUP_Ref.Entity;
				return getDefaultDocValue(dg, id);
			}
			else if (hlp is PRJ_RC_Helper)
			{
				var dg = (hlp as PRJ_RC_Helper).PrjRc.DOCGROUP_Ref.Entity;
				return getDefaultPrjValue(dg, id);
			}
			return 0;
		}

		private static int getDefaultDocValue(DOCGROUP_CL_Entity dg, string id)
		{
			var defVal = dg.DOC_DEFAULT_VALUE_List.FirstOrDefault(v => v.DEFAULT_ID == id);
			if (defVal == null)
				return 0;
			return defVal.ValueAsInt();
		}

		private static int getDefaultPrjValue(DOCGROUP_CL_Entity dg, string id)
		{
			var defVal = dg.PRJ_DEFAULT_VALUE_List.FirstOrDefault(v => v.DEFAULT_ID == id);
			if (defVal == null)
				return 0;
			return defVal.ValueAsInt();
		}

	}
}
