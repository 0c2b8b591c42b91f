using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись таблицы &lt;OBJ_TEMPLATE&gt;
    /// </summary>
    [Serializable]
    public class OBJ_TEMPLATE_Ref : EntityLongRef<OBJ_TEMPLATE_Entity>
    {
        /// <summary>
        /// The single long key ISN_OBJ_TEMPLATE is stored by the base reference as Value.
        /// </summary>
        public OBJ_TEMPLATE_Ref(long ISN_OBJ_TEMPLATE)
            : base(ISN_OBJ_TEMPLATE) { }

        /// <summary>
        /// ISN_OBJ_TEMPLATE
        /// </summary>
        public long ISN_OBJ_TEMPLATE
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Запись таблицы &lt;OBJ_TEMPLATE&gt;
    /// </summary>
    [Serializable]
    public class OBJ_TEMPLATE_Entity : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public OBJ_TEMPLATE_Entity()
            : base() { }

        #endregion

        #region Properties 

        /// <summary>
        /// Ссылка на сущность
        /// </summary>
        public override EntityBaseRef Ref
        {
            // The reference follows ISN_OBJ_TEMPLATE and changes when that field is set.
            get { return new OBJ_TEMPLATE_Ref(ISN_OBJ_TEMPLATE); }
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
            // Although a user reference exists, OwnerRef is null, so the template is not tied to
            // that user as owner.
            get { return null; }
        }

        /// <summary>
        /// ISN_OBJ_TEMPLATE
        /// </summary>
        public long ISN_OBJ_TEMPLATE
        {
            get { return (long)_values[(int)Fld.ISN_OBJ_TEMPLATE]; }
            set { SetVal((int)Fld.ISN_OBJ_TEMPLATE, value); }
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
        /// CATEGORY
        /// </summary>
        public string CATEGORY
        {
            get { return (string)_values[(int)Fld.CATEGORY]; }
            set { SetVal((int)Fld.CATEGORY, value); }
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
        /// WEIGHT
        /// </summary>
        public long? WEIGHT
        {
            get { return (long?)_values[(int)Fld.WEIGHT]; }
            set { SetVal((int)Fld.WEIGHT, value); }
        }

        /// <summary>
        /// FORMAT
        /// </summary>
        public string FORMAT
        {
            get { return (string)_values[(int)Fld.FORMAT]; }
            set { SetVal((int)Fld.FORMAT, value); }
        }

        /// <summary>
        /// Link to a parent template; zero means no parent.
        /// </summary>
        public OBJ_TEMPLATE_Ref PARENT_OBJ_TEMPLATE_Ref
        {
            get
            {
                // Zero, not null, marks the absence of a parent, since the property is a
                // non-nullable long.
                if (REF_ISN_OBJ_TEMPLATE == 0) return null;
                return new OBJ_TEMPLATE_Ref(REF_ISN_OBJ_TEMPLATE);
            }
        }
        
        /// <summary>
        /// REF_ISN_OBJ_TEMPLATE
        /// </summary>
        public long REF_ISN_OBJ_TEMPLATE
        {
            // This field is accessed by column name rather than a Fld slot; Convert.ToInt64
            // accepts any numeric boxed type and turns null into 0.
            get { return Convert.ToInt64(this["REF_ISN_OBJ_TEMPLATE"]); }
            set { SetVal("REF_ISN_OBJ_TEMPLATE", value); }
        }

        /// <summary>
        /// BODY
        /// </summary>
        public byte[] BODY
        {
            // BODY is also accessed by column name; a missing value comes back as null.
            get { return (byte[])this["BODY"]; }
            set { SetVal("BODY", value); }
        }

        #endregion Properties

        #region Internal constants

        /// <summary>
        /// Поля
        /// </summary>
        private enum Fld : int
        {
            /// <summary>
            /// ISN_OBJ_TEMPLATE
            /// </summary>
            ISN_OBJ_TEMPLATE = 2,
            /// <summary>
            /// ISN_USER
            /// </summary>
            ISN_USER,
            /// <summary>
            /// CATEGORY
            /// </summary>
            CATEGORY,
            /// <summary>
            /// NAME
            /// </summary>
            NAME,
            /// <summary>
            /// WEIGHT
            /// </summary>
            WEIGHT,
            /// <summary>
            /// FORMAT
            /// </summary>
            FORMAT,
        }

        #endregion Internal constants
    }
}
