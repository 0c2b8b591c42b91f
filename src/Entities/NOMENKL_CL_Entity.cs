using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;NOMENKL_CL&gt;
    /// </summary>
    [Serializable]
    public class NOMENKL_CL_Ref : EntityLongRef<NOMENKL_CL_Entity>
    {
        /// <summary>
        /// The key ISN_LCLASSIF is held by the base reference as Value.
        /// </summary>
        public NOMENKL_CL_Ref(long ISN_LCLASSIF)
            : base(ISN_LCLASSIF) { }

        /// <summary>
        /// ISN_LCLASSIF
        /// </summary>
        public long ISN_LCLASSIF
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;NOMENKL_CL&gt;
    /// </summary>
    [Serializable]
    public class NOMENKL_CL_Entity : ClassifEntity
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NOMENKL_CL_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // ISN_LCLASSIF comes from ClassifEntity, which also owns the slots before the first
            // Fld value.
            get { return new NOMENKL_CL_Ref(ISN_LCLASSIF); }
        }

        /// <summary>
        /// Ссылка на запись таблицы &lt;DEPARTMENT&gt;. Подразделение
        /// </summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref
        {
            get
            {
                // A null DUE gives no DEPARTMENT reference; any non-null string, empty included,
                // produces one.
                if (DUE != null) return new DEPARTMENT_Ref(DUE);
                return null;
            }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Case file records have no owner, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// DUE
        /// </summary>
        public string DUE
        {
            // Fld starts at 8 here, not 2, because the lower slots belong to ClassifEntity;
            // renumbering would read the wrong columns.
            get { return (string)_values[(int)Fld.DUE]; }
            set { SetVal((int)Fld.DUE, value); }
        }

        /// <summary>
        /// CLOSED
        /// </summary>
        public int CLOSED
        {
            // CLOSED and YEAR_NUMBER are non-nullable ints; a null slot throws on read.
            get { return (int)_values[(int)Fld.CLOSED]; }
            set { SetVal((int)Fld.CLOSED, value); }
        }

        /// <summary>
        /// YEAR_NUMBER
        /// </summary>
        public int YEAR_NUMBER
        {
            get { return (int)_values[(int)Fld.YEAR_NUMBER]; }
            set { SetVal((int)Fld.YEAR_NUMBER, value); }
        }

        /// <summary>
        /// END_YEAR
        /// </summary>
        public int? END_YEAR
        {
            get { return (int?)_values[(int)Fld.END_YEAR]; }
            set { SetVal((int)Fld.END_YEAR, value); }
        }

        /// <summary>
        /// SECURITY
        /// </summary>
        public string SECURITY
        {
            get { return (string)_values[(int)Fld.SECURITY]; }
            set { SetVal((int)Fld.SECURITY, value); }
        }

        /// <summary>
        /// STORE_TIME
        /// </summary>
        public int? STORE_TIME
        {
            get { return (int?)_values[(int)Fld.STORE_TIME]; }
            set { SetVal((int)Fld.STORE_TIME, value); }
        }

        /// <summary>
        /// SHELF_LIFE
        /// </summary>
        public string SHELF_LIFE
        {
            get { return (string)_values[(int)Fld.SHELF_LIFE]; }
            set { SetVal((int)Fld.SHELF_LIFE, value); }
        }

        /// <summary>
        /// NOM_NUMBER
        /// </summary>
        public string NOM_NUMBER
        {
            get { return (string)_values[(int)Fld.NOM_NUMBER]; }
            set { SetVal((int)Fld.NOM_NUMBER, value); }
        }

        /// <summary>
        /// ARTICLE
        /// </summary>
        public string ARTICLE
        {
            get { return (string)_values[(int)Fld.ARTICLE]; }
            set { SetVal((int)Fld.ARTICLE, value); }
        }

        /// <summary>
        /// CLOSE_WHO
        /// </summary>
        public long? CLOSE_WHO
        {
            // CLOSE_WHO and CLOSE_DATE can only be read; their private setters store nothing.
            get { return (long?)_values[(int)Fld.CLOSE_WHO]; }
            private set { /*не реализовано*/ }
        }

        /// <summary>
        /// CLOSE_DATE
        /// </summary>
        public DateTime? CLOSE_DATE
        {
            get { return (DateTime?)_values[(int)Fld.CLOSE_DATE]; }
            private set { /*не реализовано*/ }
        }

        /// <summary>
        /// DOC_UID
        /// </summary>
        public string DOC_UID
        {
            get { return (string)_values[(int)Fld.DOC_UID]; }
            set { SetVal((int)Fld.DOC_UID, value); }
        }

        /// <summary>
        /// ARCH_DATE
        /// </summary>
        public DateTime? ARCH_DATE
        {
            get { return (DateTime?)_values[(int)Fld.ARCH_DATE]; }
            set { SetVal((int)Fld.ARCH_DATE, value); }
        }

        /// <summary>
        /// ARCH_FLAG
        /// </summary>
        public int? ARCH_FLAG
        {
            get { return (int?)_values[(int)Fld.ARCH_FLAG]; }
            set { SetVal((int)Fld.ARCH_FLAG, value); }
        }

        /// <summary>
        /// E_DOCUMENT
        /// </summary>
        public int E_DOCUMENT
        {
            get { return (int)_values[(int)Fld.E_DOCUMENT]; }
            set { SetVal((int)Fld.E_DOCUMENT, value); }
        }

        /// <summary>
        /// NOM_NUMBER_SORT
        /// </summary>
        public string NOM_NUMBER_SORT
        {
            // NOM_NUMBER_SORT has no setter, so it is only filled from the loaded record.
            get { return (string)_values[(int)Fld.NOM_NUMBER_SORT]; }
        }

        /// <summary>
        /// INS_WHO
        /// </summary>
        public long? INS_WHO
        {
            // INS_WHO through ID_CASE_EXTERNAL have no setters and only reflect loaded values.
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        /// <summary>
        /// INS_DATE
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        /// <summary>
        /// UPD_WHO
        /// </summary>
        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

        /// <summary>
        /// UPD_DATE
        /// </summary>
        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

        /// <summary>
        /// ISN_INVENTORY
        /// </summary>
        public long? ISN_INVENTORY
        {
            get { return (long?)_values[(int)Fld.ISN_INVENTORY]; }
        }

        /// <summary>
        /// ID_CASE_EXTERNAL
        /// </summary>
        public long? ID_CASE_EXTERNAL
        {
            get { return (long?)_values[(int)Fld.ID_CASE_EXTERNAL]; }
        }

        /// <summary>
        /// ORDER_BY_INVENTORY
        /// </summary>
        public int? ORDER_BY_INVENTORY
        {
            // ORDER_BY_INVENTORY is the only field after the read-only group that can be set.
            get { return (int?)_values[(int)Fld.ORDER_BY_INVENTORY]; }
            set { SetVal((int)Fld.ORDER_BY_INVENTORY, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// DUE
            /// </summary>
            DUE = 8,
            /// <summary>
            /// CLOSED
            /// </summary>
            CLOSED,
            /// <summary>
            /// YEAR_NUMBER
            /// </summary>
            YEAR_NUMBER,
            /// <summary>
            /// END_YEAR
            /// </summary>
            END_YEAR,
            /// <summary>
            /// SECURITY
            /// </summary>
            SECURITY,
            /// <summary>
            /// STORE_TIME
            /// </summary>
            STORE_TIME,
            /// <summary>
            /// SHELF_LIFE
            /// </summary>
            SHELF_LIFE,
            /// <summary>
            /// NOM_NUMBER
            /// </summary>
            NOM_NUMBER,
            /// <summary>
            /// ARTICLE
            /// </summary>
            ARTICLE,
            /// <summary>
            /// CLOSE_WHO
            /// </summary>
            CLOSE_WHO,
            /// <summary>
            /// CLOSE_DATE
            /// </summary>
            CLOSE_DATE,
            /// <summary>
            /// DOC_UID
            /// </summary>
            DOC_UID,
            /// <summary>
            /// ARCH_DATE
            /// </summary>
            ARCH_DATE,
            /// <summary>
            /// ARCH_FLAG
            /// </summary>
            ARCH_FLAG,
            /// <summary>
            /// E_DOCUMENT
            /// </summary>
            E_DOCUMENT,
            /// <summary>
            /// NOM_NUMBER_SORT
            /// </summary>
            NOM_NUMBER_SORT,
            /// <summary>
            /// INS_WHO
            /// </summary>
            INS_WHO,
            /// <summary>
            /// INS_DATE
            /// </summary>
            INS_DATE,
            /// <summary>
            /// UPD_WHO
            /// </summary>
            UPD_WHO,
            /// <summary>
            /// UPD_DATE
            /// </summary>
            UPD_DATE,
            /// <summary>
            /// ISN_INVENTORY
            /// </summary>
            ISN_INVENTORY,
            /// <summary>
            /// ID_CASE_EXTERNAL
            /// </summary>
            ID_CASE_EXTERNAL,
            /// <summary>
            /// ORDER_BY_INVENTORY
            /// </summary>
            ORDER_BY_INVENTORY,
        }

        #endregion Internal constants
    }
}
