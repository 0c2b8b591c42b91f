/*
 * Holds name, e-mail, phone, INN and SNILS strings for one citizen, with deleted and new flags and
 * a timestamp, keyed by ISN_CITIZEN. Its Ref and CITIZEN_Ref wrap that same number, so the two
 * references differ only in the entity type they resolve to. Values sit in the _values slot array
 * at the indexes given by Fld and are written through SetVal.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CITIZEN_NORMALIZED_Ref : EntityLongRef<CITIZEN_NORMALIZED_Entity>
    {
        public CITIZEN_NORMALIZED_Ref(long ISN_CITIZEN)
            : base(ISN_CITIZEN)
        {
        }

        public long ISN_CITIZEN => base.Value;
    }

    [Serializable]
    public class CITIZEN_NORMALIZED_Entity : EntityBase
    {
        public override EntityBaseRef Ref => new CITIZEN_NORMALIZED_Ref(ISN_CITIZEN);
        public CITIZEN_Ref CITIZEN_Ref => new CITIZEN_Ref(ISN_CITIZEN);

        /// <summary>
        /// No owner is set, even though CITIZEN_Ref points to the citizen with the same number.
        /// </summary>
        public override EntityBaseRef OwnerRef => null;

        public long ISN_CITIZEN { get => (long)_values[(int)Fld.ISN_CITIZEN]; set => SetVal((int)Fld.ISN_CITIZEN, value); }
        public string NAME { get => (string)_values[(int)Fld.NAME]; set => SetVal((int)Fld.NAME, value); }
        public string E_MAIL { get => (string)_values[(int)Fld.E_MAIL]; set => SetVal((int)Fld.E_MAIL, value); }
        public string PHONE { get => (string)_values[(int)Fld.PHONE]; set => SetVal((int)Fld.PHONE, value); }
        public string INN { get => (string)_values[(int)Fld.INN]; set => SetVal((int)Fld.INN, value); }
        public string SNILS { get => (string)_values[(int)Fld.SNILS]; set => SetVal((int)Fld.SNILS, value); }
        /// <summary>
        /// IS_DELETED, IS_NEW and TIMESTAMP are non-nullable, so their getters throw on a null slot
        /// or a boxed value of another type.
        /// </summary>
        public int IS_DELETED { get => (int)_values[(int)Fld.IS_DELETED]; set => SetVal((int)Fld.IS_DELETED, value); }
        public int IS_NEW { get => (int)_values[(int)Fld.IS_NEW]; set => SetVal((int)Fld.IS_NEW, value); }
        public DateTime TIMESTAMP { get => (DateTime)_values[(int)Fld.TIMESTAMP]; set => SetVal((int)Fld.TIMESTAMP, value); }

        /// <summary>
        /// Has an empty body, so the only work done is the implicit call to the base parameterless
        /// constructor.
        /// </summary>
        public CITIZEN_NORMALIZED_Entity()
        {
        }

        private enum Fld
        {
            ISN_CITIZEN = 2,
            NAME = 3,
            E_MAIL = 4,
            PHONE = 5,
            INN = 6,
            SNILS = 7,
            IS_DELETED = 8,
            IS_NEW = 9,
            TIMESTAMP = 10,
        }
    }
}
