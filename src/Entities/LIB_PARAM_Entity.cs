/*
 * Defines the library parameter reference and entity, a name/value pair tied to a library by
 * ISN_LIBRARY. OwnerRef returns that library's reference, so each parameter is reported as owned
 * by the library whose key it stores.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class LIB_PARAM_Ref : EntityLongRef<LIB_PARAM_Entity>
    {
        public LIB_PARAM_Ref(long ISN_LIB_PARAM) : base(ISN_LIB_PARAM)
        {
        }

        public long ISN_LIB_PARAM => this.Value;
    }

    [Serializable]
    public class LIB_PARAM_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new LIB_PARAM_Ref(this.ISN_LIB_PARAM);
            }
        }

        public LIB_LIBRARY_Ref LIB_LIBRARY_Ref
        {
            get
            {
                // Always built from the non-nullable ISN_LIBRARY, so OwnerRef, which returns this,
                // is never null either.
                return new LIB_LIBRARY_Ref(this.ISN_LIBRARY);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return this.LIB_LIBRARY_Ref;
            }
        }

        public long ISN_LIB_PARAM
        {
            get => (long)this._values[(int)Fld.ISN_LIB_PARAM];
            private set
            {
            }
        }

        public long ISN_LIBRARY
        {
            get => (long)this._values[(int)Fld.ISN_LIBRARY];
            set => this.SetVal((int)Fld.ISN_LIBRARY, value);
        }

        public string PARAM_NAME
        {
            get => (string)this._values[(int)Fld.PARAM_NAME];
            set => this.SetVal((int)Fld.PARAM_NAME, value);
        }

        /// <summary>
        /// PARAM_NAME and PARAM_VALUE are both strings, so a parameter's value is stored as text
        /// whatever it represents.
        /// </summary>
        public string PARAM_VALUE
        {
            get => (string)this._values[(int)Fld.PARAM_VALUE];
            set => this.SetVal((int)Fld.PARAM_VALUE, value);
        }

        private enum Fld
        {
            ISN_LIB_PARAM = 2,
            ISN_LIBRARY = 3,
            PARAM_NAME = 4,
            PARAM_VALUE = 5,
        }
    }
}
