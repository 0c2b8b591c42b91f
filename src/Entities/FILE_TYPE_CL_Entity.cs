/*
 * Classifier entry for file types with two fields of its own, UNIQUE_FLAG and TAG, stored at slots
 * 8 and 9 of _values. FILE_TYPE_CL_Ref identifies it by ISN_LCLASSIF, and it has no owner.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class FILE_TYPE_CL_Ref : EntityLongRef<FILE_TYPE_CL_Entity>
    {
        public FILE_TYPE_CL_Ref(long ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF { get { return base.Value; } }
    }

    [Serializable]
    public class FILE_TYPE_CL_Entity : ClassifEntity
    {
        private new enum Fld
        {
            UNIQUE_FLAG = 8,
            TAG
        }

        public override EntityBaseRef Ref { get { return new FILE_TYPE_CL_Ref(ISN_LCLASSIF); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// Non-nullable int, so reading it while slot 8 holds null throws on unboxing.
        /// </summary>
        public int UNIQUE_FLAG
        {
            get { return (int)_values[(int)Fld.UNIQUE_FLAG]; }
            set { SetVal((int)Fld.UNIQUE_FLAG, value); }
        }

        public string TAG
        {
            get { return (string)_values[(int)Fld.TAG]; }
            set { SetVal((int)Fld.TAG, value); }
        }
    }
}
