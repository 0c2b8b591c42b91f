using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на составной ключ таблицы SRCH_GROUP_ITEM
    /// </summary>
    [Serializable()]
    public class SRCH_GROUP_ITEM_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// The key part names here must match the entity's field names, because the getters below
        /// read them back by the same strings.
        /// </summary>
        public SRCH_GROUP_ITEM_Ref(Int64 ISN_GROUP, Int64 ISN_REQUEST)
        {
            // The getters unbox these values to Int64, so the values must stay boxed longs.
            this["ISN_GROUP"] = ISN_GROUP;
            this["ISN_REQUEST"] = ISN_REQUEST;
        }

        /// <summary>
        /// Returns the value as ISN_GROUP type of Int64
        /// </summary>
        public Int64 ISN_GROUP { get { return (Int64)this["ISN_GROUP"]; } }
        /// <summary>
        /// Returns the value as ISN_REQUEST type of Int64
        /// </summary>
        public Int64 ISN_REQUEST { get { return (Int64)this["ISN_REQUEST"]; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="compositePrimaryKey">составной ключ, разделенный символом ","</param>
        public SRCH_GROUP_ITEM_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Returns the instance of SRCH_GROUP_ITEM_Entity object referenced by webReference object
        /// </summary>
        public SRCH_GROUP_ITEM_Entity Entity { get { return LoadEntity<SRCH_GROUP_ITEM_Entity>(); } }

    }

    /// <summary>
    /// Сущность для работы с записями в таблице SRCH_GROUP_ITEM
    /// </summary>
    [Serializable()]
    public class SRCH_GROUP_ITEM_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// Returns the value of ISN_GROUP field
        /// </summary>
        public Int64 ISN_GROUP { get { return (Int64)_values[(int)Fld.ISN_GROUP]; } set { SetVal((int)Fld.ISN_GROUP, value); } }
        /// <summary>
        /// Returns the value of ISN_REQUEST field
        /// </summary>
        public Int64 ISN_REQUEST { get { return (Int64)_values[(int)Fld.ISN_REQUEST]; } set { SetVal((int)Fld.ISN_REQUEST, value); } }
        /// <summary>
        /// Returns the value of WEIGHT field
        /// </summary>
        public Int64? WEIGHT { get { return (Int64?)_values[(int)Fld.WEIGHT]; } set { SetVal((int)Fld.WEIGHT, value); } }

        /// <summary>
        /// Ссылка на родительскую запись в таблице SRCH_GROUP
        /// </summary>
        public SRCH_GROUP_Ref SRCH_GROUP_Ref { get { return new SRCH_GROUP_Ref(ISN_GROUP); } }
        /// <summary>
        /// Ссылка на родительскую запись в таблице SRCH_REQUEST
        /// </summary>
        public SRCH_REQUEST_Ref SRCH_REQUEST_Ref { get { return new SRCH_REQUEST_Ref(ISN_REQUEST); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in SRCH_GROUP_ITEM table
        /// </summary>
        public override EntityBaseRef Ref { get { return new SRCH_GROUP_ITEM_Ref(ISN_GROUP, ISN_REQUEST); } }

        /// <summary>
        /// The group, not the request, owns an item. Each item links one saved request into one
        /// group, and the pair (ISN_GROUP, ISN_REQUEST) is its key.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return this.SRCH_GROUP_Ref; } }

        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots start at 2, in the same way as in the group entity. WEIGHT is nullable here,
            /// so an item may have no ordering weight.
            /// </summary>
            ISN_GROUP = 2,
            ISN_REQUEST,
            WEIGHT
        }
    }
}
