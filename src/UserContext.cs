/*
 * A process-wide instance created by the static constructor. USER_CL reads the work context's user
 * on every access, and ReLoad forces a reload of that user's USER_CL record when a user id is set.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo.DB;
using System.Security.Principal;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.SearchEngine.Dictionary;

namespace Briraria.Delo96.Api {
	public class UserContext {

		public static UserContext Current { get; private set; }

		public USER_CL_Entity USER_CL { get { return WorkContext.Current.User(); } }

		public void ReLoad() {
			if (WorkContext.Current.UserID != null) {
				EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(Convert.ToInt64(WorkContext.Current.UserID)), LoadOptions.Reload);
			}
		}

		private UserContext() {}

		static UserContext() {
			Current = new UserContext();
		}
	}
}
