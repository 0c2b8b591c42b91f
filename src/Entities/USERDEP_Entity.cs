/*
 * Holds per-user, per-department rights rows keyed by user, department `DUE` and function number,
 * with weight, depth and an allowed flag. The reference type stores the three key parts by name.
 * The entity keeps its values in `_values` at the `Fld` positions. It reports the user as its
 * owner.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class USERDEP_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// All three parts are needed to address one row; the string constructor below takes a
        /// combined key instead.
        /// </summary>
        public USERDEP_Ref(long ISN_LCLASSIF, string DUE, int FUNC_NUM)
        {
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
            this["DUE"] = DUE;
            this["FUNC_NUM"] = FUNC_NUM;
        }

        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)this["ISN_LCLASSIF"]; }
        }

        public String DUE
        {
            get { return (String)this["DUE"]; }
        }

        public Int32 FUNC_NUM
        {
            get { return (Int32)this["FUNC_NUM"]; }
        }

        public USERDEP_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Loads the row on each read of this property.
        /// </summary>
        public USERDEP_Entity Entity
        {
            get { return LoadEntity<USERDEP_Entity>(); }
        }
    }

    /// <summary>USERDEP</summary>
    [Serializable]
    public class USERDEP_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// Positions in `_values` for each property.
        /// </summary>
        private enum Fld
        {
            ISN_LCLASSIF = 2,
            DUE = 3,
            FUNC_NUM = 4,
            WEIGHT = 5,
            DEEP = 6,
            ALLOWED = 7,
        }

        public override EntityBaseRef Ref
        {
            // Rebuilt from the current key fields, so setting any of them changes the identity
            // this returns.
            get { return new USERDEP_Ref(ISN_LCLASSIF, DUE, FUNC_NUM); }
        }

        /// <summary>Ссылка на пользователя</summary>
        public USER_CL_Ref USER_Ref
        {
            get { return new USER_CL_Ref(ISN_LCLASSIF); }
        }
        /// <summary>Ссылка на отдел</summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref
        {
            // Returns null when `DUE` is null instead of a ref with a null key.
            get { return (DUE != null) ? new DEPARTMENT_Ref(DUE) : null; }
        }

        public override EntityBaseRef OwnerRef
        {
            // Ownership follows `ISN_LCLASSIF`.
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

        public Int32 FUNC_NUM
        {
            get { return (Int32)_values[(int)Fld.FUNC_NUM]; }
            set { SetVal((int)Fld.FUNC_NUM, value); }
        }

        public Int64? WEIGHT
        {
            get { return (Int64?)_values[(int)Fld.WEIGHT]; }
            set { SetVal((int)Fld.WEIGHT, value); }
        }

        public Int32 DEEP
        {
            get { return (Int32)_values[(int)Fld.DEEP]; }
            set { SetVal((int)Fld.DEEP, value); }
        }

        public Int32? ALLOWED
        {
            // Nullable, so an unset flag reads as null, not 0.
            get { return (Int32?)_values[(int)Fld.ALLOWED]; }
            set { SetVal((int)Fld.ALLOWED, value); }
        }
    }
}
