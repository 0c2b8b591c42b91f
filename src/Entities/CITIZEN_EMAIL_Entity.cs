/*
 * Stores one e-mail address of a citizen with a note and an order number, keyed by its own number.
 * OwnerRef returns a CITIZEN_Ref built from ISN_CITIZEN, so each address is tied to the citizen
 * that owns it.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CITIZEN_EMAIL_Ref : EntityLongRef<CITIZEN_EMAIL_Entity>
    {
        public CITIZEN_EMAIL_Ref(long ISN_CITIZEN_EMAIL)
            : base(ISN_CITIZEN_EMAIL)
        {
        }

        public long ISN_CITIZEN_EMAIL => base.Value;
    }

    [Serializable]
    public class CITIZEN_EMAIL_Entity : EntityBase
    {
        public override EntityBaseRef Ref => new CITIZEN_EMAIL_Ref(ISN_CITIZEN_EMAIL);
        public CITIZEN_Ref CITIZEN_Ref => new CITIZEN_Ref(ISN_CITIZEN);

        /// <summary>
        /// Returns the same kind of reference as CITIZEN_Ref, built anew on each read from
        /// ISN_CITIZEN, so reassigning ISN_CITIZEN moves the address to another owner.
        /// </summary>
        public override EntityBaseRef OwnerRef => CITIZEN_Ref;

        public long ISN_CITIZEN_EMAIL { get => (long)_values[(int)Fld.ISN_CITIZEN_EMAIL]; set => SetVal((int)Fld.ISN_CITIZEN_EMAIL, value); }
        public long ISN_CITIZEN { get => (long)_values[(int)Fld.ISN_CITIZEN]; set => SetVal((int)Fld.ISN_CITIZEN, value); }
        public string EMAIL { get => (string)_values[(int)Fld.EMAIL]; set => SetVal((int)Fld.EMAIL, value); }
        public string NOTE { get => (string)_values[(int)Fld.NOTE]; set => SetVal((int)Fld.NOTE, value); }
        /// <summary>
        /// Non-nullable int: the slot must hold a boxed int, or the getter throws.
        /// </summary>
        public int ORDERNUM { get => (int)_values[(int)Fld.ORDERNUM]; set => SetVal((int)Fld.ORDERNUM, value); }

        private enum Fld
        {
            ISN_CITIZEN_EMAIL = 2,
            ISN_CITIZEN = 3,
            EMAIL = 4,
            NOTE = 5,
            ORDERNUM = 6,
        }
    }
}
