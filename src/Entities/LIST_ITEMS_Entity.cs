/*
 * Models list items whose identity is the pair (ISN_LIST, REF_ISN) rather than a single number.
 * The reference stores both parts under named keys in the composite base and can load its entity.
 * The entity rebuilds that reference from its own two fields and names the containing user list as
 * its owner.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class LIST_ITEMS_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// The names "ISN_LIST" and "REF_ISN" written here are the ones the ISN_LIST and REF_ISN
        /// getters read back, so changing one spelling requires changing the other.
        /// </summary>
        public LIST_ITEMS_Ref(long ISN_LIST, long REF_ISN)
        {
            this["ISN_LIST"] = ISN_LIST;
            this["REF_ISN"] = REF_ISN;
        }

        public long ISN_LIST
        {
            get => (long)this["ISN_LIST"];
        }

        public long REF_ISN
        {
            get => (long)this["REF_ISN"];
        }

        public LIST_ITEMS_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        public LIST_ITEMS_Entity Entity
        {
            // Loading is delegated to the base; the type argument fixes which entity type comes
            // back.
            get => this.LoadEntity<LIST_ITEMS_Entity>();
        }
    }

    [Serializable]
    public class LIST_ITEMS_Entity : CompositePKEntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                // Changing either ISN_LIST or REF_ISN changes the identity this returns.
                return new LIST_ITEMS_Ref(this.ISN_LIST, this.REF_ISN);
            }
        }

        public USER_LISTS_Ref LIST_Ref
        {
            get
            {
                return new USER_LISTS_Ref(this.ISN_LIST);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return LIST_Ref;
            }
        }

        public long ISN_LIST
        {
            get => (long)this._values[(int)Fld.ISN_LIST];
            set => this.SetVal((int)Fld.ISN_LIST, value);
        }

        public long REF_ISN
        {
            get => (long)this._values[(int)Fld.REF_ISN];
            set => this.SetVal((int)Fld.REF_ISN, value);
        }

        public long? WEIGHT
        {
            get => (long?)this._values[(int)Fld.WEIGHT];
            set => this.SetVal((int)Fld.WEIGHT, value);
        }

        public string NOTE
        {
            get => (string)this._values[(int)Fld.NOTE];
            set => this.SetVal((int)Fld.NOTE, value);
        }

        private enum Fld
        {
            ISN_LIST = 2,
            REF_ISN = 3,
            WEIGHT = 4,
            NOTE = 5,
        }
    }
}
