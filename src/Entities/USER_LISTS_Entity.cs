/*
 * Describes a named list tied to a user, keyed by its own ISN_LIST, with an optional parent list
 * in REF_ISN_LIST and its items in LIST_ITEMS_List. Nullable columns (WEIGHT, REF_ISN_LIST,
 * LIST_KIND) read as null when empty, while the Int32 flags need a value. OwnerRef is null, so the
 * list is not owned by the user even though USER_Ref links to ISN_LCLASSIF.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Lists of user groups
	/// </summary>
    [Serializable]
	public class USER_LISTS_Entity : EntityBase
	{
		#region Internal fields

		private enum Fld: int {ISN_LIST = 2, NAME = 3, ISN_LCLASSIF = 4, CLASSIF_ID = 5, WEIGHT = 6, REF_ISN_LIST = 7, ALL_FLAG = 8, LIST_KIND = 9, CAN_EDIT = 10, CAN_DELETE = 11, LIST_ITEMS_List = 12}

		#endregion Internal fields

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                return new USER_LISTS_Ref(this.ISN_LIST);
            }
        }

        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_LCLASSIF); 
            }
        }
		
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}

		public Int64 ISN_LIST
		{
			get { return (Int64)_values[(int)Fld.ISN_LIST]; }
			set { SetVal((int)Fld.ISN_LIST, value); }
		}

		public String NAME
		{
			get { return (String)_values[(int)Fld.NAME]; }
			set { SetVal((int)Fld.NAME, value); }
		}

		public Int64 ISN_LCLASSIF
		{
			get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
			set { SetVal((int)Fld.ISN_LCLASSIF, value); }
		}

		public Int32 CLASSIF_ID
		{
			get { return (Int32)_values[(int)Fld.CLASSIF_ID]; }
			set { SetVal((int)Fld.CLASSIF_ID, value); }
		}

		public Int64? WEIGHT
		{
			get { return (Int64?)_values[(int)Fld.WEIGHT]; }
			set { SetVal((int)Fld.WEIGHT, value); }
		}

		public Int64? REF_ISN_LIST
		{
			get { return (Int64?)_values[(int)Fld.REF_ISN_LIST]; }
			set { SetVal((int)Fld.REF_ISN_LIST, value); }
		}

		public Int32 ALL_FLAG
		{
			get { return (Int32)_values[(int)Fld.ALL_FLAG]; }
			set { SetVal((int)Fld.ALL_FLAG, value); }
		}

		public Int32? LIST_KIND
		{
			get { return (Int32?)_values[(int)Fld.LIST_KIND]; }
			set { SetVal((int)Fld.LIST_KIND, value); }
		}

		public Int32 CAN_EDIT
		{
			get { return (Int32)_values[(int)Fld.CAN_EDIT]; }
			set { SetVal((int)Fld.CAN_EDIT, value); }
		}

		public Int32 CAN_DELETE
		{
			get { return (Int32)_values[(int)Fld.CAN_DELETE]; }
			set { SetVal((int)Fld.CAN_DELETE, value); }
		}

		/// <summary>
		/// Resolved by name through the indexer and cast; a null entry returns null.
		/// </summary>
		public List<LIST_ITEMS_Entity> LIST_ITEMS_List { get { return (List<LIST_ITEMS_Entity>)this["LIST_ITEMS_List"]; } }

        public USER_LISTS_Ref PARENT_USER_LIST_Ref
        {
            // A missing parent and 0 both mean no parent: REF_ISN_LIST null or 0 gives null, while
            // 57 gives a reference to list 57. The cast to long is reached only for a non-zero
            // value, so it never sees null.
            get { return REF_ISN_LIST.GetValueOrDefault() == 0 ? null : new USER_LISTS_Ref((long)REF_ISN_LIST); }
        }
	} //USER_LISTS_Entity

	#region References to the Entity

	/// <summary>
	/// Lists of user groups
	/// </summary>
    [Serializable]
	public class USER_LISTS_Ref : EntityLongRef<USER_LISTS_Entity> 
	{
		/// <summary>
		/// Wraps the list number as the single long key.
		/// </summary>
		public USER_LISTS_Ref(Int64 ISN_LIST) : base(ISN_LIST)
		{
		}
		
		public Int64 ISN_LIST {get { return this.Value; }}
	}

	#endregion References to the Entity
}
