/*
 * Describes one executor row of a project as a lazily loadable entity whose values sit in the
 * inherited _values array, indexed by the members of the private Fld enum. Each typed property
 * reads its slot with a direct cast and writes through SetVal. The Ref, PRJ_Ref, PERSON_Ref and
 * OwnerRef properties turn stored keys into new reference objects on every read. OwnerRef returns
 * the project reference, so an executor is reported as belonging to the project whose key is in
 * ISN_PRJ.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Briraria.Delo.Common;

    [Serializable]
    public class PRJ_EXEC_Entity : EntityBase
    {
        /// <summary>
        /// Wraps the row's own key, ISN_PRJ_EXEC, in a new PRJ_EXEC_Ref on each read, so changing
        /// ISN_PRJ_EXEC changes what later reads return.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new PRJ_EXEC_Ref(ISN_PRJ_EXEC); }
        }

        public PRJ_RC_Ref PRJ_Ref
        {
            get { return new PRJ_RC_Ref(ISN_PRJ); }
        }

        /// <summary>
        /// Returns null while DUE_PERSON is null; any non-null string is passed to DEPARTMENT_Ref
        /// unchanged, so callers must check for null before using the result.
        /// </summary>
        public DEPARTMENT_Ref PERSON_Ref
        {
            get { return DUE_PERSON == null ? null : new DEPARTMENT_Ref(DUE_PERSON); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return PRJ_Ref; }
        }

        /// <summary>
        /// Member values are slot indices into _values, starting at 2 and rising by one: ISN_PRJ is
        /// 3, DUE_PERSON 4 and UPD_WHO 19, so inserting a member renumbers every slot after it. The
        /// second DataType argument is true on the fields whose properties are nullable.
        /// </summary>
        [LazyLoadable(typeof(PRJ_EXEC_Entity))]
        private enum Fld
        {
            [DataType(typeof(long), false)] ISN_PRJ_EXEC = 2,
            [DataType(typeof(long), false)] ISN_PRJ = 3,
            [DataType(typeof(string), true)] DUE_PERSON,
            /// <summary>
            /// ORDER_NUM (slot 5) and ORDERNUM (slot 6) are separate slots, and setting one leaves
            /// the other unchanged.
            /// </summary>
            [DataType(typeof(int), false)] ORDER_NUM,
            [DataType(typeof(int), false)] ORDERNUM,
            [DataType(typeof(string), true)] ADDINFO,
            [DataType(typeof(int), false)] CAN_MANAGE_EXEC,
            [DataType(typeof(int), false)] CAN_WORK_WITH_PRJ,
            [DataType(typeof(int), false)] CAN_WORK_WITH_FILES,
            [DataType(typeof(int), false)] CAN_MANAGE_APPROVAL,
            [DataType(typeof(int), false)] CAN_MANAGE_PROCESS,
            [DataType(typeof(int), false)] CAN_MANAGE_ENDORSE,
            [DataType(typeof(int), false)] CAN_MANAGE_SIGN,
            [DataType(typeof(int), false)] FOLDER_FLAG,
            [DataType(typeof(DateTime), true)] INS_DATE,
            [DataType(typeof(DateTime), true)] UPD_DATE,
            [DataType(typeof(long), true)] INS_WHO,
            [DataType(typeof(long), true)] UPD_WHO
        }

        /// <summary>
        /// Non-nullable getters unbox the slot directly, so reading one throws while the slot holds
        /// null or holds a value boxed as another type, such as an int in a long slot.
        /// </summary>
        public long ISN_PRJ_EXEC
        {
            get { return (long)_values[(int)Fld.ISN_PRJ_EXEC]; }
            set { SetVal((int)Fld.ISN_PRJ_EXEC, value); }
        }

        public long ISN_PRJ
        {
            get { return (long)_values[(int)Fld.ISN_PRJ]; }
            set { SetVal((int)Fld.ISN_PRJ, value); }
        }

        public string DUE_PERSON
        {
            get { return (string)_values[(int)Fld.DUE_PERSON]; }
            set { SetVal((int)Fld.DUE_PERSON, value); }
        }

        public int ORDER_NUM
        {
            get { return (int)_values[(int)Fld.ORDER_NUM]; }
            set { SetVal((int)Fld.ORDER_NUM, value); }
        }

        public int ORDERNUM
        {
            get { return (int)_values[(int)Fld.ORDERNUM]; }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }

        public string ADDINFO
        {
            get { return (string)_values[(int)Fld.ADDINFO]; }
            set { SetVal((int)Fld.ADDINFO, value); }
        }

        /// <summary>
        /// The CAN_ properties and FOLDER_FLAG are stored as plain int values, and nothing in this
        /// class limits them to particular numbers.
        /// </summary>
        public int CAN_MANAGE_EXEC
        {
            get { return (int)_values[(int)Fld.CAN_MANAGE_EXEC]; }
            set { SetVal((int)Fld.CAN_MANAGE_EXEC, value); }
        }

        public int CAN_WORK_WITH_PRJ
        {
            get { return (int)_values[(int)Fld.CAN_WORK_WITH_PRJ]; }
            set { SetVal((int)Fld.CAN_WORK_WITH_PRJ, value); }
        }

        public int CAN_WORK_WITH_FILES
        {
            get { return (int)_values[(int)Fld.CAN_WORK_WITH_FILES]; }
            set { SetVal((int)Fld.CAN_WORK_WITH_FILES, value); }
        }

        public int CAN_MANAGE_APPROVAL
        {
            get { return (int)_values[(int)Fld.CAN_MANAGE_APPROVAL]; }
            set { SetVal((int)Fld.CAN_MANAGE_APPROVAL, value); }
        }

        public int CAN_MANAGE_PROCESS
        {
            get { return (int)_values[(int)Fld.CAN_MANAGE_PROCESS]; }
            set { SetVal((int)Fld.CAN_MANAGE_PROCESS, value); }
        }

        public int CAN_MANAGE_ENDORSE
        {
            get { return (int)_values[(int)Fld.CAN_MANAGE_ENDORSE]; }
            set { SetVal((int)Fld.CAN_MANAGE_ENDORSE, value); }
        }

        public int CAN_MANAGE_SIGN
        {
            get { return (int)_values[(int)Fld.CAN_MANAGE_SIGN]; }
            set { SetVal((int)Fld.CAN_MANAGE_SIGN, value); }
        }

        public int FOLDER_FLAG
        {
            get { return (int)_values[(int)Fld.FOLDER_FLAG]; }
            set { SetVal((int)Fld.FOLDER_FLAG, value); }
        }

        /// <summary>
        /// INS_DATE, UPD_DATE, INS_WHO and UPD_WHO have no setters here, so this class only reads
        /// them, and each returns null while its slot holds null.
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }
    }
}
