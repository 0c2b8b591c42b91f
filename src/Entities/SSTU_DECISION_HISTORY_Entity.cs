using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы SSTU_DECISION_HISTORY
    /// </summary>
    [Serializable()]
    public class SSTU_DECISION_HISTORY_Ref : EntityLongRef<SSTU_DECISION_HISTORY_Entity>
    {
        /// <summary>
        /// The reference wraps only the surrogate history key.
        /// </summary>
        public SSTU_DECISION_HISTORY_Ref(Int64 ISN_SSTU_DECISION_HISTORY)
            : base(ISN_SSTU_DECISION_HISTORY)
        {
        }

        /// <summary>
        /// Returns the value of ISN_SSTU_DECISION_HISTORY field
        /// </summary>
        public Int64 ISN_SSTU_DECISION_HISTORY { get { return base.Value; } }

    }

    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class SSTU_DECISION_HISTORY_Entity : EntityBase
    {
        /// <summary>
        /// Returns the value of ISN_SSTU_DECISION_HISTORY field
        /// </summary>
        public Int64 ISN_SSTU_DECISION_HISTORY { get { return (Int64)_values[(int)Fld.ISN_SSTU_DECISION_HISTORY]; } set { SetVal((int)Fld.ISN_SSTU_DECISION_HISTORY, value); } }
        /// <summary>
        /// Returns the value of ISN_DOC field
        /// </summary>
        public Int64 ISN_DOC { get { return (Int64)_values[(int)Fld.ISN_DOC]; } set { SetVal((int)Fld.ISN_DOC, value); } }
        /// <summary>
        /// Returns the value of ISN_REF_RUBRIC field
        /// </summary>
        public Int64 ISN_REF_RUBRIC { get { return (Int64)_values[(int)Fld.ISN_REF_RUBRIC]; } set { SetVal((int)Fld.ISN_REF_RUBRIC, value); } }
        /// <summary>
        /// Returns the value of REF_RUBRIC_VALUE field
        /// </summary>
        public String REF_RUBRIC_VALUE { get { return (String)_values[(int)Fld.REF_RUBRIC_VALUE]; } set { SetVal((int)Fld.REF_RUBRIC_VALUE, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_STATUS field
        /// </summary>
        public String BRIRARIA_SSTU_STATUS { get { return (String)_values[(int)Fld.BRIRARIA_SSTU_STATUS]; } set { SetVal((int)Fld.BRIRARIA_SSTU_STATUS, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_ACTIONS field
        /// </summary>
        public Int32? BRIRARIA_SSTU_ACTIONS { get { return (Int32?)_values[(int)Fld.BRIRARIA_SSTU_ACTIONS]; } set { SetVal((int)Fld.BRIRARIA_SSTU_ACTIONS, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_NO_REPLY field
        /// </summary>
        public DateTime? BRIRARIA_SSTU_NO_REPLY { get { return (DateTime?)_values[(int)Fld.BRIRARIA_SSTU_NO_REPLY]; } set { SetVal((int)Fld.BRIRARIA_SSTU_NO_REPLY, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_ITEM field
        /// </summary>
        public Int32? BRIRARIA_SSTU_ITEM { get { return (Int32?)_values[(int)Fld.BRIRARIA_SSTU_ITEM]; } set { SetVal((int)Fld.BRIRARIA_SSTU_ITEM, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_ORGANIZ field
        /// </summary>
        public String BRIRARIA_SSTU_ORGANIZ { get { return (String)_values[(int)Fld.BRIRARIA_SSTU_ORGANIZ]; } set { SetVal((int)Fld.BRIRARIA_SSTU_ORGANIZ, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_NEED_REPORT field
        /// </summary>
        public Int32? BRIRARIA_SSTU_NEED_REPORT { get { return (Int32?)_values[(int)Fld.BRIRARIA_SSTU_NEED_REPORT]; } set { SetVal((int)Fld.BRIRARIA_SSTU_NEED_REPORT, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_SEND_REPORT field
        /// </summary>
        public String BRIRARIA_SSTU_SEND_REPORT { get { return (String)_values[(int)Fld.BRIRARIA_SSTU_SEND_REPORT]; } set { SetVal((int)Fld.BRIRARIA_SSTU_SEND_REPORT, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_BATCH field
        /// </summary>
        public String BRIRARIA_SSTU_BATCH { get { return (String)_values[(int)Fld.BRIRARIA_SSTU_BATCH]; } set { SetVal((int)Fld.BRIRARIA_SSTU_BATCH, value); } }
        /// <summary>
        /// Returns the value of BRIRARIA_SSTU_LINK field
        /// </summary>
        public String BRIRARIA_SSTU_LINK { get { return (String)_values[(int)Fld.BRIRARIA_SSTU_LINK]; } set { SetVal((int)Fld.BRIRARIA_SSTU_LINK, value); } }
        /// <summary>
        /// Returns the value of TRANSFER field
        /// </summary>
        public String TRANSFER { get { return (String)_values[(int)Fld.TRANSFER]; } set { SetVal((int)Fld.TRANSFER, value); } }
        /// <summary>
        /// Returns the value of DEPARTMENT_ID field
        /// </summary>
        public String DEPARTMENT_ID { get { return (String)_values[(int)Fld.DEPARTMENT_ID]; } set { SetVal((int)Fld.DEPARTMENT_ID, value); } }
        /// <summary>
        /// Returns the value of UPD_DATE field
        /// </summary>
        public DateTime? UPD_DATE { get { return (DateTime?)_values[(int)Fld.UPD_DATE]; } set { SetVal((int)Fld.UPD_DATE, value); } }
        /// <summary>
        /// Returns the value of UPD_WHO field
        /// </summary>
        public Int64? UPD_WHO { get { return (Int64?)_values[(int)Fld.UPD_WHO]; } set { SetVal((int)Fld.UPD_WHO, value); } }
        /// <summary>
        /// Returns the value of UPLOAD_SSTU_DATE field
        /// </summary>
        public DateTime? UPLOAD_SSTU_DATE { get { return (DateTime?)_values[(int)Fld.UPLOAD_SSTU_DATE]; } set { SetVal((int)Fld.UPLOAD_SSTU_DATE, value); } }
        /// <summary>
        /// Returns the value of DOWNLOAD_SSTU_DATE field
        /// </summary>
        public DateTime? DOWNLOAD_SSTU_DATE { get { return (DateTime?)_values[(int)Fld.DOWNLOAD_SSTU_DATE]; } set { SetVal((int)Fld.DOWNLOAD_SSTU_DATE, value); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in SSTU_DECISION_HISTORY table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SSTU_DECISION_HISTORY_Ref(ISN_SSTU_DECISION_HISTORY); } }
        /// <summary>
        /// A null owner means history rows stand alone. ISN_DOC is kept as a plain field, and no
        /// reference or ownership link is built from it.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 20 in declaration order. Inserting a member shifts every later
            /// slot, for example the UPLOAD and DOWNLOAD dates at 19 and 20.
            /// </summary>
            ISN_SSTU_DECISION_HISTORY = 2,
            ISN_DOC,
            ISN_REF_RUBRIC,
            REF_RUBRIC_VALUE,
            /// <summary>
            /// The STATUS, SEND_REPORT, BATCH and LINK values are held as strings, while ACTIONS,
            /// ITEM and NEED_REPORT are nullable ints. Each getter's cast must match the boxed type
            /// in its slot.
            /// </summary>
            BRIRARIA_SSTU_STATUS,
            BRIRARIA_SSTU_ACTIONS,
            BRIRARIA_SSTU_NO_REPLY,
            BRIRARIA_SSTU_ITEM,
            BRIRARIA_SSTU_ORGANIZ,
            BRIRARIA_SSTU_NEED_REPORT,
            BRIRARIA_SSTU_SEND_REPORT,
            BRIRARIA_SSTU_BATCH,
            BRIRARIA_SSTU_LINK,
            TRANSFER,
            DEPARTMENT_ID,
            /// <summary>
            /// UPD_WHO is a nullable Int64, so a row may have no recorded updater.
            /// </summary>
            UPD_DATE,
            UPD_WHO,
            UPLOAD_SSTU_DATE,
            DOWNLOAD_SSTU_DATE
        }
    }
}
