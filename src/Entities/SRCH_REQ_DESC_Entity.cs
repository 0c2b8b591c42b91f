using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на составной ключ таблицы SRCH_REQ_DESC
    /// </summary>
    [Serializable()]
    public class SRCH_REQ_DESC_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// The criterion key is a number plus a name, so the criterion name is part of the
        /// identity. Renaming a criterion produces a different reference.
        /// </summary>
        public SRCH_REQ_DESC_Ref(Int64 ISN_REQUEST, String CRITERY_NAME)
        {
            // These key part names must match the strings used by the getters below.
            this["ISN_REQUEST"] = ISN_REQUEST;
            this["CRITERY_NAME"] = CRITERY_NAME;
        }

        /// <summary>
        /// Returns the value as ISN_REQUEST type of Int64
        /// </summary>
        public Int64 ISN_REQUEST { get { return (Int64)this["ISN_REQUEST"]; } }
        /// <summary>
        /// Returns the value as CRITERY_NAME type of String
        /// </summary>
        public String CRITERY_NAME { get { return (String)this["CRITERY_NAME"]; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="compositePrimaryKey">составной ключ, разделенный символом ","</param>
        public SRCH_REQ_DESC_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Returns the instance of SRCH_REQ_DESC_Entity object referenced by webReference object
        /// </summary>
        public SRCH_REQ_DESC_Entity Entity { get { return LoadEntity<SRCH_REQ_DESC_Entity>(); } }

    }

    /// <summary>
    /// Сущность для работы с записями в таблице SRCH_REQ_DESC
    /// </summary>
    [Serializable()]
    public class SRCH_REQ_DESC_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// Returns the value of ISN_REQUEST field
        /// </summary>
        public Int64 ISN_REQUEST { get { return (Int64)_values[(int)Fld.ISN_REQUEST]; } set { SetVal((int)Fld.ISN_REQUEST, value); } }
        /// <summary>
        /// Returns the value of CRITERY_NAME field
        /// </summary>
        public String CRITERY_NAME { get { return (String)_values[(int)Fld.CRITERY_NAME]; } set { SetVal((int)Fld.CRITERY_NAME, value); } }
        /// <summary>
        /// Returns the value of VALUE field
        /// </summary>
        public String VALUE { get { return (String)_values[(int)Fld.VALUE]; } set { SetVal((int)Fld.VALUE, value); } }
        /// <summary>
        /// Returns the value of DISP_VALUE field
        /// </summary>
        public String DISP_VALUE { get { return (String)_values[(int)Fld.DISP_VALUE]; } set { SetVal((int)Fld.DISP_VALUE, value); } }
        /// <summary>
        /// Returns the value of RX_POS field
        /// </summary>
        public Int32? RX_POS { get { return (Int32?)_values[(int)Fld.RX_POS]; } set { SetVal((int)Fld.RX_POS, value); } }
        /// <summary>
        /// Returns the value of RY_POS field
        /// </summary>
        public Int32? RY_POS { get { return (Int32?)_values[(int)Fld.RY_POS]; } set { SetVal((int)Fld.RY_POS, value); } }
        /// <summary>
        /// Returns the value of R_HEIGHT field
        /// </summary>
        public Int32? R_HEIGHT { get { return (Int32?)_values[(int)Fld.R_HEIGHT]; } set { SetVal((int)Fld.R_HEIGHT, value); } }
        /// <summary>
        /// Returns the value of LX_POS field
        /// </summary>
        public Int32? LX_POS { get { return (Int32?)_values[(int)Fld.LX_POS]; } set { SetVal((int)Fld.LX_POS, value); } }
        /// <summary>
        /// Returns the value of LY_POS field
        /// </summary>
        public Int32? LY_POS { get { return (Int32?)_values[(int)Fld.LY_POS]; } set { SetVal((int)Fld.LY_POS, value); } }
        /// <summary>
        /// Returns the value of L_HEIGHT field
        /// </summary>
        public Int32? L_HEIGHT { get { return (Int32?)_values[(int)Fld.L_HEIGHT]; } set { SetVal((int)Fld.L_HEIGHT, value); } }
        /// <summary>
        /// Returns the value of L_WIDTH field
        /// </summary>
        public Int32? L_WIDTH { get { return (Int32?)_values[(int)Fld.L_WIDTH]; } set { SetVal((int)Fld.L_WIDTH, value); } }
        /// <summary>
        /// Returns the value of TAB_ORDER field
        /// </summary>
        public Int32? TAB_ORDER { get { return (Int32?)_values[(int)Fld.TAB_ORDER]; } set { SetVal((int)Fld.TAB_ORDER, value); } }

        /// <summary>
        /// Ссылка на родительскую запись в таблице SRCH_REQUEST
        /// </summary>
        public SRCH_REQUEST_Ref SRCH_REQUEST_Ref { get { return new SRCH_REQUEST_Ref(ISN_REQUEST); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in SRCH_REQ_DESC table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SRCH_REQ_DESC_Ref(ISN_REQUEST, CRITERY_NAME); } }

        /// <summary>
        /// Each criterion row belongs to the saved request given by ISN_REQUEST.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return this.SRCH_REQUEST_Ref; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 for ISN_REQUEST to 13 for TAB_ORDER. The layout fields are
            /// nullable, so a criterion may carry no position data.
            /// </summary>
            ISN_REQUEST = 2,
            CRITERY_NAME,
            VALUE,
            DISP_VALUE,
            RX_POS,
            RY_POS,
            R_HEIGHT,
            LX_POS,
            LY_POS,
            L_HEIGHT,
            L_WIDTH,
            TAB_ORDER
        }
    }
}
