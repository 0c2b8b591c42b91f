using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Запись таблицы &lt;MEDO_PARTICIPANT&gt;
    /// </summary>
    [Serializable]
    public class MEDO_PARTICIPANT_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public MEDO_PARTICIPANT_Entity()
            : base() { }

        #endregion

        #region Properties

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The key is ISN_ORGANIZ alone, so the reference is rebuilt from that field on every
            // read and changes whenever ISN_ORGANIZ is set.
            get { return new MEDO_PARTICIPANT_Ref(ISN_ORGANIZ); }
        }

        /// <summary>
        /// Ссылка на запись таблицы &lt;MEDO_NODE_CL&gt;. Узел-корреспондент сервера Гермес
        /// </summary>
        public MEDO_NODE_CL_Ref MAIN_NODE_Ref
        {
            get
            {
                // ISN_MAIN_NODE is nullable; an absent node gives a null reference rather than a
                // reference to zero.
                if (ISN_MAIN_NODE.HasValue) return new MEDO_NODE_CL_Ref(ISN_MAIN_NODE.Value);
                return null;
            }
        }

        /// <summary>
        /// Ссылка на запись таблицы &lt;MEDO_NODE_CL&gt;. Выделенный узел-корреспондент сервера Гермес для обработки подписей
        /// </summary>
        public MEDO_NODE_CL_Ref DSP_NODE_Ref
        {
            get
            {
                // Same rule as the main node: no ISN_DSP_NODE value means no reference.
                if (ISN_DSP_NODE.HasValue) return new MEDO_NODE_CL_Ref(ISN_DSP_NODE.Value);
                return null;
            }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Participant records have no owning record, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// ISN_ORGANIZ
        /// </summary>
        public long ISN_ORGANIZ
        {
            // Field slots are addressed by the Fld enum, which starts at 2; the cast to long fails
            // if the slot holds null or another boxed type.
            get { return (long)_values[(int)Fld.ISN_ORGANIZ]; }
            set { SetVal((int)Fld.ISN_ORGANIZ, value); }
        }

        /// <summary>
        /// GATE
        /// </summary>
        public string GATE
        {
            get { return (string)_values[(int)Fld.GATE]; }
            set { SetVal((int)Fld.GATE, value); }
        }

        /// <summary>
        /// GATE_ID
        /// </summary>
        public string GATE_ID
        {
            get { return (string)_values[(int)Fld.GATE_ID]; }
            set { SetVal((int)Fld.GATE_ID, value); }
        }

        /// <summary>
        /// MSGFORMAT
        /// </summary>
        public string MSGFORMAT
        {
            get { return (string)_values[(int)Fld.MSGFORMAT]; }
            set { SetVal((int)Fld.MSGFORMAT, value); }
        }

        /// <summary>
        /// GATE_OWNER
        /// </summary>
        public int GATE_OWNER
        {
            // Non-nullable int cast: a null in this slot throws on read.
            get { return (int)_values[(int)Fld.GATE_OWNER]; }
            set { SetVal((int)Fld.GATE_OWNER, value); }
        }

        /// <summary>
        /// DUE_ORGANIZ
        /// </summary>
        public string DUE_ORGANIZ
        {
            // DUE_ORGANIZ has no working setter, so the value only comes from what was loaded into
            // the slot.
            get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
            private set { /*не реализовано*/ }
        }

        /// <summary>
        /// ISN_REAL_ORGANIZ
        /// </summary>
        public long? ISN_REAL_ORGANIZ
        {
            get { return (long?)_values[(int)Fld.ISN_REAL_ORGANIZ]; }
            set { SetVal((int)Fld.ISN_REAL_ORGANIZ, value); }
        }

        /// <summary>
        /// DUE_REAL_ORGANIZ
        /// </summary>
        public string DUE_REAL_ORGANIZ
        {
            // Like DUE_ORGANIZ, this value can only be read; the private setter stores nothing.
            get { return (string)_values[(int)Fld.DUE_REAL_ORGANIZ]; }
            private set { /*не реализовано*/ }
        }

        /// <summary>
        /// ISN_MAIN_NODE
        /// </summary>
        public long? ISN_MAIN_NODE
        {
            get { return (long?)_values[(int)Fld.ISN_MAIN_NODE]; }
            set { SetVal((int)Fld.ISN_MAIN_NODE, value); }
        }

        /// <summary>
        /// ISN_DSP_NODE
        /// </summary>
        public long? ISN_DSP_NODE
        {
            get { return (long?)_values[(int)Fld.ISN_DSP_NODE]; }
            set { SetVal((int)Fld.ISN_DSP_NODE, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// ISN_ORGANIZ
            /// </summary>
            ISN_ORGANIZ = 2,
            /// <summary>
            /// GATE
            /// </summary>
            GATE,
            /// <summary>
            /// GATE_ID
            /// </summary>
            GATE_ID,
            /// <summary>
            /// MSGFORMAT
            /// </summary>
            MSGFORMAT,
            /// <summary>
            /// GATE_OWNER
            /// </summary>
            GATE_OWNER,
            /// <summary>
            /// DUE_ORGANIZ
            /// </summary>
            DUE_ORGANIZ,
            /// <summary>
            /// ISN_REAL_ORGANIZ
            /// </summary>
            ISN_REAL_ORGANIZ,
            /// <summary>
            /// DUE_REAL_ORGANIZ
            /// </summary>
            DUE_REAL_ORGANIZ,
            /// <summary>
            /// ISN_MAIN_NODE
            /// </summary>
            ISN_MAIN_NODE,
            /// <summary>
            /// ISN_DSP_NODE
            /// </summary>
            ISN_DSP_NODE,
        }

        #endregion Internal constants
    }
}
