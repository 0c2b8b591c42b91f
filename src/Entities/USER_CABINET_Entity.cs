/*
 * Stores a user's settings for one cabinet: which folders are available, order, home flag, hide
 * flags, assistant flag and a department. The two-part key is `ISN_CABINET` plus `ISN_LCLASSIF`.
 * The owner is the user card for the same user and `DEPARTMENT_DUE`, so this row sits under a
 * `USERCARD` in the `USER_CABINET_List`. `IsFolderAvailable` tests folder kinds against the
 * `FOLDERS_AVAILABLE` string.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class USER_CABINET_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Key parts are stored by name and read back by the properties below.
        /// </summary>
        public USER_CABINET_Ref(long ISN_CABINET, long ISN_LCLASSIF )
        {
            this["ISN_CABINET"] = ISN_CABINET;
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
        }

        public long ISN_CABINET
        {
            get { return (long)this["ISN_CABINET"]; }
        }

        public long ISN_LCLASSIF
        {
            get { return (long)this["ISN_LCLASSIF"]; }
        }

        public USER_CABINET_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        public USER_CABINET_Entity Entity
        {
            // Loads the row on every read of this property.
            get { return LoadEntity<USER_CABINET_Entity>(); }
        }
    }

    /// <summary>USER_CABINET</summary>
    [Serializable]
    public class USER_CABINET_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// Positions in `_values` for each property.
        /// </summary>
        private enum Fld
        {
            ISN_CABINET = 2,
            ISN_LCLASSIF = 3,
            FOLDERS_AVAILABLE = 4,
            ORDER_WORK = 5,
            HOME_CABINET = 6,
            HIDE_INACCESSIBLE = 7,
            HIDE_INACCESSIBLE_PRJ = 8,
            IS_ASSISTANT = 9,
            DEPARTMENT_DUE = 10,
        }

        public override EntityBaseRef Ref
        {
            // Only cabinet and user form the key; `DEPARTMENT_DUE` is not part of it.
            get { return new USER_CABINET_Ref(ISN_CABINET, ISN_LCLASSIF  ); }
        }

        public USER_CL_Ref USER_Ref
        {
            get { return new USER_CL_Ref(ISN_LCLASSIF); }
        }

        public CABINET_Ref CABINET_Ref
        {
            // Links to the cabinet itself by `ISN_CABINET`.
            get { return new CABINET_Ref(ISN_CABINET); }
        }

        ///  USER_C_01 USER 920
        public Int64 ISN_CABINET
        {
            get { return (Int64)_values[(int)Fld.ISN_CABINET]; }
            set { SetVal((int)Fld.ISN_CABINET, value); }
        }

        ///  USER_C_02 
        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
            set { SetVal((int)Fld.ISN_LCLASSIF, value); }
        }

        ///  USER_C_04 
        public String FOLDERS_AVAILABLE
        {
            get { return (String)_values[(int)Fld.FOLDERS_AVAILABLE]; }
            set { SetVal((int)Fld.FOLDERS_AVAILABLE, value); }
        }

        ///  USER_C_03 
        public Int32? ORDER_WORK
        {
            get { return (Int32?)_values[(int)Fld.ORDER_WORK]; }
            set { SetVal((int)Fld.ORDER_WORK, value); }
        }

        ///  BRIRARIA-1715 
        public Int32 HOME_CABINET
        {
            get { return (Int32)_values[(int)Fld.HOME_CABINET]; }
            set { SetVal((int)Fld.HOME_CABINET, value); }
        }

        ///  BRIRARIA-1002 
        public Int32 HIDE_INACCESSIBLE
        {
            get { return (Int32)_values[(int)Fld.HIDE_INACCESSIBLE]; }
            set { SetVal((int)Fld.HIDE_INACCESSIBLE, value); }
        }

        ///  BRIRARIA-1002 
        public Int32 HIDE_INACCESSIBLE_PRJ
        {
            get { return (Int32)_values[(int)Fld.HIDE_INACCESSIBLE_PRJ]; }
            set { SetVal((int)Fld.HIDE_INACCESSIBLE_PRJ, value); }
        }

        ///  EOSNET-1154 
        public Int32 IS_ASSISTANT
        {
            get { return (Int32)_values[(int)Fld.IS_ASSISTANT]; }
            set { SetVal((int)Fld.IS_ASSISTANT, value); }
        }

        ///  BRIRARIA-1775 
        public String DEPARTMENT_DUE
        {
            get { return (String)_values[(int)Fld.DEPARTMENT_DUE]; }
            set { SetVal((int)Fld.DEPARTMENT_DUE, value); }
        }

		public override EntityBaseRef OwnerRef {
			// The owner is the user card, not the user, so it depends on `DEPARTMENT_DUE` as well
			// as `ISN_LCLASSIF`.
			get { return USERCARD_Ref; }
		}

		public USERCARD_Ref USERCARD_Ref {
			// A null `DEPARTMENT_DUE` gives a card ref with a null `DUE` part.
			get {return new USERCARD_Ref(ISN_LCLASSIF, DEPARTMENT_DUE);}
		}

		public DEPARTMENT_Ref DEPARTMENT_Ref {
			get {return new DEPARTMENT_Ref(DEPARTMENT_DUE);}
		}

        public bool IsFolderAvailable(int folderKind)
        {
            // Null is treated as "" and gives false. The test is a substring search on the digits,
            // so with "1234" kind 23 is found, as are 2 and 12.
            return (FOLDERS_AVAILABLE ?? "").IndexOf(folderKind.ToString()) >= 0;
        }
    }
}
