/*
 * Describes a sign-kind classifier entry keyed by ISN_LCLASSIF. It stores its text in slot 8 and
 * has no owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SIGN_KIND_CL_Ref : EntityLongRef<SIGN_KIND_CL_Entity>
    {
        public SIGN_KIND_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SIGN_KIND_CL_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref
        {
            get { return new SIGN_KIND_CL_Ref(ISN_LCLASSIF); }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// Тип подписи
        /// </summary>
        public string SIGN_TEXT
        {
            get { return (string)_values[(int)Fld.SIGN_TEXT]; }
            set { SetVal((int)Fld.SIGN_TEXT, value); }
        }
        /// <summary>
        /// Примечание
        /// </summary>
        public override string NOTE
        {
            // This override always returns null and has no setter, so any inherited NOTE value is
            // hidden when read through this property.
            get { return null; }
        }

        /// <summary>
        /// Only SIGN_TEXT has a slot here, and numbering starts at 8 as in the other classifier
        /// entities.
        /// </summary>
        private enum Fld
        {
            SIGN_TEXT = 8,
        }
    }
}
