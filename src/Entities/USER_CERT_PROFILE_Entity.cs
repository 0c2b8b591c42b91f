/*
 * Describes one certificate entry of a profile, linking a certificate identifier string to a user,
 * with its own ISN_CERT_PROFILE as key. The user link exists only as USER_Ref; OwnerRef returns
 * null, so the record is not tied to the user as an owned child. USER_CERT_PROFILE_Ref wraps the
 * profile number as a single long key.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Certificate list of a foreign security operator
	/// </summary>
    [Serializable]
	public class USER_CERT_PROFILE_Entity : EntityBase
	{
		#region Internal fields

		private enum Fld: int {ISN_CERT_PROFILE = 2, ISN_USER = 3, ID_CERTIFICATE = 4}

		#endregion Internal fields

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                return new USER_CERT_PROFILE_Ref(this.ISN_CERT_PROFILE);
            }
        }

        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            // Null here means no owner, even though ISN_USER is stored in the row.
            get { return null; }
        }

        public Int64 ISN_CERT_PROFILE
		{
			get { return (Int64)_values[(int)Fld.ISN_CERT_PROFILE]; }
			set { SetVal((int)Fld.ISN_CERT_PROFILE, value); }
		}

		public Int64 ISN_USER
		{
			get { return (Int64)_values[(int)Fld.ISN_USER]; }
			set { SetVal((int)Fld.ISN_USER, value); }
		}

		public String ID_CERTIFICATE
		{
			get { return (String)_values[(int)Fld.ID_CERTIFICATE]; }
			set { SetVal((int)Fld.ID_CERTIFICATE, value); }
		}

        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_USER);
            }
        }
	} //USER_CERT_PROFILE_Entity

	#region References to the Entity

	/// <summary>
	/// Certificate list of a foreign security operator
	/// </summary>
    [Serializable]
	public class USER_CERT_PROFILE_Ref : EntityLongRef<USER_CERT_PROFILE_Entity> 
	{
		public USER_CERT_PROFILE_Ref(Int64 ISN_CERT_PROFILE) : base(ISN_CERT_PROFILE)
		{
		}
		
		/// <summary>
		/// Returns the key passed to the constructor; a ref made with 12 reports 12.
		/// </summary>
		public Int64 ISN_CERT_PROFILE {get { return this.Value; }}
	}

	#endregion References to the Entity
}
