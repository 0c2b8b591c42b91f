/*
 * A message within a forum theme, keyed by ISN_FORUM_MSG through FORUM_MSG_Ref. FORUM_THEME_Ref
 * points to its theme through ISN_FORUM_THEME, while OwnerRef stays null. The text, type, quoted
 * value and author can be set by slot. The insert and update dates have getters only.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class FORUM_MSG_Ref : EntityLongRef<FORUM_MSG_Entity>
    {
        public FORUM_MSG_Ref(long ISN_FORUM_MSG) : base(ISN_FORUM_MSG) { }
        public long ISN_FORUM_MSG { get { return base.Value; } }
    }

    [Serializable]
    public class FORUM_MSG_Entity : EntityBase
    {
        private new enum Fld
        {
            /// <summary>
            /// The slots run from ISN_FORUM_MSG at 2 to UPD_DATE at 9, in the order of this enum.
            /// </summary>
            ISN_FORUM_MSG = 2,
            ISN_FORUM_THEME,
            MSG_TEXT,
            MSG_TYPE,
            MSG_QUOTED,
            INS_WHO,
            INS_DATE,
            UPD_DATE
        }

        public override EntityBaseRef Ref { get { return new FORUM_MSG_Ref(ISN_FORUM_MSG); } }

        /// <summary>
        /// Rebuilt from ISN_FORUM_THEME on every read; this throws while that non-nullable slot is
        /// null.
        /// </summary>
        public FORUM_THEME_Ref FORUM_THEME_Ref { get { return new FORUM_THEME_Ref(ISN_FORUM_THEME); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public long ISN_FORUM_MSG
        {
            get { return (long)_values[(int)Fld.ISN_FORUM_MSG]; }
            set { SetVal((int)Fld.ISN_FORUM_MSG, value); }
        }

        public long ISN_FORUM_THEME
        {
            get { return (long)_values[(int)Fld.ISN_FORUM_THEME]; }
            set { SetVal((int)Fld.ISN_FORUM_THEME, value); }
        }

        public string MSG_TEXT
        {
            get { return (string)_values[(int)Fld.MSG_TEXT]; }
            set { SetVal((int)Fld.MSG_TEXT, value); }
        }

        /// <summary>
        /// The int and long key getters unbox directly, so reading them before a value is set
        /// throws; MSG_QUOTED and INS_WHO are nullable.
        /// </summary>
        public int MSG_TYPE
        {
            get { return (int)_values[(int)Fld.MSG_TYPE]; }
            set { SetVal((int)Fld.MSG_TYPE, value); }
        }

        public int? MSG_QUOTED
        {
            get { return (int?)_values[(int)Fld.MSG_QUOTED]; }
            set { SetVal((int)Fld.MSG_QUOTED, value); }
        }

        /// <summary>
        /// INS_WHO has a setter but INS_DATE and UPD_DATE do not, so this class can assign the
        /// author but never the dates.
        /// </summary>
        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
            set { SetVal((int)Fld.INS_WHO, value); }
        }

        public DateTime? INS_DATE { get { return (DateTime?)_values[(int)Fld.INS_DATE]; } }

        public DateTime? UPD_DATE { get { return (DateTime?)_values[(int)Fld.UPD_DATE]; } }
    }
}
