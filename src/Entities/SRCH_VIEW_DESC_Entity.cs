using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы SRCH_VIEW_DESC
    /// </summary>
    [Serializable()]
    public class SRCH_VIEW_DESC_Ref : EntityLongRef<SRCH_VIEW_DESC_Entity>
    {
        /// <summary>
        /// A view column has a surrogate key of its own, unlike the criteria rows, which use a
        /// composite key.
        /// </summary>
        public SRCH_VIEW_DESC_Ref(Int64 ISN_VIEW_DESC)
            : base(ISN_VIEW_DESC)
        {
        }

        /// <summary>
        /// Returns the value of ISN_VIEW_DESC field
        /// </summary>
        public Int64 ISN_VIEW_DESC { get { return base.Value; } }

    }

    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class SRCH_VIEW_DESC_Entity : EntityBase
    {
        /// <summary>
        /// Returns the value of ISN_VIEW_DESC field
        /// </summary>
        public Int64 ISN_VIEW_DESC { get { return (Int64)_values[(int)Fld.ISN_VIEW_DESC]; } set { SetVal((int)Fld.ISN_VIEW_DESC, value); } }
        /// <summary>
        /// Returns the value of ISN_VIEW field
        /// </summary>
        public Int64 ISN_VIEW { get { return (Int64)_values[(int)Fld.ISN_VIEW]; } set { SetVal((int)Fld.ISN_VIEW, value); } }
        /// <summary>
        /// Returns the value of ORDERNUM field
        /// </summary>
        public Int32? ORDERNUM { get { return (Int32?)_values[(int)Fld.ORDERNUM]; } set { SetVal((int)Fld.ORDERNUM, value); } }
        /// <summary>
        /// Returns the value of ROW_NUM field
        /// </summary>
        public Int32 ROW_NUM { get { return (Int32)_values[(int)Fld.ROW_NUM]; } set { SetVal((int)Fld.ROW_NUM, value); } }
        /// <summary>
        /// Returns the value of COLUMN_NUM field
        /// </summary>
        public Int32 COLUMN_NUM { get { return (Int32)_values[(int)Fld.COLUMN_NUM]; } set { SetVal((int)Fld.COLUMN_NUM, value); } }
        /// <summary>
        /// Returns the value of LABEL field
        /// </summary>
        public String LABEL { get { return (String)_values[(int)Fld.LABEL]; } set { SetVal((int)Fld.LABEL, value); } }
        /// <summary>
        /// Returns the value of BLOCK_ID field
        /// </summary>
        public String BLOCK_ID { get { return (String)_values[(int)Fld.BLOCK_ID]; } set { SetVal((int)Fld.BLOCK_ID, value); } }
        /// <summary>
        /// Returns the value of PARAMS field
        /// </summary>
        public String PARAMS { get { return (String)_values[(int)Fld.PARAMS]; } set { SetVal((int)Fld.PARAMS, value); } }

        /// <summary>
        /// Ссылка на родительскую запись в таблице SRCH_VIEW
        /// </summary>
        public SRCH_VIEW_Ref SRCH_VIEW_Ref { get { return new SRCH_VIEW_Ref(ISN_VIEW); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in SRCH_VIEW_DESC table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SRCH_VIEW_DESC_Ref(ISN_VIEW_DESC); } }

        /// <summary>
        /// The owner is the view given by ISN_VIEW, not the column's own key.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return this.SRCH_VIEW_Ref; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 9. ROW_NUM and COLUMN_NUM are non-nullable, so a loaded column
            /// must have both values.
            /// </summary>
            ISN_VIEW_DESC = 2,
            ISN_VIEW,
            ORDERNUM,
            ROW_NUM,
            COLUMN_NUM,
            LABEL,
            BLOCK_ID,
            PARAMS
        }
    }
}
