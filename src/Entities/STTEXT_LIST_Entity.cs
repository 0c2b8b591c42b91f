using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы STTEXT_LIST
    /// </summary>
    [Serializable()]
    public class STTEXT_LIST_Ref : EntityLongRef<STTEXT_LIST_Entity>
    {
        /// <summary>
        /// The reference wraps only the numeric list key.
        /// </summary>
        public STTEXT_LIST_Ref(Int64 ISN_STTEXT_LIST)
            : base(ISN_STTEXT_LIST)
        {
        }

        /// <summary>
        /// Returns the value of ISN_STTEXT_LIST field
        /// </summary>
        public Int64 ISN_STTEXT_LIST { get { return base.Value; } }

    }
    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class STTEXT_LIST_Entity : EntityBase
    {
        /// <summary>
        /// Returns the value of ISN_STTEXT_LIST field
        /// </summary>
        public Int64 ISN_STTEXT_LIST { get { return (Int64)_values[(int)Fld.ISN_STTEXT_LIST]; } set { SetVal((int)Fld.ISN_STTEXT_LIST, value); } }
        /// <summary>
        /// Returns the value of ISN_USER field
        /// </summary>
        public Int64 ISN_USER { get { return (Int64)_values[(int)Fld.ISN_USER]; } set { SetVal((int)Fld.ISN_USER, value); } }
        /// <summary>
        /// Returns the value of LIST_NAME field
        /// </summary>
        public String LIST_NAME { get { return (String)_values[(int)Fld.LIST_NAME]; } set { SetVal((int)Fld.LIST_NAME, value); } }
        /// <summary>
        /// Returns the value of REF_ISN_STTEXT_LIST field
        /// </summary>
        public Int64 REF_ISN_STTEXT_LIST { get { return (Int64)_values[(int)Fld.REF_ISN_STTEXT_LIST]; } set { SetVal((int)Fld.REF_ISN_STTEXT_LIST, value); } }
        /// <summary>
        /// Returns the value of ALL_FLAG field
        /// </summary>
        public Int32 ALL_FLAG { get { return (Int32)_values[(int)Fld.ALL_FLAG]; } set { SetVal((int)Fld.ALL_FLAG, value); } }
        /// <summary>
        /// Returns the value of WEIGHT field
        /// </summary>
        public Int64? WEIGHT { get { return (Int64?)_values[(int)Fld.WEIGHT]; } set { SetVal((int)Fld.WEIGHT, value); } }

        /// <summary>
        /// List of STTEXT_Entity entity records that are linked to a record in STTEXT_LIST including name placed to STTEXT_List
        /// </summary>
        public List<STTEXT_Entity> STTEXT_List { get { return (List<STTEXT_Entity>)this["STTEXT_List"]; } }

        /// <summary>
        /// Ссылка на родительскую запись в таблице USER_CL
        /// </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_USER); } }

        /// <summary>
        /// Ссылка на родительскую запись в таблице STTEXT_LIST
        /// </summary>
        public STTEXT_LIST_Ref PARENT_STTEXT_LIST_Ref { get { return new STTEXT_LIST_Ref(REF_ISN_STTEXT_LIST); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in STTEXT_LIST table
        /// </summary>
        public override EntityBaseRef Ref { get { return new STTEXT_LIST_Ref(ISN_STTEXT_LIST); } }

        /// <summary>
        /// A null owner makes a list a root record, even though it carries a user and a parent list
        /// id.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 8. REF_ISN_STTEXT_LIST is non-nullable, so
            /// PARENT_STTEXT_LIST_Ref always builds a reference from whatever value it holds.
            /// </summary>
            ISN_STTEXT_LIST = 2,
            ISN_USER,
            LIST_NAME,
            REF_ISN_STTEXT_LIST,
            ALL_FLAG,
            WEIGHT,
            /// <summary>
            /// The text entry list is read by name. This member only reserves slot 8.
            /// </summary>
            STTEXT_List
        }
    }
}
