/*
 * Attaches one classifier tag to an owner record identified by the pair KIND_OWNER and ISN_OWNER,
 * keyed by its own number. CLASSIF_TAG_CL_Ref resolves the tag from ISN_CLASSIF_TAG.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CLASSIF_ITEM_TAG_Ref : EntityLongRef<CLASSIF_ITEM_TAG_Entity>
    {
        public CLASSIF_ITEM_TAG_Ref(long ISN_CLASSIF_ITEM_TAG)
            : base(ISN_CLASSIF_ITEM_TAG)
        {
        }

        public long ISN_CLASSIF_ITEM_TAG => base.Value;
    }

    [Serializable]
    public class CLASSIF_ITEM_TAG_Entity : EntityBase
    {
        public override EntityBaseRef Ref => new CLASSIF_ITEM_TAG_Ref(ISN_CLASSIF_ITEM_TAG);
        public CLASSIF_TAG_CL_Ref CLASSIF_TAG_CL_Ref => new CLASSIF_TAG_CL_Ref(ISN_CLASSIF_TAG);

        /// <summary>
        /// OwnerRef is null, so the owner is available only as the raw KIND_OWNER and ISN_OWNER
        /// numbers.
        /// </summary>
        public override EntityBaseRef OwnerRef => null;

        public long ISN_CLASSIF_ITEM_TAG { get => (long)_values[(int)Fld.ISN_CLASSIF_ITEM_TAG]; set => SetVal((int)Fld.ISN_CLASSIF_ITEM_TAG, value); }
        /// <summary>
        /// KIND_OWNER is a long, so the slot must hold a boxed long; a boxed int makes the getter
        /// throw InvalidCastException.
        /// </summary>
        public long KIND_OWNER { get => (long)_values[(int)Fld.KIND_OWNER]; set => SetVal((int)Fld.KIND_OWNER, value); }
        public long ISN_OWNER { get => (long)_values[(int)Fld.ISN_OWNER]; set => SetVal((int)Fld.ISN_OWNER, value); }
        public long ISN_CLASSIF_TAG { get => (long)_values[(int)Fld.ISN_CLASSIF_TAG]; set => SetVal((int)Fld.ISN_CLASSIF_TAG, value); }

        private enum Fld
        {
            ISN_CLASSIF_ITEM_TAG = 2,
            KIND_OWNER = 3,
            ISN_OWNER = 4,
            ISN_CLASSIF_TAG = 5,
        }
    }
}
