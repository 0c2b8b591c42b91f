using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// NOTE: Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class SRCH_GROUP_Entity : EntityBase
    {
        /// <summary>
        /// Returns the value of ISN_GROUP field
        /// </summary>
        public Int64 ISN_GROUP { get { return (Int64)_values[(int)Fld.ISN_GROUP]; } set { SetVal((int)Fld.ISN_GROUP, value); } }
        /// <summary>
        /// Returns the value of NAME field
        /// </summary>
        public String NAME { get { return (String)_values[(int)Fld.NAME]; } set { SetVal((int)Fld.NAME, value); } }
        /// <summary>
        /// Returns the value of WEIGHT field
        /// </summary>
        public Int64 WEIGHT { get { return (Int64)_values[(int)Fld.WEIGHT]; } set { SetVal((int)Fld.WEIGHT, value); } }
        /// <summary>
        /// Returns the value of ALLOWED_FOR_ALL field
        /// </summary>
        public Int32 ALLOWED_FOR_ALL { get { return (Int32)_values[(int)Fld.ALLOWED_FOR_ALL]; } set { SetVal((int)Fld.ALLOWED_FOR_ALL, value); } }
        /// <summary>
        /// Returns the value of PROTECTED field
        /// </summary>
        public Int32 PROTECTED { get { return (Int32)_values[(int)Fld.PROTECTED]; } set { SetVal((int)Fld.PROTECTED, value); } }
        /// <summary>
        /// Returns the value of NOTE field
        /// </summary>
        public String NOTE { get { return (String)_values[(int)Fld.NOTE]; } set { SetVal((int)Fld.NOTE, value); } }

        /// <summary>
        /// List of SRCH_GROUP_ITEM_Entity entity records that are linked to a record in SRCH_GROUP including name placed to SRCH_GROUP_ITEM_List
        /// </summary>
        public List<SRCH_GROUP_ITEM_Entity> SRCH_GROUP_ITEM_List { get { return (List<SRCH_GROUP_ITEM_Entity>)this["SRCH_GROUP_ITEM_List"]; } }

        /// <summary>
        /// Describes an object reference to the entity record stored in SRCH_GROUP table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SRCH_GROUP_Ref(ISN_GROUP); } }
        /// <summary>
        /// A null owner reference makes a search group a top-level record; its items point back to
        /// it through their own owner reference.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Fld values are slot indexes into _values and start at 2. Each following member takes
            /// the next number, so inserting or reordering members shifts every later slot. For
            /// example, NAME is 3 and NOTE is 7.
            /// </summary>
            ISN_GROUP = 2,
            NAME,
            WEIGHT,
            ALLOWED_FOR_ALL,
            PROTECTED,
            NOTE,
            /// <summary>
            /// This slot number is reserved for the list, but the list property reads it by name
            /// through the indexer, not by this index.
            /// </summary>
            SRCH_GROUP_ITEM_List
        }
    }
}
