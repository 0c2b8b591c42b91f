using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы STTEXT_CONTROL
    /// </summary>
    [Serializable()]
    public class STTEXT_CONTROL_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// The key is a user plus a control id, so each user has at most one binding per control.
        /// </summary>
        public STTEXT_CONTROL_Ref(Int64 ISN_USER, String CONTROL_ID)
        {
            // These key part names must match the strings used by the getters below.
            this["ISN_USER"] = ISN_USER;
            this["CONTROL_ID"] = CONTROL_ID;
        }

        /// <summary>
        /// Returns the value as ISN_USER type of Int64
        /// </summary>
        public Int64 ISN_USER { get { return (Int64)this["ISN_USER"]; } }
        /// <summary>
        /// Returns the value as CONTROL_ID type of String
        /// </summary>
        public String CONTROL_ID { get { return (String)this["CONTROL_ID"]; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="compositePrimaryKey">составной ключ, разделенный символом ","</param>
        public STTEXT_CONTROL_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Returns the instance of STTEXT_CONTROL_Entity object referenced by webReference object
        /// </summary>
        public STTEXT_CONTROL_Entity Entity { get { return LoadEntity<STTEXT_CONTROL_Entity>(); } }

    }
    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class STTEXT_CONTROL_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// Returns the value of ISN_USER field
        /// </summary>
        public Int64 ISN_USER { get { return (Int64)_values[(int)Fld.ISN_USER]; } set { SetVal((int)Fld.ISN_USER, value); } }
        /// <summary>
        /// Returns the value of CONTROL_ID field
        /// </summary>
        public String CONTROL_ID { get { return (String)_values[(int)Fld.CONTROL_ID]; } set { SetVal((int)Fld.CONTROL_ID, value); } }
        /// <summary>
        /// Returns the value of ISN_STTEXT_LIST field
        /// </summary>
        public Int64? ISN_STTEXT_LIST { get { return (Int64?)_values[(int)Fld.ISN_STTEXT_LIST]; } set { SetVal((int)Fld.ISN_STTEXT_LIST, value); } }


        /// <summary>
        /// This returns null when no list is bound, so callers must check for null before using it.
        /// </summary>
        public STTEXT_LIST_Ref STTEXT_LIST_Ref
        {
            get
            {
                // ISN_STTEXT_LIST is nullable, so a binding row can exist with no list attached.
                if (ISN_STTEXT_LIST.HasValue)
                    return new STTEXT_LIST_Ref(ISN_STTEXT_LIST.Value);
                else
                    return null;
            }
        }

        /// <summary>
        /// A user reference is always built from the non-nullable ISN_USER.
        /// </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_USER); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in STTEXT_CONTROL table
        /// </summary>
        public override EntityBaseRef Ref { get { return new STTEXT_CONTROL_Ref(ISN_USER, CONTROL_ID); } }

        /// <summary>
        /// The binding is owned by the user, not by the bound list.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }
        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 4, in the order of the key parts followed by the optional list.
            /// </summary>
            ISN_USER = 2,
            CONTROL_ID,
            ISN_STTEXT_LIST
        }
    }
}
