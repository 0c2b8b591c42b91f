/*
 * Maps a user (`ISN_LCLASSIF`) to a security level (`SECURLEVEL`) with a weight. The reference
 * stores both key parts by name. The entity exposes refs to the user and to the security level,
 * and reports the user as its owner. All three fields are non-nullable and unbox directly from
 * `_values`.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>Карта уровней секретности для сотрудников</summary>
    [Serializable]
    public class USERSECUR_Ref : CompositePKEntityBaseRef
    {
        /// <summary>Карта уровней секретности для сотрудников</summary>
        public USERSECUR_Ref(Int64 SECURLEVEL, Int64 ISN_LCLASSIF)
        {
            // Names must match those read by the getters below.
            this["SECURLEVEL"] = SECURLEVEL;
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
        }

        public Int64 SECURLEVEL
        {
            get { return (Int64)this["SECURLEVEL"]; }
        }

        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)this["ISN_LCLASSIF"]; }
        }

        /// <summary>Карта уровней секретности для сотрудников</summary>
        public USERSECUR_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Loads the row again on every read.
        /// </summary>
        public USERSECUR_Entity Entity
        {
            get { return LoadEntity<USERSECUR_Entity>(); }
        }
    }

    /// <summary>USERSECUR</summary>
    /// Карта уровней секретности для сотрудников
    [Serializable]
    public class USERSECUR_Entity : CompositePKEntityBase
    {
        private enum Fld
        {
            SECURLEVEL = 2,
            ISN_LCLASSIF = 3,
            WEIGHT = 4,
        }

        /// <summary>Карта уровней секретности для сотрудников</summary>
        public override EntityBaseRef Ref
        {
            // Argument order is level first, then user, matching the constructor.
            get { return new USERSECUR_Ref(SECURLEVEL, ISN_LCLASSIF); }
        }

        public USER_CL_Ref USER_Ref
        {
            get { return new USER_CL_Ref(ISN_LCLASSIF); }
        }

        public SECURITY_CL_Ref SECURITY_CL_Ref
        {
            // Links to the security level entry by `SECURLEVEL`.
            get { return new SECURITY_CL_Ref(SECURLEVEL); }
        }

        public override EntityBaseRef OwnerRef
        {
            // Ownership follows the user, not the security level.
            get { return USER_Ref; }
        }

        ///  SECURLEVEL NOT NULL NUMBER
        public Int64 SECURLEVEL
        {
            get { return (Int64)_values[(int)Fld.SECURLEVEL]; }
            set { SetVal((int)Fld.SECURLEVEL, value); }
        }

        ///  ISN_LCLASSIF NOT NULL NUMBER
        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
            set { SetVal((int)Fld.ISN_LCLASSIF, value); }
        }

        ///  WEIGHT NOT NULL NUMBER
        public Int64 WEIGHT
        {
            // Not nullable; an empty slot throws on unboxing.
            get { return (Int64)_values[(int)Fld.WEIGHT]; }
            set { SetVal((int)Fld.WEIGHT, value); }
        }
    }
}
