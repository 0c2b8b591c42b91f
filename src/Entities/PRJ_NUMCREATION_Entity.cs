/*
 * Describes a numbering row keyed by four columns together (ISN_DOCGROUP, YEAR_NUMBER,
 * CURRENT_NUMBER and ISN_NUM_BASE), with PRJ_NUMCREATION_Ref as the matching composite reference.
 * The reference stores each key part as a boxed object under its column name through the base
 * string indexer, and its getters unbox them again. Its Entity property loads the full row through
 * LoadEntity. The entity's Ref rebuilds a reference from its four key properties, so changing any
 * of them changes the key it reports, while FLAG_MAX, USER_ID and LOCK_TIME are not part of it.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Briraria.Delo.Common;

    
    [Serializable]
    public class PRJ_NUMCREATION_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Boxes each argument with its declared type. The getters below unbox with the same types,
        /// so a value stored under one of these names with another type, such as an int under
        /// ISN_DOCGROUP, would make its getter throw.
        /// </summary>
        public PRJ_NUMCREATION_Ref(long ISN_DOCGROUP, int YEAR_NUMBER, int CURRENT_NUMBER, long ISN_NUM_BASE) 
        {
            this["ISN_DOCGROUP"] = (Object)ISN_DOCGROUP;
            this["YEAR_NUMBER"] = (Object)YEAR_NUMBER;
            this["CURRENT_NUMBER"] = (Object)CURRENT_NUMBER;
            this["ISN_NUM_BASE"] = (Object)ISN_NUM_BASE;
        }
        
        public long ISN_DOCGROUP
        {
            get { return (long)(Object)this["ISN_DOCGROUP"]; }
        }
        
        public int YEAR_NUMBER
        {
            get { return (int)(Object)this["YEAR_NUMBER"]; }
        }
        
        public int CURRENT_NUMBER
        {
            get { return (int)(Object)this["CURRENT_NUMBER"]; }
        }
        
        public long ISN_NUM_BASE
        {
            get { return (long)(Object)this["ISN_NUM_BASE"]; }
        }

        
        /// <summary>
        /// Passes the whole key string to the base class unchanged; this class does not parse it
        /// itself.
        /// </summary>
        public PRJ_NUMCREATION_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {          
        }
        
        public PRJ_NUMCREATION_Entity Entity
        {
            get { return (PRJ_NUMCREATION_Entity)LoadEntity<PRJ_NUMCREATION_Entity>(); }
        }
        
    }

    
    [Serializable]
    public class PRJ_NUMCREATION_Entity : CompositePKEntityBase
    {
        public override EntityBaseRef Ref
        {
            // Argument order matches the four-part constructor: group, year, current number,
            // number base.
            get { return new PRJ_NUMCREATION_Ref(ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        [LazyLoadable(typeof(PRJ_NUMCREATION_Entity))]
        private enum Fld
        {
            [DataType(typeof(long), false)]ISN_DOCGROUP = 2,
            [DataType(typeof(int), false)]YEAR_NUMBER,
            [DataType(typeof(int), false)]CURRENT_NUMBER,
            [DataType(typeof(long), false)]ISN_NUM_BASE,
            [DataType(typeof(int), true)]FLAG_MAX,
            [DataType(typeof(string), true)]USER_ID,
            [DataType(typeof(DateTime), true)]LOCK_TIME
        }

        public long ISN_DOCGROUP
        {
            get { return (long)_values[(int)Fld.ISN_DOCGROUP]; }
            set { SetVal((int)Fld.ISN_DOCGROUP, value); }
        }

        public int YEAR_NUMBER
        {
            get { return (int)_values[(int)Fld.YEAR_NUMBER]; }
            set { SetVal((int)Fld.YEAR_NUMBER, value); }
        }

        public int CURRENT_NUMBER
        {
            get { return (int)_values[(int)Fld.CURRENT_NUMBER]; }
            set { SetVal((int)Fld.CURRENT_NUMBER, value); }
        }

        public long ISN_NUM_BASE
        {
            get { return (long)_values[(int)Fld.ISN_NUM_BASE]; }
            set { SetVal((int)Fld.ISN_NUM_BASE, value); }
        }

        public int? FLAG_MAX
        {
            get { return (int?)_values[(int)Fld.FLAG_MAX]; }
            set { SetVal((int)Fld.FLAG_MAX, value); }
        }

        public string USER_ID
        {
            get { return (string)_values[(int)Fld.USER_ID]; }
            set { SetVal((int)Fld.USER_ID, value); }
        }

        public DateTime? LOCK_TIME
        {
            get { return (DateTime?)_values[(int)Fld.LOCK_TIME]; }
            set { SetVal((int)Fld.LOCK_TIME, value); }
        }
    }
}
