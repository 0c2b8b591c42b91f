using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// доступные пользователю действия с организациями одного и того же типа
	/// </summary>
	public class USER_ORGANIZ_Entity : CompositePKEntityBase
	{
		#region Internal fields

		/// <summary>
		/// The key is all three fields, so each user can hold one row per organization DUE and
		/// FUNC_NUM.
		/// </summary>
		private enum Fld: int {ISN_LCLASSIF = 2, DUE = 3, FUNC_NUM = 4}

		#endregion Internal fields

		/// <summary>
		/// This entity is not marked serializable, unlike its reference class and the other
		/// entities here.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
				return new USER_ORGANIZ_Ref(ISN_LCLASSIF, DUE, FUNC_NUM);
			}
		}

		public USER_CL_Ref USER_Ref
		{
			get
			{
				return new USER_CL_Ref(ISN_LCLASSIF);
			}
		}

		public override EntityBaseRef OwnerRef
		{
			// Owned by the user, so rows sit in the user's USER_ORGANIZ_List.
			get { return USER_Ref; }
		}

		public long ISN_LCLASSIF
		{
			get { return (long)_values[(int)Fld.ISN_LCLASSIF]; }
			set { SetVal((int)Fld.ISN_LCLASSIF, value); }
		}

		public string DUE
		{
			get { return (string)_values[(int)Fld.DUE]; }
			set { SetVal((int)Fld.DUE, value); }
		}

		public int FUNC_NUM
		{
			get { return (int)_values[(int)Fld.FUNC_NUM]; }
			set { SetVal((int)Fld.FUNC_NUM, value); }
		}
	} //USER_ORGANIZ_Entity
	#region References to the Entity

	/// <summary>
	/// доступные пользователю действия с организациями одного и того же типа
	/// </summary>
	[Serializable]
	public class USER_ORGANIZ_Ref : CompositePKEntityBaseRef
	{
		/// <summary>
		/// Key names here must match the getters below, which read them back by string.
		/// </summary>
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
