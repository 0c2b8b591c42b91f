using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;NTFY_MSG_TEXT&gt;
    /// </summary>
    [Serializable]
    public class NTFY_MSG_TEXT_Ref : EntityLongRef<NTFY_MSG_TEXT_Entity>
    {
        /// <summary>
        /// The single long key ISN_NTFY_MSG_TEXT is stored by the base reference as Value.
        /// </summary>
        public NTFY_MSG_TEXT_Ref(long ISN_NTFY_MSG_TEXT)
            : base(ISN_NTFY_MSG_TEXT) { }

        /// <summary>
        /// ISN_NTFY_MSG_TEXT
        /// </summary>
        public long ISN_NTFY_MSG_TEXT
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;NTFY_MSG_TEXT&gt;
    /// </summary>
    [Serializable]
    public class NTFY_MSG_TEXT_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NTFY_MSG_TEXT_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The reference follows ISN_NTFY_MSG_TEXT and changes when that field is set.
            get { return new NTFY_MSG_TEXT_Ref(ISN_NTFY_MSG_TEXT); }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Message text records have no owner, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// ISN_NTFY_MSG_TEXT
        /// </summary>
        public long ISN_NTFY_MSG_TEXT
        {
            // Slots are numbered from 2 by Fld; reordering the enum shifts every field.
            get { return (long)_values[(int)Fld.ISN_NTFY_MSG_TEXT]; }
            set { SetVal((int)Fld.ISN_NTFY_MSG_TEXT, value); }
        }

        /// <summary>
        /// CODE
        /// </summary>
        public string CODE
        {
            get { return (string)_values[(int)Fld.CODE]; }
            set { SetVal((int)Fld.CODE, value); }
        }

        /// <summary>
        /// MSG_MOMENT
        /// </summary>
        public int MSG_MOMENT
        {
            // MSG_MOMENT is a non-nullable int; a null slot throws on read.
            get { return (int)_values[(int)Fld.MSG_MOMENT]; }
            set { SetVal((int)Fld.MSG_MOMENT, value); }
        }

        /// <summary>
        /// MSG_TEXT
        /// </summary>
        public string MSG_TEXT
        {
            get { return (string)_values[(int)Fld.MSG_TEXT]; }
            set { SetVal((int)Fld.MSG_TEXT, value); }
        }

        /// <summary>
        /// MSG_ADDTEXT
        /// </summary>
        public string MSG_ADDTEXT
        {
            get { return (string)_values[(int)Fld.MSG_ADDTEXT]; }
            set { SetVal((int)Fld.MSG_ADDTEXT, value); }
        }

        /// <summary>
        /// OPERATION_TAGS
        /// </summary>
        public string OPERATION_TAGS
        {
            get { return (string)_values[(int)Fld.OPERATION_TAGS]; }
            set { SetVal((int)Fld.OPERATION_TAGS, value); }
        }

        /// <summary>
        /// EXAMPLE_TEXT
        /// </summary>
        public string EXAMPLE_TEXT
        {
            get { return (string)_values[(int)Fld.EXAMPLE_TEXT]; }
            set { SetVal((int)Fld.EXAMPLE_TEXT, value); }
        }

        /// <summary>
        /// EXAMPLE_ADDTEXT
        /// </summary>
        public string EXAMPLE_ADDTEXT
        {
            get { return (string)_values[(int)Fld.EXAMPLE_ADDTEXT]; }
            set { SetVal((int)Fld.EXAMPLE_ADDTEXT, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// ISN_NTFY_MSG_TEXT
            /// </summary>
            ISN_NTFY_MSG_TEXT = 2,
            /// <summary>
            /// CODE
            /// </summary>
            CODE,
            /// <summary>
            /// MSG_MOMENT
            /// </summary>
            MSG_MOMENT,
            /// <summary>
            /// MSG_TEXT
            /// </summary>
            MSG_TEXT,
            /// <summary>
            /// MSG_ADDTEXT
            /// </summary>
            MSG_ADDTEXT,
            /// <summary>
            /// OPERATION_TAGS
            /// </summary>
            OPERATION_TAGS,
            /// <summary>
            /// EXAMPLE_TEXT
            /// </summary>
            EXAMPLE_TEXT,
            /// <summary>
            /// EXAMPLE_ADDTEXT
            /// </summary>
            EXAMPLE_ADDTEXT,
        }

        #endregion Internal constants
    }
}
