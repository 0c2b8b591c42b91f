using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы SRCH_REQUEST
    /// </summary>
    [Serializable()]
    public class SRCH_REQUEST_Ref : EntityLongRef<SRCH_REQUEST_Entity>
    {
        /// <summary>
        /// The reference holds only the numeric key; nothing is loaded until the entity is
        /// requested.
        /// </summary>
        public SRCH_REQUEST_Ref(Int64 ISN_REQUEST)
            : base(ISN_REQUEST)
        {
        }

        /// <summary>
        /// Returns the value of ISN_REQUEST field
        /// </summary>
        public Int64 ISN_REQUEST { get { return base.Value; } }

    }

    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class SRCH_REQUEST_Entity : EntityBase
    {
        /// <summary>
        /// Returns the value of ISN_REQUEST field
        /// </summary>
        public Int64 ISN_REQUEST { get { return (Int64)_values[(int)Fld.ISN_REQUEST]; } set { SetVal((int)Fld.ISN_REQUEST, value); } }
        /// <summary>
        /// Returns the value of REQUEST_NAME field
        /// </summary>
        public String REQUEST_NAME { get { return (String)_values[(int)Fld.REQUEST_NAME]; } set { SetVal((int)Fld.REQUEST_NAME, value); } }
        /// <summary>
        /// Returns the value of SRCH_KIND_NAME field
        /// </summary>
        public String SRCH_KIND_NAME { get { return (String)_values[(int)Fld.SRCH_KIND_NAME]; } set { SetVal((int)Fld.SRCH_KIND_NAME, value); } }
        /// <summary>
        /// Returns the value of PERSONAL field
        /// </summary>
        public Int32 PERSONAL { get { return (Int32)_values[(int)Fld.PERSONAL]; } set { SetVal((int)Fld.PERSONAL, value); } }
        /// <summary>
        /// Returns the value of UTILITY_KIND field
        /// </summary>
        public Int32 UTILITY_KIND { get { return (Int32)_values[(int)Fld.UTILITY_KIND]; } set { SetVal((int)Fld.UTILITY_KIND, value); } }
        /// <summary>
        /// Returns the value of PROTECTED field
        /// </summary>
        public Int32 PROTECTED { get { return (Int32)_values[(int)Fld.PROTECTED]; } set { SetVal((int)Fld.PROTECTED, value); } }
        /// <summary>
        /// Returns the value of CUSTOMIZATION field
        /// </summary>
        public Int32 CUSTOMIZATION { get { return (Int32)_values[(int)Fld.CUSTOMIZATION]; } set { SetVal((int)Fld.CUSTOMIZATION, value); } }
        /// <summary>
        /// Returns the value of PARAMS field
        /// </summary>
        public String PARAMS { get { return (String)_values[(int)Fld.PARAMS]; } set { SetVal((int)Fld.PARAMS, value); } }
        /// <summary>
        /// Returns the value of AUTO_DISTRIBUTE field
        /// </summary>
        public Int32 AUTO_DISTRIBUTE { get { return (Int32)_values[(int)Fld.AUTO_DISTRIBUTE]; } set { SetVal((int)Fld.AUTO_DISTRIBUTE, value); } }
        
        /// <summary>
        /// Returns the value of BASE_CONTROL field
        /// </summary>
        public String BASE_CONTROL { get { return (string)this["BASE_CONTROL"]; } set { SetVal("BASE_CONTROL", value); } }

        /// <summary>
        /// List of SRCH_REQ_DESC_Entity entity records that are linked to a record in SRCH_REQUEST including name placed to SRCH_REQ_DESC_List
        /// </summary>
        public List<SRCH_REQ_DESC_Entity> SRCH_REQ_DESC_List { get { return (List<SRCH_REQ_DESC_Entity>)this["SRCH_REQ_DESC_List"]; } set { SetVal("SRCH_REQ_DESC_List", value); } }
        
        /// <summary>
        /// Describes an object reference to the entity record stored in SRCH_REQUEST table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SRCH_REQUEST_Ref(ISN_REQUEST); } }

        /// <summary>
        /// A null owner makes a saved search request a root record; its criteria rows name it as
        /// their owner.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// This enum has no BASE_CONTROL member. That property is reached by name through the
            /// indexer, so it is not tied to a slot number here.
            /// </summary>
            ISN_REQUEST = 2,
            REQUEST_NAME,
            SRCH_KIND_NAME,
            PERSONAL,
            UTILITY_KIND,
            PROTECTED,
            CUSTOMIZATION,
            PARAMS,
            AUTO_DISTRIBUTE,
            /// <summary>
            /// The criteria list is read and written by name. This member only reserves the next
            /// slot number, 11.
            /// </summary>
            SRCH_REQ_DESC_List
        }
    }
}
