/*
 * Holds the certificate strings of one user in the _values slot array. Ref, OwnerRef and USER_Ref
 * are all built from ISN_USER, so the user number is the whole key and at most one such record per
 * user is addressable. USER_CERTIFICATE_Ref wraps that number for lookups.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
	public class USER_CERTIFICATE_Entity : EntityBase
	{
		#region Internal fields

		private enum Fld: int {ISN_USER = 2, SIGN_CERT = 3, ENC_CERT = 4, SIGN_MAIL_CERT = 5, ENC_MAIL_CERT = 6}

		#endregion Internal fields

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                return new USER_CERTIFICATE_Ref(this.ISN_USER);
            }
        }
		public Int64 ISN_USER
		{
			// Unboxing a null slot into Int64 throws, so this read needs the slot to hold a
			// number.
			get { return (Int64)_values[(int)Fld.ISN_USER]; }
			set { SetVal((int)Fld.ISN_USER, value); }
		}

		public String SIGN_CERT
		{
			get { return (String)_values[(int)Fld.SIGN_CERT]; }
			set { SetVal((int)Fld.SIGN_CERT, value); }
		}

		public String ENC_CERT
		{
			get { return (String)_values[(int)Fld.ENC_CERT]; }
			set { SetVal((int)Fld.ENC_CERT, value); }
		}

		public String SIGN_MAIL_CERT
		{
			get { return (String)_values[(int)Fld.SIGN_MAIL_CERT]; }
			set { SetVal((int)Fld.SIGN_MAIL_CERT, value); }
		}

		public String ENC_MAIL_CERT
		{
			get { return (String)_values[(int)Fld.ENC_MAIL_CERT]; }
			set { SetVal((int)Fld.ENC_MAIL_CERT, value); }
		}

        public USER_CL_Ref USER_Ref
        {
            get 
            {
                return new USER_CL_Ref(this.ISN_USER); 
            }
        }
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            get { return USER_Ref; }
        }
	} //USER_CERTIFICATE_Entity

	#region References to the Entity

    [Serializable]
	public class USER_CERTIFICATE_Ref : EntityLongRef<USER_CERTIFICATE_Entity> 
	{
		/// <summary>
		/// The user number is passed to the base as the single long key and read back through
		/// Value.
		/// </summary>
		public USER_CERTIFICATE_Ref(Int64 ISN_USER) : base(ISN_USER)
		{
		}
		
		public Int64 ISN_USER {get { return this.Value; }}
	}

	#endregion References to the Entity
}
