/*
 * Defines the library reference and entity. The entity has no owner and carries its parameters as
 * a list fetched by name rather than from a numbered slot.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class LIB_LIBRARY_Ref : EntityLongRef<LIB_LIBRARY_Entity>
    {
        public LIB_LIBRARY_Ref(long ISN_LIBRARY) : base(ISN_LIBRARY)
        {
        }

        public long ISN_LIBRARY => this.Value;
    }

    [Serializable]
    public class LIB_LIBRARY_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new LIB_LIBRARY_Ref(this.ISN_LIBRARY);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        public long ISN_LIBRARY
        {
            get => (long)this._values[(int)Fld.ISN_LIBRARY];
            set => this.SetVal((int)Fld.ISN_LIBRARY, value);
        }

        public string NAME
        {
            get => (string)this._values[(int)Fld.NAME];
            set => this.SetVal((int)Fld.NAME, value);
        }

        public string DESCRIPTION
        {
            get => (string)this._values[(int)Fld.DESCRIPTION];
            set => this.SetVal((int)Fld.DESCRIPTION, value);
        }

        public List<LIB_PARAM_Entity> LIB_PARAM_List
        {
            // Reads through the string indexer instead of _values, and the cast yields null if the
            // indexer returns null. There is no setter, so the list object cannot be replaced
            // through this property.
            get => (List<LIB_PARAM_Entity>)this["LIB_PARAM_List"];
        }

        private enum Fld
        {
            /// <summary>
            /// The scalar fields occupy slots 2 to 4.
            /// </summary>
            ISN_LIBRARY = 2,
            NAME = 3,
            DESCRIPTION = 4,
            LIB_PARAM_List = 5,
        }
    }
}
