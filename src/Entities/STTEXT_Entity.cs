using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на основную сущность таблицы STTEXT
    /// </summary>
    [Serializable()]
    public class STTEXT_Ref : EntityLongRef<STTEXT_Entity>
    {
        /// <summary>
        /// The reference wraps only the numeric text key.
        /// </summary>
        public STTEXT_Ref(Int64 ISN_STTEXT) : base(ISN_STTEXT) { }

        /// <summary>
        /// Returns the value of ISN_STTEXT field
        /// </summary>
        public Int64 ISN_STTEXT { get { return base.Value; } }
    }
    /// <summary>
    /// Эта есть основная сущность для одноименной таблицы БД
    /// Category: Entities
    /// </summary>
    [Serializable()]
    public class STTEXT_Entity : EntityBase
    {        
        
        /// <summary>
        /// Returns the value of ISN_STTEXT field
        /// </summary>
        public Int64 ISN_STTEXT { get { return (Int64)_values[(int)Fld.ISN_STTEXT]; } set { SetVal((int)Fld.ISN_STTEXT, value); } }
        /// <summary>
        /// Returns the value of ISN_STTEXT_LIST field
        /// </summary>
        public Int64 ISN_STTEXT_LIST { get { return (Int64)_values[(int)Fld.ISN_STTEXT_LIST]; } set { SetVal((int)Fld.ISN_STTEXT_LIST, value); } }
        /// <summary>
        /// Returns the value of CODE field
        /// </summary>
        public String CODE { get { return (String)_values[(int)Fld.CODE]; } set { SetVal((int)Fld.CODE, value); } }
        /// <summary>
        /// Returns the value of STTEXT field
        /// </summary>
        public String STTEXT { get { return (String)_values[(int)Fld.STTEXT]; } set { SetVal((int)Fld.STTEXT, value); } }
        /// <summary>
        /// Returns the value of WEIGHT field
        /// </summary>
        public Int64? WEIGHT { get { return (Int64?)_values[(int)Fld.WEIGHT]; } set { SetVal((int)Fld.WEIGHT, value); } }

        /// <summary>
        /// Returns the value of ST_TEXT field
        /// </summary>
        public string ST_TEXT { get { return (string)this["STTEXT"]; } set { SetVal("STTEXT", value); } }

        /// <summary>
        /// The parent list reference is always built, because ISN_STTEXT_LIST is non-nullable.
        /// </summary>
        public STTEXT_LIST_Ref STTEXT_LIST_Ref { get { return new STTEXT_LIST_Ref(ISN_STTEXT_LIST); } }

        /// <summary>
        /// Describes an object reference to the entity record stored in STTEXT table
        /// </summary>
        public override EntityBaseRef Ref { get { return new STTEXT_Ref(ISN_STTEXT); } }

        /// <summary>
        /// Each text entry is owned by its list, not by a user.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return this.STTEXT_LIST_Ref; } }
        /// <summary>
        /// The list of possible entity's fields 
        /// </summary>
        enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 6. ST_TEXT has no slot of its own: it reads and writes the
            /// STTEXT column by name, so both properties share one value.
            /// </summary>
            ISN_STTEXT = 2,
            ISN_STTEXT_LIST,
            CODE,
            STTEXT,
            WEIGHT
        }
    }
}
