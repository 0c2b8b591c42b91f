using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Составная ссылка на запись таблицы &lt;NUMCREATION&gt;
    /// </summary>
    [Serializable]
    public class NUMCREATION_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// The four key parts are stored by name; the getters below read them back with the same
        /// names and types.
        /// </summary>
        public NUMCREATION_Ref(long ISN_DOCGROUP, int YEAR_NUMBER, int CURRENT_NUMBER, long ISN_NUM_BASE)
        {
            // Первичный ключ состоит из полей
            //      \ISN_DOCGROUP\
            //      \YEAR_NUMBER\
            //      \CURRENT_NUMBER\
            //      \ISN_NUM_BASE\
            this["ISN_DOCGROUP"] = ISN_DOCGROUP;
            // The values keep their declared types, int or long, and the getters cast back to
            // exactly those types.
            this["YEAR_NUMBER"] = YEAR_NUMBER;
            this["CURRENT_NUMBER"] = CURRENT_NUMBER;
            this["ISN_NUM_BASE"] = ISN_NUM_BASE;
        }
        
        /// <summary>
        /// ISN_DOCGROUP
        /// </summary>
        public long ISN_DOCGROUP
        {
            // The cast must match the stored type: a boxed int cannot be unboxed as long.
            get { return (long)this["ISN_DOCGROUP"]; }
        }
        
        /// <summary>
        /// YEAR_NUMBER
        /// </summary>
        public int YEAR_NUMBER
        {
            get { return (int)this["YEAR_NUMBER"]; }
        }
        
        /// <summary>
        /// CURRENT_NUMBER
        /// </summary>
        public int CURRENT_NUMBER
        {
            get { return (int)this["CURRENT_NUMBER"]; }
        }
        
        /// <summary>
        /// ISN_NUM_BASE
        /// </summary>
        public long ISN_NUM_BASE
        {
            get { return (long)this["ISN_NUM_BASE"]; }
        }
        
        /// <summary>
        /// Builds the reference from its string form, which the base class parses.
        /// </summary>
        public NUMCREATION_Ref(string compositePrimaryKey) : base(compositePrimaryKey) { }

        /// <summary>
        /// Поиск и загрузка сущности
        /// </summary>
        public NUMCREATION_Entity Entity
        {
            // Each read calls LoadEntity again; the result is not cached here.
            get { return this.LoadEntity<NUMCREATION_Entity>(); }
        }
    }

    /// <summary>
    /// Составная запись таблицы &lt;NUMCREATION&gt;
    /// </summary>
    [Serializable]
    public class NUMCREATION_Entity : CompositePKEntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NUMCREATION_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // All four key fields must be set before Ref is read, or the non-nullable casts throw.
            get { return new NUMCREATION_Ref(ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE); }
        }

        /// <summary>
        /// Ссылка на сущность владельца
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // Number reservation records have no owner, so OwnerRef is always null.
            get { return null; }
        }

        /// <summary>
        /// ISN_DOCGROUP
        /// </summary>
        public long ISN_DOCGROUP
        {
            get { return (long)_values[(int)Fld.ISN_DOCGROUP]; }
            set { SetVal((int)Fld.ISN_DOCGROUP, value); }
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
        /// CURRENT_NUMBER
        /// </summary>
        public int CURRENT_NUMBER
        {
            get { return (int)_values[(int)Fld.CURRENT_NUMBER]; }
            set { SetVal((int)Fld.CURRENT_NUMBER, value); }
        }

        /// <summary>
        /// ISN_NUM_BASE
        /// </summary>
        public long ISN_NUM_BASE
        {
            get { return (long)_values[(int)Fld.ISN_NUM_BASE]; }
            set { SetVal((int)Fld.ISN_NUM_BASE, value); }
        }

        /// <summary>
        /// FLAG_MAX
        /// </summary>
        public int? FLAG_MAX
        {
            // FLAG_MAX, USER_ID and LOCK_TIME are not part of the key, so changing them leaves Ref
            // unchanged.
            get { return (int?)_values[(int)Fld.FLAG_MAX]; }
            set { SetVal((int)Fld.FLAG_MAX, value); }
        }

        /// <summary>
        /// USER_ID
        /// </summary>
        public string USER_ID
        {
            get { return (string)_values[(int)Fld.USER_ID]; }
            set { SetVal((int)Fld.USER_ID, value); }
        }

        /// <summary>
        /// LOCK_TIME
        /// </summary>
        public DateTime? LOCK_TIME
        {
            get { return (DateTime?)_values[(int)Fld.LOCK_TIME]; }
            set { SetVal((int)Fld.LOCK_TIME, value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// ISN_DOCGROUP
            /// </summary>
            ISN_DOCGROUP = 2,
            /// <summary>
            /// YEAR_NUMBER
            /// </summary>
            YEAR_NUMBER,
            /// <summary>
            /// CURRENT_NUMBER
            /// </summary>
            CURRENT_NUMBER,
            /// <summary>
            /// ISN_NUM_BASE
            /// </summary>
            ISN_NUM_BASE,
            /// <summary>
            /// FLAG_MAX
            /// </summary>
            FLAG_MAX,
            /// <summary>
            /// USER_ID
            /// </summary>
            USER_ID,
            /// <summary>
            /// LOCK_TIME
            /// </summary>
            LOCK_TIME,
        }

        #endregion Internal constants
    }
}
