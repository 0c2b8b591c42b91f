/*
 * Forum theme header keyed by ISN_FORUM_THEME through FORUM_THEME_Ref. The message,
 * department-link and read-counter entities in this document all build their FORUM_THEME_Ref from
 * that same number. It stores a name, an owner given as a number plus a kind code, a common flag
 * and a message count. The insert stamps and last-message-update stamps have getters only.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class FORUM_THEME_Ref : EntityLongRef<FORUM_THEME_Entity>
    {
        public FORUM_THEME_Ref(long ISN_FORUM_THEME) : base(ISN_FORUM_THEME) { }
        public long ISN_FORUM_THEME { get { return base.Value; } }
    }

    [Serializable]
    public class FORUM_THEME_Entity : EntityBase
    {
        private new enum Fld
        {
            /// <summary>
            /// The slots run from ISN_FORUM_THEME at 2 to MSG_UPD_DATE at 11, in the order of this
            /// enum.
            /// </summary>
            ISN_FORUM_THEME = 2,
            THEME_NAME,
            ISN_OWNER,
            KIND_OWNER,
            IS_COMMON,
            MSG_COUNT,
            INS_WHO,
            INS_DATE,
            MSG_UPD_WHO,
            MSG_UPD_DATE
        }

        public override EntityBaseRef Ref { get { return new FORUM_THEME_Ref(ISN_FORUM_THEME); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public long ISN_FORUM_THEME
        {
            get { return (long)_values[(int)Fld.ISN_FORUM_THEME]; }
            set { SetVal((int)Fld.ISN_FORUM_THEME, value); }
        }

        public string THEME_NAME
        {
            get { return (string)_values[(int)Fld.THEME_NAME]; }
            set { SetVal((int)Fld.THEME_NAME, value); }
        }

        /// <summary>
        /// No typed ref is derived from ISN_OWNER here, so read it together with KIND_OWNER.
        /// </summary>
        public long ISN_OWNER
        {
            get { return (long)_values[(int)Fld.ISN_OWNER]; }
            set { SetVal((int)Fld.ISN_OWNER, value); }
        }

        public int KIND_OWNER
        {
            get { return (int)_values[(int)Fld.KIND_OWNER]; }
            set { SetVal((int)Fld.KIND_OWNER, value); }
        }

        public int IS_COMMON
        {
            get { return (int)_values[(int)Fld.IS_COMMON]; }
            set { SetVal((int)Fld.IS_COMMON, value); }
        }

        /// <summary>
        /// A plain stored value, kept apart from FORUM_MSG rows and from FORUM_READ.READ_MSG_COUNT
        /// by anything in this class.
        /// </summary>
        public int MSG_COUNT
        {
            get { return (int)_values[(int)Fld.MSG_COUNT]; }
            set { SetVal((int)Fld.MSG_COUNT, value); }
        }

        /// <summary>
        /// These getters are read-only. MSG_UPD_WHO casts to int? while INS_WHO casts to long?, and
        /// each cast must match the boxed type in its slot.
        /// </summary>
        public long? INS_WHO { get { return (long?)_values[(int)Fld.INS_WHO]; } }

        public DateTime? INS_DATE { get { return (DateTime?)_values[(int)Fld.INS_DATE]; } }

        public int? MSG_UPD_WHO { get { return (int?)_values[(int)Fld.MSG_UPD_WHO]; } }

        public DateTime? MSG_UPD_DATE { get { return (DateTime?)_values[(int)Fld.MSG_UPD_DATE]; } }
    }
}
