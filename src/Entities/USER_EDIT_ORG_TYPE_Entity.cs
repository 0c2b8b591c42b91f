/*
 * Links a user to an organization type the user may edit; the two numbers form the composite key,
 * and the user is the owner. Ref, USER_Ref and ORG_TYPE_CL_Ref are rebuilt from the two stored
 * numbers on each read. USER_EDIT_ORG_TYPE_Ref stores the same pair under string keys and can load
 * the entity back.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Доступные для редактирования организации пользователя по виду
	/// </summary>
    [Serializable]
	public class USER_EDIT_ORG_TYPE_Entity : CompositePKEntityBase
	{
		#region Internal fields

		/// <summary>
		/// Slot indices into _values for the two key columns.
		/// </summary>
		private enum Fld: int {ISN_USER = 2, ISN_ORG_TYPE = 3}

		#endregion Internal fields
		public override Briraria.Delo.Common.EntityBaseRef Ref
		{
			get
			{
				return new USER_EDIT_ORG_TYPE_Ref(this.ISN_USER, this.ISN_ORG_TYPE);
			}
		}
        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_USER);
            }
        }
        public ORG_TYPE_CL_Ref ORG_TYPE_CL_Ref
        {
            get
            {
				return new ORG_TYPE_CL_Ref(this.ISN_ORG_TYPE);
            }
        }
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            // The owning user is the same ISN_USER that begins the key.
            get { return USER_Ref; }
        }
		public Int64 ISN_USER
		{
			get { return (Int64)_values[(int)Fld.ISN_USER]; }
			set { SetVal((int)Fld.ISN_USER, value); }
		}
		public Int64 ISN_ORG_TYPE
		{
			get { return (Int64)_values[(int)Fld.ISN_ORG_TYPE]; }
			set { SetVal((int)Fld.ISN_ORG_TYPE, value); }
		}
	} //USER_EDIT_ORG_TYPE_Entity
	#region References to the Entity

	/// <summary>
	/// Доступные для редактирования организации пользователя по виду
	/// </summary>
    [Serializable]
	public class USER_EDIT_ORG_TYPE_Ref : Briraria.Delo.Common.CompositePKEntityBaseRef
	{
		public USER_EDIT_ORG_TYPE_Ref(Int64 ISN_USER, Int64 ISN_ORG_TYPE) 
		{
			// These names must match the strings used by the getters below.
			this["ISN_USER"] = ISN_USER;
			this["ISN_ORG_TYPE"] = ISN_ORG_TYPE;
		}
		
		public Int64 ISN_USER {get { return ((Int64)this["ISN_USER"]); }}
		public Int64 ISN_ORG_TYPE {get { return ((Int64)this["ISN_ORG_TYPE"]); }}

		#region Predefined Methods

		/// <summary>
		/// Alternative constructor from one serialized key string, parsed by the base class; Entity
		/// then loads the record on each read.
		/// </summary>
		public USER_EDIT_ORG_TYPE_Ref(String compositePrimaryKey) : base(compositePrimaryKey) {}
		public USER_EDIT_ORG_TYPE_Entity Entity { get { return this.LoadEntity<USER_EDIT_ORG_TYPE_Entity>(); } }
		#endregion Predefined Methods
	}

	#endregion References to the Entity
}
