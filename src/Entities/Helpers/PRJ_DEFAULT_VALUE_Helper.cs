/*
 * Gives typed, read-only access to a list of project default values keyed by DEFAULT_ID. Each
 * property passes its own key to ParmAs, which finds the matching entry and converts VALUE to the
 * property's type. Nothing is cached, so every read scans the list again and reflects any later
 * changes to it. Keys with no entry are read as if their VALUE were null.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class PRJ_DEFAULT_VALUE_Helper
    {
        /// <summary>
        /// The constructor stores the caller's list itself, so changes made to that list later are
        /// visible through the properties.
        /// </summary>
        private List<PRJ_DEFAULT_VALUE_Entity> _values;

        public PRJ_DEFAULT_VALUE_Helper(List<PRJ_DEFAULT_VALUE_Entity> values)
        {
            _values = values;
        }

        /// <summary>
        /// When DEFAULT_ID is duplicated, the first matching entry wins. A missing key gets a
        /// placeholder whose VALUE is null, so no branch below has to handle a null pv.
        /// </summary>
        private T ParmAs<T>(string valueName)
        {
            PRJ_DEFAULT_VALUE_Entity pv = _values.Where(dv => dv.DEFAULT_ID == valueName)
                .DefaultIfEmpty(new PRJ_DEFAULT_VALUE_Entity(){DEFAULT_ID = valueName, VALUE = null})
                .First();
            // String values are returned unconverted, which means null for a missing key.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)(pv.VALUE);
            }
            else if (typeof(T) == typeof(Nullable<bool>))
            {
                return pv.VALUE == null ? default(T) : (T)(object)(pv.ValueAsBool());
            }
            else if (typeof(T) == typeof(Nullable<int>))
            {
                return pv.VALUE == null ? default(T) : (T)(object)(pv.ValueAsInt());
            }
            else if (typeof(T) == typeof(Nullable<long>))
            {
                return pv.VALUE == null ? default(T) : (T)(object)(pv.ValueAsLong());
            }
            else if (typeof(T) == typeof(bool))
            {
                return (T)(object)(pv.ValueAsBool());
            }
            else if (typeof(T) == typeof(int))
            {
                return (T)(object)(pv.ValueAsInt());
            }
            else
            {
                throw AppTrace.Err("Преобразование значения к данному типу не возможно. Тип: {0}", typeof(T).Name);
            }
        }

        /// <summary>
        /// The _M flags are read as non-nullable bool, so a missing flag does not come back as
        /// null.
        /// </summary>
        public bool ANNOTAT_M { get { return ParmAs<bool>("ANNOTAT_M"); } }
        public bool CONSISTS_M { get { return ParmAs<bool>("CONSISTS_M"); } }
        public bool DOC_DATE_M { get { return ParmAs<bool>("DOC_DATE_M"); } }
        public bool FREE_NUM_M { get { return ParmAs<bool>("FREE_NUM_M"); } }
        public bool ISN_PERSON_EXE_M { get { return ParmAs<bool>("ISN_PERSON_EXE_M"); } }
        public bool PSND_M { get { return ParmAs<bool>("PSND_M"); } }
        public bool SECURLEVEL_M { get { return ParmAs<bool>("SECURLEVEL_M"); } }
        public bool SIGN_ISN_LIST_M { get { return ParmAs<bool>("SIGN_ISN_LIST_M"); } }
        public bool TERM_EXEC_M { get { return ParmAs<bool>("TERM_EXEC_M"); } }
        public bool VISA_ISN_LIST_M { get { return ParmAs<bool>("VISA_ISN_LIST_M"); } }
        public bool FILE_M { get { return ParmAs<bool>("FILE_M"); } }
        public bool PRUB_M { get { return ParmAs<bool>("PRUB_M"); } }
        public bool ISN_NOMENKL_M { get { return ParmAs<bool>("ISN_NOMENKL_M"); } }

        /// <summary>
        /// The remaining values use string or nullable types, so an absent default reads as null.
        /// The long? properties are converted with ValueAsLong, and the int? properties with
        /// ValueAsInt.
        /// </summary>
        public string ANNOTAT { get { return ParmAs<string>("ANNOTAT"); } }
        public long? SECURLEVEL { get { return ParmAs<long?>("SECURLEVEL"); } }
        public long? PRJ_EXEC_LIST { get { return ParmAs<long?>("PRJ_EXEC_LIST"); } }
        public int? SEND_DEP_PARM { get { return ParmAs<int?>("SEND_DEP_PARM"); } }
        public long? SEND_ISN_LIST_DEP { get { return ParmAs<long?>("SEND_ISN_LIST_DEP"); } }
        public long? SEND_ISN_LIST_ORGANIZ { get { return ParmAs<long?>("SEND_ISN_LIST_ORGANIZ"); } }
        public long? SIGN_ISN_LIST { get { return ParmAs<long?>("SIGN_ISN_LIST"); } }
        public long? SIGN_OUTER_ISN_LIST { get { return ParmAs<long?>("SIGN_OUTER_ISN_LIST"); } }
        public int? TERM_EXEC { get { return ParmAs<int?>("TERM_EXEC"); } }
        public int? TERM_EXEC_TYPE { get { return ParmAs<int?>("TERM_EXEC_TYPE"); } }
        public long? VISA_ISN_LIST { get { return ParmAs<long?>("VISA_ISN_LIST"); } }
        public long? VISA_OUTER_ISN_LIST { get { return ParmAs<long?>("VISA_OUTER_ISN_LIST"); } }
        public long? FILE { get { return ParmAs<long?>("FILE"); } }
        public string CONSISTS { get { return ParmAs<string>("CONSISTS"); } }
        public string NOTE { get { return ParmAs<string>("NOTE"); } }
        public long? RUBRIC_LIST { get { return ParmAs<long?>("RUBRIC_LIST"); } }
        public int? CAN_MANAGE_EXEC { get { return ParmAs<int?>("CAN_MANAGE_EXEC"); } }
        public int? CAN_WORK_WITH_PRJ { get { return ParmAs<int?>("CAN_WORK_WITH_PRJ"); } }
        public int? CAN_WORK_WITH_FILES { get { return ParmAs<int?>("CAN_WORK_WITH_FILES"); } }
        public int? CAN_MANAGE_APPROVAL { get { return ParmAs<int?>("CAN_MANAGE_APPROVAL"); } }
    }
}
