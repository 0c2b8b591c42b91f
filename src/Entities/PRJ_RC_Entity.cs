/*
 * Defines the project record entity and PRJ_RC_Ref, its long key reference; the other project
 * entities in this group point back to it through PRJ_RC_Ref properties. Scalar columns sit in
 * _values slots indexed by Fld, read by casting and written through SetVal. The related-row lists
 * are read through the base class's string indexer by member name. Reference properties such as
 * DOCGROUP_Ref and NOMENKL_Ref turn stored keys into new reference objects on each read and return
 * null when the key is null, while the entity itself reports no owner.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using System.Collections.Generic;
    using Briraria.Delo.Common;

    [Serializable]
    public class PRJ_RC_Ref : EntityLongRef<PRJ_RC_Entity>
    {
        public PRJ_RC_Ref(long ISN_PRJ)
            : base(ISN_PRJ)
        {
        }

        /// <summary>
        /// Returns the key passed to the constructor, which is the same value the entity's ISN_PRJ
        /// held when the reference came from Ref.
        /// </summary>
        public long ISN_PRJ
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class PRJ_RC_Entity : EntityBase
    {
        /// <summary>
        /// Wraps ISN_PRJ in a new PRJ_RC_Ref. Child entities build the same kind of reference from
        /// their own ISN_PRJ or ISN_REF_PRJ to reach this record.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new PRJ_RC_Ref(ISN_PRJ); }
        }

        /// <summary>
        /// Returns null when DUE_DOCGROUP is null and otherwise wraps the string as is, so callers
        /// must check for null before using the result.
        /// </summary>
        public DOCGROUP_CL_Ref DOCGROUP_Ref
        {
            get { return DUE_DOCGROUP == null ? null : new DOCGROUP_CL_Ref(DUE_DOCGROUP); }
        }

        /// <summary>
        /// Unlike DOCGROUP_Ref and NOMENKL_Ref, this never returns null, because SECURLEVEL is
        /// non-nullable; reading it while the slot is empty throws instead.
        /// </summary>
        public SECURITY_CL_Ref SECURITY_CL_Ref
        {
            get { return new SECURITY_CL_Ref(SECURLEVEL); }
        }

        /// <summary>
        /// Checks HasValue and then unwraps the long. For ISN_NOMENKL holding 42 it returns a
        /// reference to key 42, and for null it returns null.
        /// </summary>
        public NOMENKL_CL_Ref NOMENKL_Ref
        {
            get { return ISN_NOMENKL.HasValue ? new NOMENKL_CL_Ref(ISN_NOMENKL.Value) : null; }
        }

        public DOCVID_CL_Ref DOCVID_CL_Ref
        {
            get { return new DOCVID_CL_Ref(ISN_DOCVID); }
        }

        /// <summary>
        /// Null here, so the record reports no owner. PRJ_EXEC_Entity, PRJ_FORUM_Entity and
        /// PRJ_REF_RUBRIC_Entity return a PRJ_RC_Ref as theirs.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// Values count up from 2 without gaps, so ISN_PRJ is slot 2, TO_REG_DATE slot 32, and the
        /// eleven list members take slots 33 to 43. The second DataType argument is true where the
        /// property is nullable and on every list.
        /// </summary>
        [LazyLoadable(typeof(PRJ_RC_Entity))]
        private enum Fld
        {
            [DataType(typeof(long), false)] ISN_PRJ = 2,
            [DataType(typeof(DateTime), false)] PRJ_DATE,
            [DataType(typeof(string), true)] DUE_DOCGROUP,
            [DataType(typeof(int), false)] PRJ_YEAR,
            [DataType(typeof(long), false)] SECURLEVEL,
            [DataType(typeof(string), true)] ANNOTAT,
            [DataType(typeof(DateTime), true)] PLAN_DATE,
            [DataType(typeof(int), false)] PRJ_STAGE,
            [DataType(typeof(string), true)] NOTE,
            [DataType(typeof(int), false)] CURRENT_FLAG,
            [DataType(typeof(string), true)] FREE_NUM_SEARCH,
            [DataType(typeof(string), true)] FREE_NUM,
            [DataType(typeof(int), false)] ORDER_NUM,
            [DataType(typeof(int), false)] FILE_COUNT,
            [DataType(typeof(long), true)] ISN_NOMENKL,
            [DataType(typeof(int), true)] DEL_AFTER_REG,
            [DataType(typeof(int), true)] APPLY_EDS,
            [DataType(typeof(int), true)] APPLY2_EDS,
            [DataType(typeof(int), true)] APPLY_EXEC_EDS,
            [DataType(typeof(int), true)] AUTO_REG,
            [DataType(typeof(string), true)] SPECIMEN,
            [DataType(typeof(string), true)] CONSISTS,
            [DataType(typeof(int), false)] PRJ_VERSION,
            [DataType(typeof(long), false)] ISN_PRJ_BATCH,
            [DataType(typeof(int), false)] FILE_COUNT_VISIBLE,
            [DataType(typeof(int), true)] E_DOCUMENT,
            [DataType(typeof(long), false)] ISN_DOCVID,
            [DataType(typeof(DateTime), true)] INS_DATE,
            [DataType(typeof(long), true)] INS_WHO,
            [DataType(typeof(long), false)] ISN_PRJ_STAGE,
            [DataType(typeof(DateTime), true)] TO_REG_DATE,
            /// <summary>
            /// For the list members, LinkedEntity names the row type, LinkProperty a property on
            /// that type and LinkColumn a column here, which is ISN_PRJ in all eleven. For example,
            /// PRJ_REF_RUBRIC_List pairs ISN_REF_PRJ, which PRJ_REF_RUBRIC_Entity uses as its
            /// project key, and REF_FILE_List pairs ISN_DOC.
            /// </summary>
            [DataType(typeof(List<REF_LINK_Entity>), true, LinkedEntity = typeof(REF_LINK_Entity), LinkProperty = "ISN_REF_DOC", LinkColumn = "ISN_PRJ")]
            REF_LINK_List,
            [DataType(typeof(List<PRJ_VISA_SIGN_Entity>), true, LinkedEntity = typeof(PRJ_VISA_SIGN_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_VISA_SIGN_List,
            [DataType(typeof(List<PRJ_EXEC_Entity>), true, LinkedEntity = typeof(PRJ_EXEC_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_EXEC_List,
            [DataType(typeof(List<PRJ_REF_SEND_Entity>), true, LinkedEntity = typeof(PRJ_REF_SEND_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_REF_SEND_List,
            [DataType(typeof(List<REF_FILE_Entity>), true, LinkedEntity = typeof(REF_FILE_Entity), LinkProperty = "ISN_DOC", LinkColumn = "ISN_PRJ")]
            REF_FILE_List,
            [DataType(typeof(List<AR_PRJ_VALUE_Entity>), true, LinkedEntity = typeof(AR_PRJ_VALUE_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            AR_PRJ_VALUE_List,
            [DataType(typeof(List<PRJ_REF_RUBRIC_Entity>), true, LinkedEntity = typeof(PRJ_REF_RUBRIC_Entity), LinkProperty = "ISN_REF_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_REF_RUBRIC_List,
            [DataType(typeof(List<PRJ_FORUM_Entity>), true, LinkedEntity = typeof(PRJ_FORUM_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_FORUM_List,
            [DataType(typeof(List<PRJ_RETURN_Entity>), true, LinkedEntity = typeof(PRJ_RETURN_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_RETURN_List,
            [DataType(typeof(List<PRJ_VERSION_Entity>), true, LinkedEntity = typeof(PRJ_VERSION_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            PRJ_VERSION_List,
            [DataType(typeof(List<DOS_PRJ_Entity>), true, LinkedEntity = typeof(DOS_PRJ_Entity), LinkProperty = "ISN_PRJ", LinkColumn = "ISN_PRJ")]
            DOS_PRJ_List
        }

        /// <summary>
        /// Scalar getters cast the boxed slot to the exact property type. A non-nullable one such
        /// as this throws while its slot holds null, and a nullable one returns null.
        /// </summary>
        public long ISN_PRJ
        {
            get { return (long)_values[(int)Fld.ISN_PRJ]; }
            set { SetVal((int)Fld.ISN_PRJ, value); }
        }

        public DateTime PRJ_DATE
        {
            get { return (DateTime)_values[(int)Fld.PRJ_DATE]; }
            set { SetVal((int)Fld.PRJ_DATE, value); }
        }

        public string DUE_DOCGROUP
        {
            get { return (string)_values[(int)Fld.DUE_DOCGROUP]; }
            set { SetVal((int)Fld.DUE_DOCGROUP, value); }
        }

        /// <summary>
        /// PRJ_YEAR has no setter here, so this class only reads it; the same holds for INS_DATE,
        /// INS_WHO and ISN_PRJ_STAGE.
        /// </summary>
        public int PRJ_YEAR
        {
            get { return (int)_values[(int)Fld.PRJ_YEAR]; }
        }

        public long SECURLEVEL
        {
            get { return (long)_values[(int)Fld.SECURLEVEL]; }
            set { SetVal((int)Fld.SECURLEVEL, value); }
        }

        public string ANNOTAT
        {
            get { return (string)_values[(int)Fld.ANNOTAT]; }
            set { SetVal((int)Fld.ANNOTAT, value); }
        }

        /// <summary>
        /// PLAN_DATE may be null, unlike PRJ_DATE, whose getter throws while unset.
        /// </summary>
        public DateTime? PLAN_DATE
        {
            get { return (DateTime?)_values[(int)Fld.PLAN_DATE]; }
            set { SetVal((int)Fld.PLAN_DATE, value); }
        }

        public int PRJ_STAGE
        {
            get { return (int)_values[(int)Fld.PRJ_STAGE]; }
            set { SetVal((int)Fld.PRJ_STAGE, value); }
        }

        public string NOTE
        {
            get { return (string)_values[(int)Fld.NOTE]; }
            set { SetVal((int)Fld.NOTE, value); }
        }

        public int CURRENT_FLAG
        {
            get { return (int)_values[(int)Fld.CURRENT_FLAG]; }
            set { SetVal((int)Fld.CURRENT_FLAG, value); }
        }

        /// <summary>
        /// FREE_NUM_SEARCH and FREE_NUM are separate slots (12 and 13), so setting FREE_NUM does
        /// not update FREE_NUM_SEARCH in this class.
        /// </summary>
        public string FREE_NUM_SEARCH
        {
            get { return (string)_values[(int)Fld.FREE_NUM_SEARCH]; }
            set { SetVal((int)Fld.FREE_NUM_SEARCH, value); }
        }

        public string FREE_NUM
        {
            get { return (string)_values[(int)Fld.FREE_NUM]; }
            set { SetVal((int)Fld.FREE_NUM, value); }
        }

        public int ORDER_NUM
        {
            get { return (int)_values[(int)Fld.ORDER_NUM]; }
            set { SetVal((int)Fld.ORDER_NUM, value); }
        }

        /// <summary>
        /// FILE_COUNT and FILE_COUNT_VISIBLE are separate slots (15 and 26), and neither is
        /// recomputed here from REF_FILE_List; each holds whatever was last stored.
        /// </summary>
        public int FILE_COUNT
        {
            get { return (int)_values[(int)Fld.FILE_COUNT]; }
            set { SetVal((int)Fld.FILE_COUNT, value); }
        }

        public long? ISN_NOMENKL
        {
            get { return (long?)_values[(int)Fld.ISN_NOMENKL]; }
            set { SetVal((int)Fld.ISN_NOMENKL, value); }
        }

        public int? DEL_AFTER_REG
        {
            get { return (int?)_values[(int)Fld.DEL_AFTER_REG]; }
            set { SetVal((int)Fld.DEL_AFTER_REG, value); }
        }

        /// <summary>
        /// The EDS, AUTO_REG, DEL_AFTER_REG and E_DOCUMENT flags are nullable ints, so null stays
        /// distinct from zero.
        /// </summary>
        public int? APPLY_EDS
        {
            get { return (int?)_values[(int)Fld.APPLY_EDS]; }
            set { SetVal((int)Fld.APPLY_EDS, value); }
        }

        public int? APPLY2_EDS
        {
            get { return (int?)_values[(int)Fld.APPLY2_EDS]; }
            set { SetVal((int)Fld.APPLY2_EDS, value); }
        }

        public int? APPLY_EXEC_EDS
        {
            get { return (int?)_values[(int)Fld.APPLY_EXEC_EDS]; }
            set { SetVal((int)Fld.APPLY_EXEC_EDS, value); }
        }

        public int? AUTO_REG
        {
            get { return (int?)_values[(int)Fld.AUTO_REG]; }
            set { SetVal((int)Fld.AUTO_REG, value); }
        }

        public string SPECIMEN
        {
            get { return (string)_values[(int)Fld.SPECIMEN]; }
            set { SetVal((int)Fld.SPECIMEN, value); }
        }

        public string CONSISTS
        {
            get { return (string)_values[(int)Fld.CONSISTS]; }
            set { SetVal((int)Fld.CONSISTS, value); }
        }

        /// <summary>
        /// PRJ_VERSION is a stored int and is not derived here from PRJ_VERSION_List.
        /// </summary>
        public int PRJ_VERSION
        {
            get { return (int)_values[(int)Fld.PRJ_VERSION]; }
            set { SetVal((int)Fld.PRJ_VERSION, value); }
        }

        public long ISN_PRJ_BATCH
        {
            get { return (long)_values[(int)Fld.ISN_PRJ_BATCH]; }
            set { SetVal((int)Fld.ISN_PRJ_BATCH, value); }
        }

        public int FILE_COUNT_VISIBLE
        {
            get { return (int)_values[(int)Fld.FILE_COUNT_VISIBLE]; }
            set { SetVal((int)Fld.FILE_COUNT_VISIBLE, value); }
        }

        public int? E_DOCUMENT
        {
            get { return (int?)_values[(int)Fld.E_DOCUMENT]; }
            set { SetVal((int)Fld.E_DOCUMENT, value); }
        }

        public long ISN_DOCVID
        {
            get { return (long)_values[(int)Fld.ISN_DOCVID]; }
            set { SetVal((int)Fld.ISN_DOCVID, value); }
        }

        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        /// <summary>
        /// Read-only and non-nullable, so reading it throws if the slot was never filled.
        /// </summary>
        public long ISN_PRJ_STAGE
        {
            get { return (long)_values[(int)Fld.ISN_PRJ_STAGE]; }
        }

        /// <summary>
        /// TO_REG_DATE is nullable and, unlike ISN_PRJ_STAGE, has a setter, so it can be cleared
        /// with null.
        /// </summary>
        public DateTime? TO_REG_DATE
        {
            get { return (DateTime?)_values[(int)Fld.TO_REG_DATE]; }
            set { SetVal((int)Fld.TO_REG_DATE, value); }
        }

        /// <summary>
        /// Each list getter fetches by the member's name as a string and casts the result to the
        /// declared list type. If either the string or the Fld member is renamed, the other must be
        /// renamed to match.
        /// </summary>
        public List<REF_LINK_Entity> REF_LINK_List
        {
            get { return (List<REF_LINK_Entity>)base["REF_LINK_List"]; }
        }

        public List<PRJ_VISA_SIGN_Entity> PRJ_VISA_SIGN_List
        {
            get { return (List<PRJ_VISA_SIGN_Entity>)base["PRJ_VISA_SIGN_List"]; }
        }

        public List<PRJ_EXEC_Entity> PRJ_EXEC_List
        {
            get { return (List<PRJ_EXEC_Entity>)base["PRJ_EXEC_List"]; }
        }

        public List<PRJ_REF_SEND_Entity> PRJ_REF_SEND_List
        {
            get { return (List<PRJ_REF_SEND_Entity>)base["PRJ_REF_SEND_List"]; }
        }

        public List<REF_FILE_Entity> REF_FILE_List
        {
            get { return (List<REF_FILE_Entity>)base["REF_FILE_List"]; }
        }

        public List<AR_PRJ_VALUE_Entity> AR_PRJ_VALUE_List
        {
            get { return (List<AR_PRJ_VALUE_Entity>)base["AR_PRJ_VALUE_List"]; }
        }

        public List<PRJ_REF_RUBRIC_Entity> PRJ_REF_RUBRIC_List
        {
            get { return (List<PRJ_REF_RUBRIC_Entity>)base["PRJ_REF_RUBRIC_List"]; }
        }

        public List<PRJ_FORUM_Entity> PRJ_FORUM_List
        {
            get { return (List<PRJ_FORUM_Entity>)base["PRJ_FORUM_List"]; }
        }

        public List<PRJ_RETURN_Entity> PRJ_RETURN_List
        {
            get { return (List<PRJ_RETURN_Entity>)base["PRJ_RETURN_List"]; }
        }

        public List<PRJ_VERSION_Entity> PRJ_VERSION_List
        {
            get { return (List<PRJ_VERSION_Entity>)base["PRJ_VERSION_List"]; }
        }

        public List<DOS_PRJ_Entity> DOS_PRJ_List
        {
            get { return (List<DOS_PRJ_Entity>)base["DOS_PRJ_List"]; }
        }
        
        
        /// <summary>
        /// Gives the same kind of result as DOCVID_CL_Ref: a new reference to ISN_DOCVID on each
        /// read, never null.
        /// </summary>
        public DOCVID_CL_Ref DOCVID_Ref
        {
            get { return new DOCVID_CL_Ref(ISN_DOCVID); }
        }

        public List<SEV_REPORT_Entity> SEV_REPORT_List
        {
            get { return (List<SEV_REPORT_Entity>)base["SEV_REPORT_List"]; }
        }
    }
}
