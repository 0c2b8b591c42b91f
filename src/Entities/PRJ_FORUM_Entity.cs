/*
 * Defines a forum entry entity for a project and the reference type keyed by ISN_PRJ_FORUM. Values
 * live in _values slots named by Fld, from 2 for ISN_PRJ_FORUM to 8 for INS_WHO. The two text
 * fields and the audit fields are nullable. OwnerRef returns PRJ_Ref, so each entry is reported as
 * owned by the project whose key is stored in ISN_PRJ.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Briraria.Delo.Common;

    [Serializable]
    public class PRJ_FORUM_Ref : EntityLongRef<PRJ_FORUM_Entity>
    {
        public PRJ_FORUM_Ref(long ISN_PRJ_FORUM)
            : base(ISN_PRJ_FORUM)
        {
        }

        public long ISN_PRJ_FORUM
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class PRJ_FORUM_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new PRJ_FORUM_Ref(ISN_PRJ_FORUM); }
        }

        /// <summary>
        /// Built anew on each read from ISN_PRJ, so it never returns null.
        /// </summary>
        public PRJ_RC_Ref PRJ_Ref
        {
            get { return new PRJ_RC_Ref(ISN_PRJ); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return PRJ_Ref; }
        }

        [LazyLoadable(typeof(PRJ_FORUM_Entity))]
        private enum Fld
        {
            [DataType(typeof(long), false)] ISN_PRJ_FORUM = 2,
            [DataType(typeof(long), false)] ISN_PRJ,
            [DataType(typeof(string), true)] THEME_TEXT,
            [DataType(typeof(string), true)] FORUM_TEXT,
            [DataType(typeof(DateTime), true)] INS_DATE,
            [DataType(typeof(DateTime), true)] UPD_DATE,
            [DataType(typeof(long), true)] INS_WHO
        }

        public long ISN_PRJ_FORUM
        {
            get { return (long)_values[(int)Fld.ISN_PRJ_FORUM]; }
            set { SetVal((int)Fld.ISN_PRJ_FORUM, value); }
        }

        public long ISN_PRJ
        {
            get { return (long)_values[(int)Fld.ISN_PRJ]; }
            set { SetVal((int)Fld.ISN_PRJ, value); }
        }

        /// <summary>
        /// Either text may be null, and nothing here checks its length or content.
        /// </summary>
        public string THEME_TEXT
        {
            get { return (string)_values[(int)Fld.THEME_TEXT]; }
            set { SetVal((int)Fld.THEME_TEXT, value); }
        }

        public string FORUM_TEXT
        {
            get { return (string)_values[(int)Fld.FORUM_TEXT]; }
            set { SetVal((int)Fld.FORUM_TEXT, value); }
        }

        /// <summary>
        /// INS_DATE, UPD_DATE and INS_WHO are read-only here and return null while unset.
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
    }
}
