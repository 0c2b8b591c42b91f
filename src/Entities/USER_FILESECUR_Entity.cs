/*
 * Holds a user's access at one security level, keyed by the pair of security level and user
 * number, with a WEIGHT column outside the key. The entity rebuilds its key, user and security
 * references from slot values on each read. USER_FILESECUR_Ref stores the pair by name and can
 * load the entity back.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Access level of different user to different files
	/// </summary>
    [Serializable]
	public class USER_FILESECUR_Entity : CompositePKEntityBase
	{
		#region Internal fields

		private enum Fld: int {SECURLEVEL = 2, ISN_LCLASSIF = 3, WEIGHT = 4}

		#endregion Internal fields

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                // Key order is SECURLEVEL first, then the user, matching the USER_FILESECUR_Ref
                // constructor; swapped arguments would still compile, since both are Int64.
                return new USER_FILESECUR_Ref(this.SECURLEVEL, this.ISN_LCLASSIF);
            }
        }
        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_LCLASSIF);
            }
        }
        public SECURITY_CL_Ref SECURITY_CL_Ref
        {
            get
            {
                return new SECURITY_CL_Ref(this.SECURLEVEL);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return USER_Ref; }
        }

		public Int64 SECURLEVEL
		{
			get { return (Int64)_values[(int)Fld.SECURLEVEL]; }
			set { SetVal((int)Fld.SECURLEVEL, value); }
		}

		public Int64 ISN_LCLASSIF
		{
			get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
			set { SetVal((int)Fld.ISN_LCLASSIF, value); }
		}

		public Int64 WEIGHT
		{
			// Non-nullable here, so a null slot throws on unboxing rather than yielding null.
			get { return (Int64)_values[(int)Fld.WEIGHT]; }
			set { SetVal((int)Fld.WEIGHT, value); }
		}
	} //USER_FILESECUR_Entity

	#region References to the Entity

	/// <summary>
	/// Access level of different user to different files
	/// </summary>
    [Serializable]
	public class USER_FILESECUR_Ref : Briraria.Delo.Common.CompositePKEntityBaseRef
	{
		public USER_FILESECUR_Ref(Int64 SECURLEVEL, Int64 ISN_LCLASSIF) 
		{
			this["SECURLEVEL"] = SECURLEVEL;
			this["ISN_LCLASSIF"] = ISN_LCLASSIF;
		}
		
		public Int64 SECURLEVEL {get { return ((Int64)this["SECURLEVEL"]); }}
		public Int64 ISN_LCLASSIF {get { return ((Int64)this["ISN_LCLASSIF"]); }}

		#region Predefined Methods

		/// <summary>
		/// Builds the key from a single string, parsed by the base class.
		/// </summary>
		public USER_FILESECUR_Ref(String compositePrimaryKey) : base(compositePrimaryKey) { }
		public USER_FILESECUR_Entity Entity { get { return this.LoadEntity<USER_FILESECUR_Entity>(); } }
		#endregion Predefined Methods
	}

	#endregion References to the Entity
}
