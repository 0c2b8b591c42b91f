using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;NTFY_SYSTEM_PARAMS&gt;
    /// </summary>
    [Serializable]
    public class NTFY_SYSTEM_PARAMS_Ref : EntityStringRef<NTFY_SYSTEM_PARAMS_Entity>
    {
        /// <summary>
        /// The key is the string SERVICE_ID, held by the base reference as Value.
        /// </summary>
        public NTFY_SYSTEM_PARAMS_Ref(string SERVICE_ID)
            : base(SERVICE_ID) { }

        /// <summary>
        /// SERVICE_ID
        /// </summary>
        public string SERVICE_ID
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;NTFY_SYSTEM_PARAMS&gt;
    /// </summary>
    [Serializable]
    public class NTFY_SYSTEM_PARAMS_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NTFY_SYSTEM_PARAMS_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The reference follows SERVICE_ID; a null SERVICE_ID is passed through unchecked.
            get { return new NTFY_SYSTEM_PARAMS_Ref(SERVICE_ID); }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Settings records have no owner, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// SERVICE_ID
        /// </summary>
        public string SERVICE_ID
        {
            get { return (string)_values[(int)Fld.SERVICE_ID]; }
            set { SetVal((int)Fld.SERVICE_ID, value); }
        }

        /// <summary>
        /// SYSTEM_STATE
        /// </summary>
        public int SYSTEM_STATE
        {
            // SYSTEM_STATE is a non-nullable int; a null slot throws on read.
            get { return (int)_values[(int)Fld.SYSTEM_STATE]; }
            set { SetVal((int)Fld.SYSTEM_STATE, value); }
        }

        /// <summary>
        /// MAX_EVENT_COUNT
        /// </summary>
        public int? MAX_EVENT_COUNT
        {
            get { return (int?)_values[(int)Fld.MAX_EVENT_COUNT]; }
            set { SetVal((int)Fld.MAX_EVENT_COUNT, value); }
        }

        /// <summary>
        /// SERVICE_HOST
        /// </summary>
        public string SERVICE_HOST
        {
            get { return (string)_values[(int)Fld.SERVICE_HOST]; }
            set { SetVal((int)Fld.SERVICE_HOST, value); }
        }

        /// <summary>
        /// SERVICE_PORT
        /// </summary>
        public int? SERVICE_PORT
        {
            // SERVICE_PORT and MAX_EVENT_COUNT are nullable and read as null when absent.
            get { return (int?)_values[(int)Fld.SERVICE_PORT]; }
            set { SetVal((int)Fld.SERVICE_PORT, value); }
        }

        /// <summary>
        /// SERVICE_NAME
        /// </summary>
        public string SERVICE_NAME
        {
            get { return (string)_values[(int)Fld.SERVICE_NAME]; }
            set { SetVal((int)Fld.SERVICE_NAME, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// SERVICE_ID
            /// </summary>
            SERVICE_ID = 2,
            /// <summary>
            /// SYSTEM_STATE
            /// </summary>
            SYSTEM_STATE,
            /// <summary>
            /// MAX_EVENT_COUNT
            /// </summary>
            MAX_EVENT_COUNT,
            /// <summary>
            /// SERVICE_HOST
            /// </summary>
            SERVICE_HOST,
            /// <summary>
            /// SERVICE_PORT
            /// </summary>
            SERVICE_PORT,
            /// <summary>
            /// SERVICE_NAME
            /// </summary>
            SERVICE_NAME,
        }

        #endregion Internal constants
    }
}
