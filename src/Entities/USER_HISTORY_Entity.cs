/*
 * Logs a user's operation on an object together with the last access time, keyed by user, object
 * number, object kind and operation string. CLS_NAME and Columns give names for building search
 * criteria, covering only the user, operation and time columns. The record has no owner, though
 * USER_Ref links back to the user. USER_HISTORY_Ref stores the four key parts by name and loads
 * the entity.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// History of objects
	/// </summary>
    [Serializable]
	public class USER_HISTORY_Entity : EntityBase
	{
		#region Internal fields

		/// <summary>
		/// Slot indices for the five columns; LAST_ACCESS_TIME is the only one not in the key.
		/// </summary>
		private enum Fld: int {ISN_LCLASSIF = 2, ISN_OBJ = 3, KIND_OBJ = 4, OPERATION = 5, LAST_ACCESS_TIME = 6}

		#endregion Internal fields

		/// <summary>
		/// Имя таблицы для поиска.
		/// </summary>
		public const string CLS_NAME = "USER_HISTORY";

		/// <summary>
		/// Имена колонок для критериев поиска.
		/// </summary>
		public static class Columns
		{
			public const string ISN_LCLASSIF = "ISN_LCLASSIF";
			public const string OPERATION = "OPERATION";
			public const string LAST_ACCESS_TIME = "LAST_ACCESS_TIME";
		}

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                // Because the time is outside the key, the same user repeating the same operation
                // on the same object yields the same key; only LAST_ACCESS_TIME differs.
                return new USER_HISTORY_Ref(this.ISN_LCLASSIF, this.ISN_OBJ, this.KIND_OBJ, this.OPERATION);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

		public Int64 ISN_LCLASSIF
		{
			get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
			set { SetVal((int)Fld.ISN_LCLASSIF, value); }
		}

		public Int64 ISN_OBJ
		{
			get { return (Int64)_values[(int)Fld.ISN_OBJ]; }
			set { SetVal((int)Fld.ISN_OBJ, value); }
		}

		public Int32 KIND_OBJ
		{
			get { return (Int32)_values[(int)Fld.KIND_OBJ]; }
			set { SetVal((int)Fld.KIND_OBJ, value); }
		}

		public String OPERATION
		{
			get { return (String)_values[(int)Fld.OPERATION]; }
			set { SetVal((int)Fld.OPERATION, value); }
		}

		public DateTime LAST_ACCESS_TIME
		{
			// Non-nullable DateTime, so the slot must hold a value or the unboxing throws.
			get { return (DateTime)_values[(int)Fld.LAST_ACCESS_TIME]; }
			set { SetVal((int)Fld.LAST_ACCESS_TIME, value); }
		}        

        
        
        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_LCLASSIF);
            }
        }
	} //USER_HISTORY_Entity

	#region References to the Entity

	/// <summary>
	/// History of objects
	/// </summary>
    [Serializable]
	public class USER_HISTORY_Ref : Briraria.Delo.Common.CompositePKEntityBaseRef
	{
		/// <summary>
		/// KIND_OBJ is Int32 while the other numbers are Int64, and the getters cast back to
		/// exactly those types.
		/// </summary>
		public USER_HISTORY_Ref(Int64 ISN_LCLASSIF, Int64 ISN_OBJ, Int32 KIND_OBJ, String OPERATION) 
		{
			this["ISN_LCLASSIF"] = ISN_LCLASSIF;
			this["ISN_OBJ"] = ISN_OBJ;
			this["KIND_OBJ"] = KIND_OBJ;
			this["OPERATION"] = OPERATION;
		}
		
		public Int64 ISN_LCLASSIF {get { return ((Int64)this["ISN_LCLASSIF"]); }}
		public Int64 ISN_OBJ {get { return ((Int64)this["ISN_OBJ"]); }}
		public Int32 KIND_OBJ {get { return ((Int32)this["KIND_OBJ"]); }}
		public String OPERATION {get { return ((String)this["OPERATION"]); }}

		#region Predefined Methods

		/// <summary>
		/// Parses a single key string through the base class.
		/// </summary>
		public USER_HISTORY_Ref(String compositePrimaryKey) : base(compositePrimaryKey) {}
		public USER_HISTORY_Entity Entity { get { return this.LoadEntity<USER_HISTORY_Entity>(); } }
		#endregion Predefined Methods
	}

	#endregion References to the Entity
}
