using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы SRCH_VIEW
    /// </summary>
    [Serializable()]
    public class SRCH_VIEW_Ref : EntityLongRef<SRCH_VIEW_Entity>
    {
        /// <summary>
        /// The reference wraps only the numeric view key.
        /// </summary>
        public SRCH_VIEW_Ref(Int64 ISN_VIEW)
            : base(ISN_VIEW)
        {
        }

        /// <summary>
        /// Returns the value of ISN_VIEW field
        /// </summary>
        public Int64 ISN_VIEW { get { return base.Value; } }

    }

    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class SRCH_VIEW_Entity : EntityBase
    {
        /// <summary>
        /// Returns the value of ISN_VIEW field
        /// </summary>
        public Int64 ISN_VIEW { get { return (Int64)_values[(int)Fld.ISN_VIEW]; } set { SetVal((int)Fld.ISN_VIEW, value); } }
        /// <summary>
        /// Returns the value of SRCH_KIND_NAME field
        /// </summary>
        public String SRCH_KIND_NAME { get { return (String)_values[(int)Fld.SRCH_KIND_NAME]; } set { SetVal((int)Fld.SRCH_KIND_NAME, value); } }
        /// <summary>
        /// Returns the value of VIEW_NAME field
        /// </summary>
        public String VIEW_NAME { get { return (String)_values[(int)Fld.VIEW_NAME]; } set { SetVal((int)Fld.VIEW_NAME, value); } }
        /// <summary>
        /// Returns the value of PERSONAL field
        /// </summary>
        public Int32 PERSONAL { get { return (Int32)_values[(int)Fld.PERSONAL]; } set { SetVal((int)Fld.PERSONAL, value); } }
        /// <summary>
        /// Returns the value of PROTECTED field
        /// </summary>
        public Int32 PROTECTED { get { return (Int32)_values[(int)Fld.PROTECTED]; } set { SetVal((int)Fld.PROTECTED, value); } }
        /// <summary>
        /// Returns the value of CUSTOMIZATION field
        /// </summary>
        public Int32 CUSTOMIZATION { get { return (Int32)_values[(int)Fld.CUSTOMIZATION]; } set { SetVal((int)Fld.CUSTOMIZATION, value); } }
        /// <summary>
        /// Returns the value of BASE_CONTROL field
        /// </summary>
        public String BASE_CONTROL { get { return (String)_values[(int)Fld.BASE_CONTROL]; } set { SetVal((int)Fld.BASE_CONTROL, value); } }
        /// <summary>
        /// Returns the value of SORT_DIRECTION field
        /// </summary>
        public Int32? SORT_DIRECTION { get { return (Int32?)_values[(int)Fld.SORT_DIRECTION]; } set { SetVal((int)Fld.SORT_DIRECTION, value); } }
        /// <summary>
        /// Returns the value of PARAMS field
        /// </summary>
        public String PARAMS { get { return (String)_values[(int)Fld.PARAMS]; } set { SetVal((int)Fld.PARAMS, value); } }
        /// <summary>
        /// Returns the value of ORDERBY field
        /// </summary>
        public String ORDERBY { get { return (String)_values[(int)Fld.ORDERBY]; } set { SetVal((int)Fld.ORDERBY, value); } }
        /// <summary>
        /// Returns the value of PAGE_SIZE field
        /// </summary>
        public Int32? PAGE_SIZE { get { return (Int32?)_values[(int)Fld.PAGE_SIZE]; } set { SetVal((int)Fld.PAGE_SIZE, value); } }
        /// <summary>
        /// Returns the value of AUTO_REFRESH field
        /// </summary>
        public Int32 AUTO_REFRESH { get { return (Int32)_values[(int)Fld.AUTO_REFRESH]; } set { SetVal((int)Fld.AUTO_REFRESH, value); } }
        /// <summary>
        /// Returns the value of HEIGHT field
        /// </summary>
        public Int32? HEIGHT { get { return (Int32?)_values[(int)Fld.HEIGHT]; } set { SetVal((int)Fld.HEIGHT, value); } }
        /// <summary>
        /// Returns the value of AUTO_SAVE_SORT field
        /// </summary>
        public Int32 AUTO_SAVE_SORT { get { return (Int32)_values[(int)Fld.AUTO_SAVE_SORT]; } set { SetVal((int)Fld.AUTO_SAVE_SORT, value); } }

        /// <summary>
        /// List of SRCH_VIEW_DESC_Entity entity records that are linked to a record in SRCH_VIEW including name placed to SRCH_VIEW_DESC_List
        /// </summary>
        public List<SRCH_VIEW_DESC_Entity> SRCH_VIEW_DESC_List { get { return (List<SRCH_VIEW_DESC_Entity>)this["SRCH_VIEW_DESC_List"]; } }

        /// <summary>
        /// Describes an object reference to the entity record stored in SRCH_VIEW table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SRCH_VIEW_Ref(ISN_VIEW); } }
        /// <summary>
        /// A null owner makes a result view a root record; its column rows name it as their owner.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 up to 16 for the column list. Unlike the request entity,
            /// BASE_CONTROL here has its own slot, 8.
            /// </summary>
            ISN_VIEW = 2,
            SRCH_KIND_NAME,
            VIEW_NAME,
            PERSONAL,
            PROTECTED,
            CUSTOMIZATION,
            BASE_CONTROL,
            /// <summary>
            /// SORT_DIRECTION, PAGE_SIZE and HEIGHT are nullable, while AUTO_REFRESH and
            /// AUTO_SAVE_SORT are not. Reading a non-nullable one when its slot is null throws on
            /// unboxing.
            /// </summary>
            SORT_DIRECTION,
            PARAMS,
            ORDERBY,
            PAGE_SIZE,
            AUTO_REFRESH,
            HEIGHT,
            AUTO_SAVE_SORT,
            /// <summary>
            /// The column list is read by name; this member only fixes its slot number.
            /// </summary>
            SRCH_VIEW_DESC_List
        }
    }
}
