/*
 * Links a user (`ISN_LCLASSIF`) to an external identity given by type and id strings, under its
 * own numeric key. The reference type wraps `ISN_EXTERNAL_ID`. The entity reports the user as its
 * owner. Values sit in `_values` at the `Fld` positions.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class USER_AUTH_EXTERNAL_ID_Ref : EntityLongRef<USER_AUTH_EXTERNAL_ID_Entity>
    {
        public USER_AUTH_EXTERNAL_ID_Ref(long ISN_EXTERNAL_ID)
            : base(ISN_EXTERNAL_ID)
        {
        }

        public long ISN_EXTERNAL_ID
        {
            get { return Value; }
        }
    }

    /// <summary>USER_AUTH_EXTERNAL_ID</summary>
    [Serializable]
    public class USER_AUTH_EXTERNAL_ID_Entity : EntityBase
    {
        /// <summary>
        /// Positions in `_values` for each property.
        /// </summary>
        private enum Fld
        {
            ISN_EXTERNAL_ID = 2,
            ISN_LCLASSIF = 3,
            EXTERNAL_TYPE = 4,
            EXTERNAL_ID = 5,
        }

        public override EntityBaseRef Ref
        {
            get { return new USER_AUTH_EXTERNAL_ID_Ref(ISN_EXTERNAL_ID); }
        }

        public USER_CL_Ref USER_Ref
        {
            // Built on each read from the current `ISN_LCLASSIF`.
            get { return new USER_CL_Ref(ISN_LCLASSIF); }
        }

        public override EntityBaseRef OwnerRef
        {
            // Ownership goes to the user, so the entity is tied to that user's record.
            get { return USER_Ref; }
        }

        ///  PER_01 
        public Int64 ISN_EXTERNAL_ID
        {
            get { return (Int64)_values[(int)Fld.ISN_EXTERNAL_ID]; }
            set { SetVal((int)Fld.ISN_EXTERNAL_ID, value); }
        }

        ///  PER_04 
        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
            set { SetVal((int)Fld.ISN_LCLASSIF, value); }
        }

        ///  PER_02 
        public String EXTERNAL_TYPE
        {
            get { return (String)_values[(int)Fld.EXTERNAL_TYPE]; }
            set { SetVal((int)Fld.EXTERNAL_TYPE, value); }
        }

        ///  PER_03 
        public String EXTERNAL_ID
        {
            get { return (String)_values[(int)Fld.EXTERNAL_ID]; }
            set { SetVal((int)Fld.EXTERNAL_ID, value); }
        }
    }
}
