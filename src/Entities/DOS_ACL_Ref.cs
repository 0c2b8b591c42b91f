/*
 * Typed reference to a DOS_ACL_Entity, built from its long ISN_DOS_ACL key, which is handed to the
 * EntityLongRef base.
 */
namespace Briraria.Delo96.Api.Entities {
    using System;
    using Briraria.Delo.Common;
    using Briraria.Delo.Utils;
    using Briraria.Platform.Storage;
    
    
    [System.Serializable()]
	public class DOS_ACL_Ref : EntityLongRef<DOS_ACL_Entity> 
	{
		public DOS_ACL_Ref(long ISN_DOS_ACL) : 
				base(ISN_DOS_ACL)
		{
		}
		
		/// <summary>
		///ISN_DOS_ACL
		/// </summary>
		public long ISN_DOS_ACL
		{
			// Exposes the base Value under the key's column name.
			get { return Value; }
		}
	}
}
