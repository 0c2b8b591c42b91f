/*
 * Represents a stored search folder with an optional parent folder, owning user, kind, name,
 * comment, count and dates. Its reference type wraps `ISN_REF_UFOLDER`. All fields live in the
 * base `_values` array at the `Fld` positions and are written through `SetVal`. `USER_Ref` is
 * built fresh from `ISN_USER` on every read. The entity reports no owner reference.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class UFOLDER_Ref : EntityLongRef<UFOLDER_Entity>
    {
        /// <summary>
        /// The value is returned as `ISN_REF_UFOLDER` through the base `Value`.
        /// </summary>
        public UFOLDER_Ref(long ISN_REF_UFOLDER)
            : base(ISN_REF_UFOLDER)
        {
        }

        public long ISN_REF_UFOLDER
        {
            get { return Value; }
        }
    }

    /// <summary>UFOLDER Searches</summary>
    /// STL_01 Name. STL_02 Owner Reference. STL_03 Kind
    [Serializable]
    public class UFOLDER_Entity : EntityBase
    {
        /// <summary>
        /// Positions in `_values` for each column below.
        /// </summary>
        private enum Fld
        {
            ISN_REF_UFOLDER = 2,
            ISN_HIGH_UFOLDER = 3,
            ISN_USER = 4,
            FOLDER_KIND = 5,
            FOLDER_NAME = 6,
            COMMENTR = 7,
            QUANTITY = 8,
            CREATE_DATE = 9,
            EDIT_DATE = 10,
        }

        public override EntityBaseRef Ref
        {
            get { return new UFOLDER_Ref(ISN_REF_UFOLDER); }
        }

        /// <summary>
        /// Built from `ISN_USER` on every read; it is not used as `OwnerRef`, which stays null.
        /// </summary>
        public USER_CL_Ref USER_Ref
        {
            get { return new USER_CL_Ref(ISN_USER); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        ///  STL_11 
        public Int64 ISN_REF_UFOLDER
        {
            get { return (Int64)_values[(int)Fld.ISN_REF_UFOLDER]; }
            set { SetVal((int)Fld.ISN_REF_UFOLDER, value); }
        }

        ///  STL_10 Ref to parent 
        public Int64? ISN_HIGH_UFOLDER
        {
            // Nullable, so a folder with no parent reads as null.
            get { return (Int64?)_values[(int)Fld.ISN_HIGH_UFOLDER]; }
            set { SetVal((int)Fld.ISN_HIGH_UFOLDER, value); }
        }

        ///  STL_02 
        public Int64 ISN_USER
        {
            get { return (Int64)_values[(int)Fld.ISN_USER]; }
            set { SetVal((int)Fld.ISN_USER, value); }
        }

        ///  STL_03 
        public Int32 FOLDER_KIND
        {
            get { return (Int32)_values[(int)Fld.FOLDER_KIND]; }
            set { SetVal((int)Fld.FOLDER_KIND, value); }
        }

        ///  STL_01 
        public String FOLDER_NAME
        {
            get { return (String)_values[(int)Fld.FOLDER_NAME]; }
            set { SetVal((int)Fld.FOLDER_NAME, value); }
        }

        public String COMMENTR
        {
            get { return (String)_values[(int)Fld.COMMENTR]; }
            set { SetVal((int)Fld.COMMENTR, value); }
        }

        ///  BRIRARIA-1672 
        public Int32? QUANTITY
        {
            // A null slot reads as null rather than zero.
            get { return (Int32?)_values[(int)Fld.QUANTITY]; }
            set { SetVal((int)Fld.QUANTITY, value); }
        }

        ///  BRIRARIA-332 
        public DateTime? CREATE_DATE
        {
            get { return (DateTime?)_values[(int)Fld.CREATE_DATE]; }
            set { SetVal((int)Fld.CREATE_DATE, value); }
        }

        ///  BRIRARIA-332 
        public DateTime EDIT_DATE
        {
            // Not nullable, unlike `CREATE_DATE`; unboxing an empty slot here throws instead of
            // returning null.
            get { return (DateTime)_values[(int)Fld.EDIT_DATE]; }
            set { SetVal((int)Fld.EDIT_DATE, value); }
        }

    }
}
