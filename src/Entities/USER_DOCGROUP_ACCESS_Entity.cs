/*
 * Records whether a user may access documents of one document group, keyed by user number and
 * group code DUE, with ALLOWED held outside the key. The entity and its composite reference
 * USER_DOCGROUP_ACCESS_Ref share field names. Ref copies ISN_LCLASSIF and DUE into a new key
 * object on each read, and the reference can load the entity back through LoadEntity.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Access level of documents of different groups for the user
	/// </summary>
    [Serializable]
	public class USER_DOCGROUP_ACCESS_Entity : CompositePKEntityBase
	{
		#region Internal fields

		private enum Fld: int {ISN_LCLASSIF = 2, DUE = 3, ALLOWED = 4}

		#endregion Internal fields

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                return new USER_DOCGROUP_ACCESS_Ref(this.ISN_LCLASSIF, this.DUE);
            }
        }
        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_LCLASSIF);
            }
        }
        public DOCGROUP_CL_Ref DOCGROUP_Ref
        {
            get
            {
                // Returns null for a null DUE, while DOCGROUP_CL_Ref below wraps it regardless.
                return this.DUE != null ? new DOCGROUP_CL_Ref(this.DUE) : null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            // Owned directly by the user, whose number also starts the key.
            get { return USER_Ref; }
        }

		public Int64 ISN_LCLASSIF
		{
			get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
			set { SetVal((int)Fld.ISN_LCLASSIF, value); }
		}

		public String DUE
		{
			get { return (String)_values[(int)Fld.DUE]; }
			set { SetVal((int)Fld.DUE, value); }
		}

		public Int32 ALLOWED
		{
			get { return (Int32)_values[(int)Fld.ALLOWED]; }
			set { SetVal((int)Fld.ALLOWED, value); }
		}
        
        public DOCGROUP_CL_Ref DOCGROUP_CL_Ref
        {
            get
            {
                return new DOCGROUP_CL_Ref(this.DUE);
            }
        }
	} //USER_DOCGROUP_ACCESS_Entity

	#region References to the Entity

	/// <summary>
	/// Access level of documents of different groups for the user
	/// </summary>
    [Serializable]
	public class USER_DOCGROUP_ACCESS_Ref : Briraria.Delo.Common.CompositePKEntityBaseRef
	{
		public USER_DOCGROUP_ACCESS_Ref(Int64 ISN_LCLASSIF, String DUE) 
		{
			// The getters below read these parts back under the same strings, so the names must
			// stay in step.
			this["ISN_LCLASSIF"] = ISN_LCLASSIF;
			this["DUE"] = DUE;
		}
		
		public Int64 ISN_LCLASSIF {get { return ((Int64)this["ISN_LCLASSIF"]); }}
		public String DUE {get { return ((String)this["DUE"]); }}

		#region Predefined Methods

		/// <summary>
		/// Builds the key from a single key string, whose format is handled by the base class.
		/// </summary>
		public USER_DOCGROUP_ACCESS_Ref(String compositePrimaryKey) : base(compositePrimaryKey) {}
		/// <summary>
		/// Each read calls LoadEntity anew.
		/// </summary>
		public USER_DOCGROUP_ACCESS_Entity Entity { get { return this.LoadEntity<USER_DOCGROUP_ACCESS_Entity>(); } }
		#endregion Predefined Methods
	}

	#endregion References to the Entity
}
