using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;NTFY_OPERATION&gt;
    /// </summary>
    [Serializable]
    public class NTFY_OPERATION_Ref : EntityStringRef<NTFY_OPERATION_Entity>
    {
        /// <summary>
        /// The key is a string code, held by the base string reference as Value.
        /// </summary>
        public NTFY_OPERATION_Ref(string CODE)
            : base(CODE) { }

        /// <summary>
        /// CODE
        /// </summary>
        public string CODE
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;NTFY_OPERATION&gt;
    /// </summary>
    [Serializable]
    public class NTFY_OPERATION_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NTFY_OPERATION_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The reference is built from CODE as read; a null CODE is passed through unchecked.
            get { return new NTFY_OPERATION_Ref(CODE); }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Operation records have no owner, so OwnerRef is always null.
            get { return null; }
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
        /// NAME
        /// </summary>
        public string NAME
        {
            get { return (string)_values[(int)Fld.NAME]; }
            set { SetVal((int)Fld.NAME, value); }
        }

        /// <summary>
        /// KIND
        /// </summary>
        public int KIND
        {
            // KIND is a non-nullable int; a null slot throws on read.
            get { return (int)_values[(int)Fld.KIND]; }
            set { SetVal((int)Fld.KIND, value); }
        }

        /// <summary>
        /// MSG_HEADER
        /// </summary>
        public string MSG_HEADER
        {
            get { return (string)_values[(int)Fld.MSG_HEADER]; }
            set { SetVal((int)Fld.MSG_HEADER, value); }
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
        /// MSG_EXTEND_TEXT
        /// </summary>
        public string MSG_EXTEND_TEXT
        {
            get { return (string)_values[(int)Fld.MSG_EXTEND_TEXT]; }
            set { SetVal((int)Fld.MSG_EXTEND_TEXT, value); }
        }

        /// <summary>
        /// MSG_EXTEND_TEXT2
        /// </summary>
        public string MSG_EXTEND_TEXT2
        {
            get { return (string)_values[(int)Fld.MSG_EXTEND_TEXT2]; }
            set { SetVal((int)Fld.MSG_EXTEND_TEXT2, value); }
        }

        /// <summary>
        /// NOTE
        /// </summary>
        public string NOTE
        {
            get { return (string)_values[(int)Fld.NOTE]; }
            set { SetVal((int)Fld.NOTE, value); }
        }

        /// <summary>
        /// PARENT_CODE
        /// </summary>
        public string PARENT_CODE
        {
            // PARENT_CODE is kept as a plain string; no reference object is built from it.
            get { return (string)_values[(int)Fld.PARENT_CODE]; }
            set { SetVal((int)Fld.PARENT_CODE, value); }
        }

        /// <summary>
        /// LAYER
        /// </summary>
        public int? LAYER
        {
            // LAYER is nullable, so a missing value reads as null.
            get { return (int?)_values[(int)Fld.LAYER]; }
            set { SetVal((int)Fld.LAYER, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// CODE
            /// </summary>
            CODE = 2,
            /// <summary>
            /// NAME
            /// </summary>
            NAME,
            /// <summary>
            /// KIND
            /// </summary>
            KIND,
            /// <summary>
            /// MSG_HEADER
            /// </summary>
            MSG_HEADER,
            /// <summary>
            /// MSG_TEXT
            /// </summary>
            MSG_TEXT,
            /// <summary>
            /// MSG_EXTEND_TEXT
            /// </summary>
            MSG_EXTEND_TEXT,
            /// <summary>
            /// MSG_EXTEND_TEXT2
            /// </summary>
            MSG_EXTEND_TEXT2,
            /// <summary>
            /// NOTE
            /// </summary>
            NOTE,
            /// <summary>
            /// PARENT_CODE
            /// </summary>
            PARENT_CODE,
            /// <summary>
            /// LAYER
            /// </summary>
            LAYER,
        }

        #endregion Internal constants
    }
}
