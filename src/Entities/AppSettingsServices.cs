/*
 * Stores a setting value keyed by four strings rather than one number. APP_SETTINGS_Ref builds
 * that composite key either from the four parts, set by name through the base indexer, or from a
 * single composite key string passed to the base constructor. Its Entity property loads the
 * matching APP_SETTINGS_Entity through LoadEntity. The entity rebuilds its Ref from NAMESPACE,
 * INSTANCE, TYPENAME and PROPERTY on every read, so assigning any of them changes which setting
 * the entity refers to.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность APP_SETTINGS
    /// </summary>
    [Serializable]
    public class APP_SETTINGS_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="NAMESPACE"></param>
        /// <param name="INSTANCE"></param>
        /// <param name="TYPENAME"></param>
        /// <param name="PROPERTY"></param>
        public APP_SETTINGS_Ref(String NAMESPACE, String INSTANCE, String TYPENAME, String PROPERTY)
            : base()
        {
            // Each part is stored under the same name that the getters below read back.
            this["NAMESPACE"] = NAMESPACE;
            this["INSTANCE"] = INSTANCE;
            this["TYPENAME"] = TYPENAME;
            this["PROPERTY"] = PROPERTY;
        }

        /// <summary>
        /// Псевдоним пространства имен
        /// </summary>
        public String NAMESPACE { get { return (String)this["NAMESPACE"]; } }

        /// <summary>
        /// Псевдоним инстанции
        /// </summary>
        public String INSTANCE { get { return (String)this["INSTANCE"]; } }

        /// <summary>
        /// Псевдоним сущности
        /// </summary>
        public String TYPENAME { get { return (String)this["TYPENAME"]; } }

        /// <summary>
        /// Псевдоним свойства
        /// </summary>
        public String PROPERTY { get { return (String)this["PROPERTY"]; } }


        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="compositePrimaryKey"></param>
        public APP_SETTINGS_Ref(String compositePrimaryKey)
            : base(compositePrimaryKey) { }
        /// <summary>
        /// Загрузка сущности по ссылке
        /// </summary>
        public APP_SETTINGS_Entity Entity => LoadEntity<APP_SETTINGS_Entity>();
    }
    /// <summary>
    /// VALUE holds the setting as text and DATA_TYPE as an integer code; this class does not
    /// convert between them.
    /// </summary>
    [Serializable]
    public class APP_SETTINGS_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность APP_SETTINGS
        /// </summary>
        public override EntityBaseRef Ref =>
        new APP_SETTINGS_Ref(NAMESPACE, INSTANCE, TYPENAME, PROPERTY);
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;

        /// <summary>
        /// Indices run from 2 for NAMESPACE to 8 for TIMESTAMP, with the four key parts first.
        /// </summary>
        private enum Fld
        {
            NAMESPACE = 2,
            INSTANCE,
            TYPENAME,
            PROPERTY,
            VALUE,
            DATA_TYPE,
            TIMESTAMP,
        }

        #region Properties

        public String NAMESPACE { get { return (String)_values[(int)Fld.NAMESPACE]; } set { SetVal((int)Fld.NAMESPACE, value); } }
        public String INSTANCE { get { return (String)_values[(int)Fld.INSTANCE]; } set { SetVal((int)Fld.INSTANCE, value); } }
        public String TYPENAME { get { return (String)_values[(int)Fld.TYPENAME]; } set { SetVal((int)Fld.TYPENAME, value); } }
        public String PROPERTY { get { return (String)_values[(int)Fld.PROPERTY]; } set { SetVal((int)Fld.PROPERTY, value); } }
        public String VALUE { get { return (String)_values[(int)Fld.VALUE]; } set { SetVal((int)Fld.VALUE, value); } }
        public Int32 DATA_TYPE { get { return (Int32)_values[(int)Fld.DATA_TYPE]; } set { SetVal((int)Fld.DATA_TYPE, value); } }
        /// <summary>
        /// TIMESTAMP is non-nullable, so an unset slot throws when read.
        /// </summary>
        public DateTime TIMESTAMP { get { return (DateTime)_values[(int)Fld.TIMESTAMP]; } set { SetVal((int)Fld.TIMESTAMP, value); } }
        #endregion
    }
}
