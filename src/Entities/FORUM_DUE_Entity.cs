/*
 * Link row that attaches a forum theme to a department key; the pair of ISN_FORUM_THEME and
 * DUE_DEP forms the composite key. FORUM_DUE_Ref either stores both parts by name or takes a key
 * string parsed by its base. The entity derives a FORUM_THEME_Ref and a DEPARTMENT_Ref from its
 * own fields and has no owner.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;
    
    [Serializable]
    public class FORUM_DUE_Ref : CompositePKEntityBaseRef
    {
        public FORUM_DUE_Ref(long ISN_FORUM_THEME, string DUE_DEP)
        {
            // These names must match the ones the typed getters below cast back.
            this["ISN_FORUM_THEME"] = ISN_FORUM_THEME;
            this["DUE_DEP"] = DUE_DEP;
        }

        public long ISN_FORUM_THEME { get { return (long)this["ISN_FORUM_THEME"]; } }

        public string DUE_DEP { get { return (string)this["DUE_DEP"]; } }

        public FORUM_DUE_Ref(string compositePrimaryKey) : base(compositePrimaryKey) 
        { }

        public FORUM_DUE_Entity Entity { get { return this.LoadEntity<FORUM_DUE_Entity>(); } }        
    }

    [Serializable]
    public class FORUM_DUE_Entity : CompositePKEntityBase
    {
        private new enum Fld
        {
            ISN_FORUM_THEME = 2,
            DUE_DEP
        }

        public override EntityBaseRef Ref { get { return new FORUM_DUE_Ref(this.ISN_FORUM_THEME, this.DUE_DEP); } }

        public FORUM_THEME_Ref FORUM_THEME_Ref { get { return new FORUM_THEME_Ref(this.ISN_FORUM_THEME); } }

        /// <summary>
        /// Returns null when DUE_DEP is null instead of building a ref around a null key. The theme
        /// ref has no such check because its key is a non-nullable long.
        /// </summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref { get {return this.DUE_DEP != null? new DEPARTMENT_Ref(this.DUE_DEP) : null;} }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public long ISN_FORUM_THEME
        {
            get { return (long)_values[(int)Fld.ISN_FORUM_THEME]; }
            set { SetVal((int)Fld.ISN_FORUM_THEME, value); }
        }

        /// <summary>
        /// Slot 3 is half of the composite key, so changing it changes what Ref and DEPARTMENT_Ref
        /// return.
        /// </summary>
        public string DUE_DEP
        {
            get { return (string)_values[(int)Fld.DUE_DEP]; }
            set { SetVal((int)Fld.DUE_DEP, value); }
        }
    }
}
