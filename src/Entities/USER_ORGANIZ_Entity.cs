/*
 * Provides only the composite reference for a user's permitted actions on organizations, keyed by
 * user number, organization code and function number. The three parts are stored under string
 * names and read back by the same names, and Entity loads the record through LoadEntity.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	#region References to the Entity

	/// <summary>
	/// доступные пользователю действия с организациями одного и того же типа
	/// </summary>
	[Serializable]
	public class USER_ORGANIZ_Ref : CompositePKEntityBaseRef
	{
		public USER_ORGANIZ_Ref(long ISN_LCLASSIF, string DUE, int FUNC_NUM) 
		{
			this["ISN_LCLASSIF"] = ISN_LCLASSIF;
			this["DUE"] = DUE;
			this["FUNC_NUM"] = FUNC_NUM;
		}
		
		public long ISN_LCLASSIF {get { return ((long)this["ISN_LCLASSIF"]); }}
		public string DUE {get { return ((string)this["DUE"]); }}
		public int FUNC_NUM {get { return ((int)this["FUNC_NUM"]); }}

		#region Predefined Methods

		public USER_ORGANIZ_Ref(string compositePrimaryKey) : base(compositePrimaryKey) {}
		public USER_ORGANIZ_Entity Entity { get { return this.LoadEntity<USER_ORGANIZ_Entity>(); } }
		#endregion Predefined Methods
	}

	#endregion References to the Entity
}
