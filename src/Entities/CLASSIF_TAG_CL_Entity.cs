/*
 * Describes a tag that CLASSIF_ITEM_TAG_Entity rows point to: the classifier it belongs to, a
 * name, a color string, an order number and a deleted flag, keyed by ISN_CLASSIF_TAG. Each
 * property reads its slot in _values by the Fld index and writes through SetVal.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CLASSIF_TAG_CL_Ref : EntityLongRef<CLASSIF_TAG_CL_Entity>
    {
        public CLASSIF_TAG_CL_Ref(long ISN_CLASSIF_TAG)
            : base(ISN_CLASSIF_TAG)
        {
        }

        public long ISN_CLASSIF_TAG => base.Value;
    }

    [Serializable]
    public class CLASSIF_TAG_CL_Entity : EntityBase
    {
        public override EntityBaseRef Ref => new CLASSIF_TAG_CL_Ref(ISN_CLASSIF_TAG);
        public override EntityBaseRef OwnerRef => null;

        public long ISN_CLASSIF_TAG { get => (long)_values[(int)Fld.ISN_CLASSIF_TAG]; set => SetVal((int)Fld.ISN_CLASSIF_TAG, value); }
        public long CLASSIF_ID { get => (long)_values[(int)Fld.CLASSIF_ID]; set => SetVal((int)Fld.CLASSIF_ID, value); }
        public string NAME { get => (string)_values[(int)Fld.NAME]; set => SetVal((int)Fld.NAME, value); }
        public string COLOR { get => (string)_values[(int)Fld.COLOR]; set => SetVal((int)Fld.COLOR, value); }
        /// <summary>
        /// ORDERNUM is a long here, unlike the int ORDERNUM of CITIZEN_EMAIL_Entity, so this slot
        /// must hold a boxed long.
        /// </summary>
        public long ORDERNUM { get => (long)_values[(int)Fld.ORDERNUM]; set => SetVal((int)Fld.ORDERNUM, value); }
        /// <summary>
        /// DELETED is a non-nullable int, so a null slot makes the getter throw.
        /// </summary>
        public int DELETED { get => (int)_values[(int)Fld.DELETED]; set => SetVal((int)Fld.DELETED, value); }

        private enum Fld
        {
            ISN_CLASSIF_TAG = 2,
            CLASSIF_ID = 3,
            NAME = 4,
            COLOR = 5,
            ORDERNUM = 6,
            DELETED = 7,
        }
    }
}
