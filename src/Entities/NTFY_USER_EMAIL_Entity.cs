using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;NTFY_USER_EMAIL&gt;
    /// </summary>
    [Serializable]
    public class NTFY_USER_EMAIL_Ref : EntityLongRef<NTFY_USER_EMAIL_Entity>
    {
        /// <summary>
        /// The single long key ISN_NTFY_USER_EMAIL is stored by the base reference as Value.
        /// </summary>
        public NTFY_USER_EMAIL_Ref(long ISN_NTFY_USER_EMAIL)
            : base(ISN_NTFY_USER_EMAIL) { }

        /// <summary>
        /// ISN_NTFY_USER_EMAIL
        /// </summary>
        public long ISN_NTFY_USER_EMAIL
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;NTFY_USER_EMAIL&gt;
    /// </summary>
    [Serializable]
    public class NTFY_USER_EMAIL_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NTFY_USER_EMAIL_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new NTFY_USER_EMAIL_Ref(ISN_NTFY_USER_EMAIL); }
        }

        /// <summary>
        /// Ссылка на запись таблицы &lt;USER_CL&gt;. Пользователь-владелец
        /// </summary>
        public USER_CL_Ref USER_Ref
        {
            // ISN_USER is non-nullable, so this reference is always built, even for a zero value.
            get { return new USER_CL_Ref(ISN_USER); }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Unlike most records here, an e-mail entry is owned by its user, so OwnerRef returns
            // the USER_CL reference.
            get { return USER_Ref; }
        }

        /// <summary>
        /// ISN_NTFY_USER_EMAIL
        /// </summary>
        public long ISN_NTFY_USER_EMAIL
        {
            get { return (long)_values[(int)Fld.ISN_NTFY_USER_EMAIL]; }
            set { SetVal((int)Fld.ISN_NTFY_USER_EMAIL, value); }
        }

        /// <summary>
        /// ISN_USER
        /// </summary>
        public long ISN_USER
        {
            get { return (long)_values[(int)Fld.ISN_USER]; }
            set { SetVal((int)Fld.ISN_USER, value); }
        }

        /// <summary>
        /// EMAIL
        /// </summary>
        public string EMAIL
        {
            get { return (string)_values[(int)Fld.EMAIL]; }
            set { SetVal((int)Fld.EMAIL, value); }
        }

        /// <summary>
        /// IS_ACTIVE
        /// </summary>
        public int IS_ACTIVE
        {
            // IS_ACTIVE is a non-nullable int; a null slot throws on read.
            get { return (int)_values[(int)Fld.IS_ACTIVE]; }
            set { SetVal((int)Fld.IS_ACTIVE, value); }
        }

        /// <summary>
        /// WEIGHT
        /// </summary>
        public long? WEIGHT
        {
            get { return (long?)_values[(int)Fld.WEIGHT]; }
            set { SetVal((int)Fld.WEIGHT, value); }
        }

        /// <summary>
        /// EXCLUDE_OPERATION
        /// </summary>
        public string EXCLUDE_OPERATION
        {
            get { return (string)_values[(int)Fld.EXCLUDE_OPERATION]; }
            set { SetVal((int)Fld.EXCLUDE_OPERATION, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// ISN_NTFY_USER_EMAIL
            /// </summary>
            ISN_NTFY_USER_EMAIL = 2,
            /// <summary>
            /// ISN_USER
            /// </summary>
            ISN_USER,
            /// <summary>
            /// EMAIL
            /// </summary>
            EMAIL,
            /// <summary>
            /// IS_ACTIVE
            /// </summary>
            IS_ACTIVE,
            /// <summary>
            /// WEIGHT
            /// </summary>
            WEIGHT,
            /// <summary>
            /// EXCLUDE_OPERATION
            /// </summary>
            EXCLUDE_OPERATION,
        }

        #endregion Internal constants
    }
}
