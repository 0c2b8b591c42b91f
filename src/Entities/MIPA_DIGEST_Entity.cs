using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;MIPA_DIGEST&gt;
    /// </summary>
    [Serializable]
    public class MIPA_DIGEST_Ref : EntityLongRef<MIPA_DIGEST_Entity>
    {
        /// <summary>
        /// The single long key is passed to the base reference, which holds it as Value.
        /// </summary>
        public MIPA_DIGEST_Ref(long ID)
            : base(ID) { }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;MIPA_DIGEST&gt;
    /// </summary>
    [Serializable]
    public class MIPA_DIGEST_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public MIPA_DIGEST_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The reference is built from ID on each read, so changing ID changes the reference.
            get { return new MIPA_DIGEST_Ref(ID); }
        }

        /// <summary>
        /// Ссылка на запись таблицы &lt;DEPARTMENT&gt;. Главный доверитель
        /// </summary>
        public DEPARTMENT_Ref PERSON_Ref
        {
            get
            {
                // A null DUE_PERSON gives no DEPARTMENT reference; an empty string still produces
                // one.
                if (DUE_PERSON != null) return new DEPARTMENT_Ref(DUE_PERSON);
                return null;
            }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Digest records have no owner, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            // Slots are numbered from 2 by Fld; the field order in the enum must match the slot
            // layout.
            get { return (long)_values[(int)Fld.ID]; }
            set { SetVal((int)Fld.ID, value); }
        }

        /// <summary>
        /// MIPA_POINT
        /// </summary>
        public string MIPA_POINT
        {
            get { return (string)_values[(int)Fld.MIPA_POINT]; }
            set { SetVal((int)Fld.MIPA_POINT, value); }
        }

        /// <summary>
        /// MIPA_ID
        /// </summary>
        public string MIPA_ID
        {
            get { return (string)_values[(int)Fld.MIPA_ID]; }
            set { SetVal((int)Fld.MIPA_ID, value); }
        }

        /// <summary>
        /// CREATED_AT
        /// </summary>
        public DateTime CREATED_AT
        {
            // CREATED_AT is a non-nullable DateTime; a null slot throws when the cast unboxes it.
            get { return (DateTime)_values[(int)Fld.CREATED_AT]; }
            set { SetVal((int)Fld.CREATED_AT, value); }
        }

        /// <summary>
        /// REVOKED_AT
        /// </summary>
        public DateTime? REVOKED_AT
        {
            // REVOKED_AT is nullable, so a missing value reads as null rather than throwing.
            get { return (DateTime?)_values[(int)Fld.REVOKED_AT]; }
            set { SetVal((int)Fld.REVOKED_AT, value); }
        }

        /// <summary>
        /// PRINCIPAL_NAME
        /// </summary>
        public string PRINCIPAL_NAME
        {
            get { return (string)_values[(int)Fld.PRINCIPAL_NAME]; }
            set { SetVal((int)Fld.PRINCIPAL_NAME, value); }
        }

        /// <summary>
        /// PRINCIPAL_ORG
        /// </summary>
        public string PRINCIPAL_ORG
        {
            get { return (string)_values[(int)Fld.PRINCIPAL_ORG]; }
            set { SetVal((int)Fld.PRINCIPAL_ORG, value); }
        }

        /// <summary>
        /// DELEGATE_NAME
        /// </summary>
        public string DELEGATE_NAME
        {
            get { return (string)_values[(int)Fld.DELEGATE_NAME]; }
            set { SetVal((int)Fld.DELEGATE_NAME, value); }
        }

        /// <summary>
        /// DELEGATE_POST
        /// </summary>
        public string DELEGATE_POST
        {
            get { return (string)_values[(int)Fld.DELEGATE_POST]; }
            set { SetVal((int)Fld.DELEGATE_POST, value); }
        }

        /// <summary>
        /// VALID_FROM
        /// </summary>
        public DateTime VALID_FROM
        {
            // VALID_FROM and VALID_TO are non-nullable; the code does not check that VALID_FROM
            // comes before VALID_TO.
            get { return (DateTime)_values[(int)Fld.VALID_FROM]; }
            set { SetVal((int)Fld.VALID_FROM, value); }
        }

        /// <summary>
        /// VALID_TO
        /// </summary>
        public DateTime VALID_TO
        {
            get { return (DateTime)_values[(int)Fld.VALID_TO]; }
            set { SetVal((int)Fld.VALID_TO, value); }
        }

        /// <summary>
        /// AUTHORITY_CODES
        /// </summary>
        public string AUTHORITY_CODES
        {
            get { return (string)_values[(int)Fld.AUTHORITY_CODES]; }
            set { SetVal((int)Fld.AUTHORITY_CODES, value); }
        }

        /// <summary>
        /// AUTHORITY_TEXT
        /// </summary>
        public string AUTHORITY_TEXT
        {
            get { return (string)_values[(int)Fld.AUTHORITY_TEXT]; }
            set { SetVal((int)Fld.AUTHORITY_TEXT, value); }
        }

        /// <summary>
        /// DUE_PERSON
        /// </summary>
        public string DUE_PERSON
        {
            // DUE_PERSON is also the source of PERSON_Ref, so setting it changes that reference.
            get { return (string)_values[(int)Fld.DUE_PERSON]; }
            set { SetVal((int)Fld.DUE_PERSON, value); }
        }

        /// <summary>
        /// DELEGATE_INN
        /// </summary>
        public string DELEGATE_INN
        {
            get { return (string)_values[(int)Fld.DELEGATE_INN]; }
            set { SetVal((int)Fld.DELEGATE_INN, value); }
        }

        /// <summary>
        /// PRINCIPAL_INN
        /// </summary>
        public string PRINCIPAL_INN
        {
            get { return (string)_values[(int)Fld.PRINCIPAL_INN]; }
            set { SetVal((int)Fld.PRINCIPAL_INN, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// ID
            /// </summary>
            ID = 2,
            /// <summary>
            /// MIPA_POINT
            /// </summary>
            MIPA_POINT,
            /// <summary>
            /// MIPA_ID
            /// </summary>
            MIPA_ID,
            /// <summary>
            /// CREATED_AT
            /// </summary>
            CREATED_AT,
            /// <summary>
            /// REVOKED_AT
            /// </summary>
            REVOKED_AT,
            /// <summary>
            /// PRINCIPAL_NAME
            /// </summary>
            PRINCIPAL_NAME,
            /// <summary>
            /// PRINCIPAL_ORG
            /// </summary>
            PRINCIPAL_ORG,
            /// <summary>
            /// DELEGATE_NAME
            /// </summary>
            DELEGATE_NAME,
            /// <summary>
            /// DELEGATE_POST
            /// </summary>
            DELEGATE_POST,
            /// <summary>
            /// VALID_FROM
            /// </summary>
            VALID_FROM,
            /// <summary>
            /// VALID_TO
            /// </summary>
            VALID_TO,
            /// <summary>
            /// AUTHORITY_CODES
            /// </summary>
            AUTHORITY_CODES,
            /// <summary>
            /// AUTHORITY_TEXT
            /// </summary>
            AUTHORITY_TEXT,
            /// <summary>
            /// DUE_PERSON
            /// </summary>
            DUE_PERSON,
            /// <summary>
            /// DELEGATE_INN
            /// </summary>
            DELEGATE_INN,
            /// <summary>
            /// PRINCIPAL_INN
            /// </summary>
            PRINCIPAL_INN,
        }

        #endregion Internal constants
    }
}
