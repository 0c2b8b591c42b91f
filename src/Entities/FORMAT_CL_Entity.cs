/*
 * Classifier entry describing a file format, identified by ISN_LCLASSIF through FORMAT_CL_Ref,
 * with no owner. Its own fields occupy slots 8 to 15 of _values. It reinterprets three inherited
 * members: CLASSIF_NAME maps to NOTE, DELETED maps to DEL_COL, and PROTECTED reads a name-keyed
 * value that defaults to zero.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class FORMAT_CL_Ref : EntityLongRef<FORMAT_CL_Entity>
    {
        public FORMAT_CL_Ref(long ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF { get { return base.Value; } }
    }

    [Serializable]
    public class FORMAT_CL_Entity : ClassifEntity
    {
        private new enum Fld
        {
            /// <summary>
            /// The slots run from FORMAT_TNAME at 8 through KIND_ADJ 9, FILE_ADJ 10, FORMAT_GNAME
            /// 11, COLOR 12, COMPR 13 and DEL_COL 14 to PRIORITET 15.
            /// </summary>
            FORMAT_TNAME = 8,
            KIND_ADJ,
            FILE_ADJ,
            FORMAT_GNAME,
            COLOR,
            COMPR,
            DEL_COL,
            PRIORITET
        }

        public override EntityBaseRef Ref { get { return new FORMAT_CL_Ref(ISN_LCLASSIF); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public string FORMAT_TNAME
        {
            get { return (string)_values[(int)Fld.FORMAT_TNAME]; }
            set { SetVal((int)Fld.FORMAT_TNAME, value); }
        }

        public int KIND_ADJ
        {
            get { return (int)_values[(int)Fld.KIND_ADJ]; }
            set { SetVal((int)Fld.KIND_ADJ, value); }
        }

        public string FILE_ADJ
        {
            get { return (string)_values[(int)Fld.FILE_ADJ]; }
            set { SetVal((int)Fld.FILE_ADJ, value); }
        }

        public string FORMAT_GNAME
        {
            get { return (string)_values[(int)Fld.FORMAT_GNAME]; }
            set { SetVal((int)Fld.FORMAT_GNAME, value); }
        }

        public int? COLOR
        {
            get { return (int?)_values[(int)Fld.COLOR]; }
            set { SetVal((int)Fld.COLOR, value); }
        }

        public int? COMPR
        {
            get { return (int?)_values[(int)Fld.COMPR]; }
            set { SetVal((int)Fld.COMPR, value); }
        }

        public int? DEL_COL
        {
            get { return (int?)_values[(int)Fld.DEL_COL]; }
            set { SetVal((int)Fld.DEL_COL, value); }
        }

        public int? PRIORITET
        {
            get { return (int?)_values[(int)Fld.PRIORITET]; }
            set { SetVal((int)Fld.PRIORITET, value); }
        }

        public override int PROTECTED
        {
            // A null value reads as 0 instead of failing the unbox. A stored value must still be a
            // boxed int, because unboxing any other numeric type to int throws
            // InvalidCastException.
            get { return (int)(this["PROTECTED"] ?? 0); }
            set { SetVal("PROTECTED", value); }
        }

        /// <summary>
        /// The generic name is NOTE, not FORMAT_TNAME or FORMAT_GNAME, so classifier code that sets
        /// CLASSIF_NAME changes NOTE.
        /// </summary>
        public override string CLASSIF_NAME
        {
            get { return this.NOTE; }
            set { NOTE = value; }
        }

        public override int DELETED
        {
            // A null DEL_COL reads as 0, and the setter always stores a non-null value; for
            // example, DELETED = 1 leaves DEL_COL at 1.
            get { return this.DEL_COL.GetValueOrDefault(); }
            set { this.DEL_COL = value; }
        }
    }
}
