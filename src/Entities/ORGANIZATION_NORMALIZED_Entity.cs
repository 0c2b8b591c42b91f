using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;ORGANIZATION_NORMALIZED&gt;
    /// </summary>
    [Serializable]
    public class ORGANIZATION_NORMALIZED_Ref : EntityDueRef<ORGANIZATION_NORMALIZED_Entity>
    {
        /// <summary>
        /// The key is a DUE string, held by the base DUE reference as Value.
        /// </summary>
        public ORGANIZATION_NORMALIZED_Ref(string DUE_ORGANIZ)
            : base(DUE_ORGANIZ) { }

        /// <summary>
        /// DUE_ORGANIZ
        /// </summary>
        public string DUE_ORGANIZ
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;ORGANIZATION_NORMALIZED&gt;
    /// </summary>
    [Serializable]
    public class ORGANIZATION_NORMALIZED_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ORGANIZATION_NORMALIZED_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The reference is built from DUE_ORGANIZ; a null DUE_ORGANIZ is passed through
            // unchecked.
            get { return new ORGANIZATION_NORMALIZED_Ref(DUE_ORGANIZ); }
        }

        /// <summary>
        /// Ссылка на запись таблицы &lt;ORGANIZ_CL&gt;
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref
        {
            get
            {
                // The same DUE string serves as this record's key and as the link to ORGANIZ_CL.
                if (DUE_ORGANIZ != null) return new ORGANIZ_CL_Ref(DUE_ORGANIZ);
                return null;
            }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Normalized organization records have no owner, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// DUE_ORGANIZ
        /// </summary>
        public string DUE_ORGANIZ
        {
            // DUE_ORGANIZ sits in slot 2, the first Fld value, ahead of ISN_ORGANIZ.
            get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        /// <summary>
        /// ISN_ORGANIZ
        /// </summary>
        public long ISN_ORGANIZ
        {
            // ISN_ORGANIZ is a non-nullable long; a null slot throws on read.
            get { return (long)_values[(int)Fld.ISN_ORGANIZ]; }
            set { SetVal((int)Fld.ISN_ORGANIZ, value); }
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
        /// NAME_FULLTEXT
        /// </summary>
        public string NAME_FULLTEXT
        {
            get { return (string)_values[(int)Fld.NAME_FULLTEXT]; }
            set { SetVal((int)Fld.NAME_FULLTEXT, value); }
        }

        /// <summary>
        /// ORG_TYPE
        /// </summary>
        public string ORG_TYPE
        {
            get { return (string)_values[(int)Fld.ORG_TYPE]; }
            set { SetVal((int)Fld.ORG_TYPE, value); }
        }

        /// <summary>
        /// ORG_DESC
        /// </summary>
        public string ORG_DESC
        {
            get { return (string)_values[(int)Fld.ORG_DESC]; }
            set { SetVal((int)Fld.ORG_DESC, value); }
        }

        /// <summary>
        /// SHORT_NAME
        /// </summary>
        public string SHORT_NAME
        {
            get { return (string)_values[(int)Fld.SHORT_NAME]; }
            set { SetVal((int)Fld.SHORT_NAME, value); }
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
        /// INN
        /// </summary>
        public string INN
        {
            get { return (string)_values[(int)Fld.INN]; }
            set { SetVal((int)Fld.INN, value); }
        }

        /// <summary>
        /// OGRN
        /// </summary>
        public string OGRN
        {
            get { return (string)_values[(int)Fld.OGRN]; }
            set { SetVal((int)Fld.OGRN, value); }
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
        /// IS_DELETED
        /// </summary>
        public int IS_DELETED
        {
            // IS_DELETED and IS_NEW are non-nullable ints; a null slot throws on read.
            get { return (int)_values[(int)Fld.IS_DELETED]; }
            set { SetVal((int)Fld.IS_DELETED, value); }
        }

        /// <summary>
        /// IS_NEW
        /// </summary>
        public int IS_NEW
        {
            get { return (int)_values[(int)Fld.IS_NEW]; }
            set { SetVal((int)Fld.IS_NEW, value); }
        }

        /// <summary>
        /// TIMESTAMP
        /// </summary>
        public DateTime TIMESTAMP
        {
            // TIMESTAMP is a non-nullable DateTime; a null slot throws on read.
            get { return (DateTime)_values[(int)Fld.TIMESTAMP]; }
            set { SetVal((int)Fld.TIMESTAMP, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// DUE_ORGANIZ
            /// </summary>
            DUE_ORGANIZ = 2,
            /// <summary>
            /// ISN_ORGANIZ
            /// </summary>
            ISN_ORGANIZ,
            /// <summary>
            /// NAME
            /// </summary>
            NAME,
            /// <summary>
            /// NAME_FULLTEXT
            /// </summary>
            NAME_FULLTEXT,
            /// <summary>
            /// ORG_TYPE
            /// </summary>
            ORG_TYPE,
            /// <summary>
            /// ORG_DESC
            /// </summary>
            ORG_DESC,
            /// <summary>
            /// SHORT_NAME
            /// </summary>
            SHORT_NAME,
            /// <summary>
            /// EMAIL
            /// </summary>
            EMAIL,
            /// <summary>
            /// INN
            /// </summary>
            INN,
            /// <summary>
            /// OGRN
            /// </summary>
            OGRN,
            /// <summary>
            /// NOTE
            /// </summary>
            NOTE,
            /// <summary>
            /// IS_DELETED
            /// </summary>
            IS_DELETED,
            /// <summary>
            /// IS_NEW
            /// </summary>
            IS_NEW,
            /// <summary>
            /// TIMESTAMP
            /// </summary>
            TIMESTAMP,
        }

        #endregion Internal constants
    }
}
