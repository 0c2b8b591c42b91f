/*
 * Defines a folder item entity and its key reference type. PRJ_FOLDER_ITEM_Ref keeps the long key
 * in the base Value and exposes it as ISN_FOLDER_ITEM, and the entity's Ref rebuilds such a
 * reference from its own key on each read. The entity links to a project through PRJ_Ref and to a
 * cabinet through CABINET_Ref. Its OwnerRef is null, so it reports no owner.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Briraria.Delo.Common;

    [Serializable]
    public class PRJ_FOLDER_ITEM_Ref : EntityLongRef<PRJ_FOLDER_ITEM_Entity>
    {
        public PRJ_FOLDER_ITEM_Ref(long ISN_FOLDER_ITEM)
            : base(ISN_FOLDER_ITEM)
        {
        }

        /// <summary>
        /// Returns the same number the constructor passed to the base class.
        /// </summary>
        public long ISN_FOLDER_ITEM
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class PRJ_FOLDER_ITEM_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new PRJ_FOLDER_ITEM_Ref(ISN_FOLDER_ITEM); }
        }

        public PRJ_RC_Ref PRJ_Ref
        {
            get { return new PRJ_RC_Ref(ISN_PRJ); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// Slots run from 2 (ISN_FOLDER_ITEM) to 10 (ISN_PRJ_EXEC). ISN_PRJ_VISA_SIGN and
        /// ISN_PRJ_EXEC are the nullable ISN_ keys, so their properties return null when unset,
        /// while ISN_PRJ, ISN_FOLDER and ISN_CABINET throw when read unset.
        /// </summary>
        [LazyLoadable(typeof(PRJ_FOLDER_ITEM_Entity))]
        private enum Fld
        {
            [DataType(typeof(long), false)] ISN_FOLDER_ITEM = 2,
            [DataType(typeof(long), false)] ISN_PRJ,
            [DataType(typeof(long), true)] ISN_PRJ_VISA_SIGN,
            [DataType(typeof(long), false)] ISN_FOLDER,
            [DataType(typeof(long), false)] ISN_CABINET,
            [DataType(typeof(int), false)] GREEN_FLAG,
            [DataType(typeof(long), true)] INS_WHO,
            [DataType(typeof(DateTime), true)] INS_DATE,
            [DataType(typeof(long), true)] ISN_PRJ_EXEC
        }

        public long ISN_FOLDER_ITEM
        {
            get { return (long)_values[(int)Fld.ISN_FOLDER_ITEM]; }
            set { SetVal((int)Fld.ISN_FOLDER_ITEM, value); }
        }

        public long ISN_PRJ
        {
            get { return (long)_values[(int)Fld.ISN_PRJ]; }
            set { SetVal((int)Fld.ISN_PRJ, value); }
        }

        public long? ISN_PRJ_VISA_SIGN
        {
            get { return (long?)_values[(int)Fld.ISN_PRJ_VISA_SIGN]; }
            set { SetVal((int)Fld.ISN_PRJ_VISA_SIGN, value); }
        }

        public long ISN_FOLDER
        {
            get { return (long)_values[(int)Fld.ISN_FOLDER]; }
            set { SetVal((int)Fld.ISN_FOLDER, value); }
        }

        public long ISN_CABINET
        {
            get { return (long)_values[(int)Fld.ISN_CABINET]; }
            set { SetVal((int)Fld.ISN_CABINET, value); }
        }

        public int GREEN_FLAG
        {
            get { return (int)_values[(int)Fld.GREEN_FLAG]; }
            set { SetVal((int)Fld.GREEN_FLAG, value); }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        /// <summary>
        /// Unlike INS_WHO and INS_DATE, this nullable field has a setter, so it can be set or
        /// cleared with null.
        /// </summary>
        public long? ISN_PRJ_EXEC
        {
            get { return (long?)_values[(int)Fld.ISN_PRJ_EXEC]; }
            set { SetVal((int)Fld.ISN_PRJ_EXEC, value); }
        }

        /// <summary>
        /// Always builds a reference, because ISN_CABINET is non-nullable; it throws instead of
        /// returning null if the slot is empty.
        /// </summary>
        public CABINET_Ref CABINET_Ref
        {
            get { return new CABINET_Ref(ISN_CABINET); }
        }
    }
}
