/*
 * Row keyed by a forum theme number together with a user number, holding the integer
 * READ_MSG_COUNT. FORUM_READ_Ref either stores the two numbers by name or takes a key string
 * parsed by its base. The entity derives a FORUM_THEME_Ref and a USER_CL_Ref from its key fields
 * and has no owner.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class FORUM_READ_Ref : CompositePKEntityBaseRef
    {
        public FORUM_READ_Ref(long ISN_FORUM_THEME, long ISN_USER)
        {
            // These names must match the ones the ISN_FORUM_THEME and ISN_USER getters cast back.
            this["ISN_FORUM_THEME"] = ISN_FORUM_THEME;
            this["ISN_USER"] = ISN_USER;
        }

        public long ISN_FORUM_THEME { get { return (long)this["ISN_FORUM_THEME"]; } }

        public long ISN_USER { get { return (long)this["ISN_USER"]; } }

        public FORUM_READ_Ref(string compositePrimaryKey) : base(compositePrimaryKey) 
        { }

        public FORUM_READ_Entity Entity { get { return this.LoadEntity<FORUM_READ_Entity>(); } }        
    }

    [Serializable]
    public class FORUM_READ_Entity : CompositePKEntityBase
    {
        private new enum Fld
        {
            ISN_FORUM_THEME = 2,
            ISN_USER,
            READ_MSG_COUNT
        }

        public override EntityBaseRef Ref { get { return new FORUM_READ_Ref(this.ISN_FORUM_THEME, this.ISN_USER); } }

        /// <summary>
        /// Both navigation refs are rebuilt from the current key fields on every read, so they
        /// follow any later change to ISN_FORUM_THEME or ISN_USER.
        /// </summary>
        public FORUM_THEME_Ref FORUM_THEME_Ref { get { return new FORUM_THEME_Ref(this.ISN_FORUM_THEME); } }

        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(this.ISN_USER); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public long ISN_FORUM_THEME
        {
            get { return (long)_values[(int)Fld.ISN_FORUM_THEME]; }
            set { SetVal((int)Fld.ISN_FORUM_THEME, value); }
        }

        public long ISN_USER
        {
            get { return (long)_values[(int)Fld.ISN_USER]; }
            set { SetVal((int)Fld.ISN_USER, value); }
        }

        /// <summary>
        /// Non-nullable, so reading it while slot 4 holds null throws on unboxing.
        /// </summary>
        public int READ_MSG_COUNT
        {
            get { return (int)_values[(int)Fld.READ_MSG_COUNT]; }
            set { SetVal((int)Fld.READ_MSG_COUNT, value); }
        }
    }
}
