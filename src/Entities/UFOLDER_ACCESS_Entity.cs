/*
 * Describes one access grant on a `UFOLDER`, with its grantee, a user and four integer permission
 * flags. Values are read and written at fixed positions in the base `_values` array through
 * `SetVal`. The reference properties build a new ref object on every read from the current key
 * fields. The entity reports no owner.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class UFOLDER_ACCESS_Ref : EntityLongRef<UFOLDER_ACCESS_Entity>
    {
        public UFOLDER_ACCESS_Ref(long ISN_UFOLDER_ACCESS)
            : base(ISN_UFOLDER_ACCESS)
        {
        }

        public long ISN_UFOLDER_ACCESS
        {
            get { return Value; }
        }
    }

    /// <summary>UFOLDER_ACCESS Searches access</summary>
    [Serializable]
    public class UFOLDER_ACCESS_Entity : EntityBase
    {
        /// <summary>
        /// Positions in `_values` used by every property below.
        /// </summary>
        private enum Fld
        {
            ISN_UFOLDER_ACCESS = 2,
            ISN_UFOLDER = 3,
            ISN_GRANTEE = 4,
            ISN_USER = 5,
            CAN_READ = 6,
            CAN_UPDATE = 7,
            CAN_DELETE = 8,
            CAN_ADMIN = 9,
        }

        public override EntityBaseRef Ref
        {
            get { return new UFOLDER_ACCESS_Ref(ISN_UFOLDER_ACCESS); }
        }

        /// <summary>
        /// Built from `ISN_GRANTEE`, so changing that field changes what later reads return.
        /// </summary>
        public USER_CL_Ref GRANTEE_Ref
        {
            get { return new USER_CL_Ref(ISN_GRANTEE); }
        }

        public UFOLDER_Ref UFOLDER_Ref
        {
            // Links the grant to its folder through `ISN_UFOLDER`.
            get { return new UFOLDER_Ref(ISN_UFOLDER); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        ///  STL_11 
        public Int64 ISN_UFOLDER_ACCESS
        {
            get { return (Int64)_values[(int)Fld.ISN_UFOLDER_ACCESS]; }
            set { SetVal((int)Fld.ISN_UFOLDER_ACCESS, value); }
        }

        ///  STL_12  
        public Int64 ISN_UFOLDER
        {
            get { return (Int64)_values[(int)Fld.ISN_UFOLDER]; }
            set { SetVal((int)Fld.ISN_UFOLDER, value); }
        }

        ///  STL_01 
        public Int64 ISN_GRANTEE
        {
            get { return (Int64)_values[(int)Fld.ISN_GRANTEE]; }
            set { SetVal((int)Fld.ISN_GRANTEE, value); }
        }

        ///  STL_02 
        public Int64 ISN_USER
        {
            // Read-only here, unlike `ISN_GRANTEE`; the value can only come from what loads
            // `_values`.
            get { return (Int64)_values[(int)Fld.ISN_USER]; }
        }

        ///  STL_03 
        public Int32 CAN_READ
        {
            // Stored as `Int32`, not bool; the same holds for `CAN_UPDATE`, `CAN_DELETE` and
            // `CAN_ADMIN`.
            get { return (Int32)_values[(int)Fld.CAN_READ]; }
            set { SetVal((int)Fld.CAN_READ, value); }
        }

        ///  STL_04 
        public Int32 CAN_UPDATE
        {
            get { return (Int32)_values[(int)Fld.CAN_UPDATE]; }
            set { SetVal((int)Fld.CAN_UPDATE, value); }
        }

        ///  STL_05 
        public Int32 CAN_DELETE
        {
            get { return (Int32)_values[(int)Fld.CAN_DELETE]; }
            set { SetVal((int)Fld.CAN_DELETE, value); }
        }

        ///  STL_06 
        public Int32 CAN_ADMIN
        {
            get { return (Int32)_values[(int)Fld.CAN_ADMIN]; }
            set { SetVal((int)Fld.CAN_ADMIN, value); }
        }

        ///  STL_02
        public EntityBaseRef USER_Ref
        {
            // Same kind of object as `GRANTEE_Ref` but declared as `EntityBaseRef`, so callers
            // need a cast to reach `USER_CL_Ref` members.
            get { return new USER_CL_Ref(ISN_USER); }
        }
    }
}
