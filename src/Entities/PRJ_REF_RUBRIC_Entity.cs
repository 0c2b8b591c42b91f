/*
 * Defines a project's rubric link and its long key reference. The project key is stored in
 * ISN_REF_PRJ rather than ISN_PRJ, and both PRJ_Ref and OwnerRef are built from it, so the row is
 * reported as owned by that project. RUBRIC_Ref wraps DUE_RUBRIC and is null when that string is
 * null. Values sit in _values slots 2 to 9 named by Fld.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Briraria.Delo.Common;

    [Serializable]
    public class PRJ_REF_RUBRIC_Ref : EntityLongRef<PRJ_REF_RUBRIC_Entity>
    {
        public PRJ_REF_RUBRIC_Ref(long ISN_PRJ_REF_RUBRIC)
            : base(ISN_PRJ_REF_RUBRIC)
        {
        }

        public long ISN_PRJ_REF_RUBRIC
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class PRJ_REF_RUBRIC_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new PRJ_REF_RUBRIC_Ref(ISN_PRJ_REF_RUBRIC); }
        }

        /// <summary>
        /// Reads ISN_REF_PRJ, the property that PRJ_RC_Entity names as LinkProperty for its
        /// PRJ_REF_RUBRIC_List.
        /// </summary>
        public PRJ_RC_Ref PRJ_Ref
        {
            get { return new PRJ_RC_Ref(ISN_REF_PRJ); }
        }

        public RUBRIC_CL_Ref RUBRIC_Ref
        {
            // Returns null while DUE_RUBRIC is null; any other string is passed to RUBRIC_CL_Ref
            // as is.
            get { return DUE_RUBRIC == null ? null : new RUBRIC_CL_Ref(DUE_RUBRIC); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return PRJ_Ref; }
        }

        [LazyLoadable(typeof(PRJ_REF_RUBRIC_Entity))]
        private enum Fld
        {
            [DataType(typeof(long), false)] ISN_PRJ_REF_RUBRIC = 2,
            [DataType(typeof(long), false)] ISN_REF_PRJ,
            [DataType(typeof(string), true)] DUE_RUBRIC,
            [DataType(typeof(int), true)] ORDERNUM,
            [DataType(typeof(DateTime), true)] INS_DATE,
            [DataType(typeof(long), true)] INS_WHO,
            [DataType(typeof(DateTime), true)] UPD_DATE,
            [DataType(typeof(long), true)] UPD_WHO
        }

        public long ISN_PRJ_REF_RUBRIC
        {
            get { return (long)_values[(int)Fld.ISN_PRJ_REF_RUBRIC]; }
            set { SetVal((int)Fld.ISN_PRJ_REF_RUBRIC, value); }
        }

        public long ISN_REF_PRJ
        {
            get { return (long)_values[(int)Fld.ISN_REF_PRJ]; }
            set { SetVal((int)Fld.ISN_REF_PRJ, value); }
        }

        public string DUE_RUBRIC
        {
            get { return (string)_values[(int)Fld.DUE_RUBRIC]; }
            set { SetVal((int)Fld.DUE_RUBRIC, value); }
        }

        /// <summary>
        /// Nullable here, unlike ORDERNUM in PRJ_EXEC_Entity, so an unset order reads as null
        /// instead of throwing.
        /// </summary>
        public int? ORDERNUM
        {
            get { return (int?)_values[(int)Fld.ORDERNUM]; }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }

        /// <summary>
        /// The four audit fields have no setters here and return null while unset.
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }
    }
}
