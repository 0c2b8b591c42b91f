using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DEP_REESTR_TYPE_Ref : CompositePKEntityBaseRef {
        /// <summary>Инициализирует экземпляр составного ключевого поля</summary>
        public DEP_REESTR_TYPE_Ref(string DUE_DEP, long ISN_REESTR_TYPE) {
            // The string keys must match the names read by the getters below. A misspelt key makes
            // a getter fail when it casts.
            this["DUE_DEP"] = DUE_DEP; this["ISN_REESTR_TYPE"] = ISN_REESTR_TYPE;
        }

        /// <summary>Компонент составного ключа - DUE_DEP</summary>
        public string DUE_DEP { get { return (string)this["DUE_DEP"]; } }
        /// <summary>Компонент составного ключа - ISN_REESTR_TYPE</summary>
        public long ISN_REESTR_TYPE { get { return (long)this["ISN_REESTR_TYPE"]; } }


        /// <summary>Инициализирует значения составного первичного ключа экземпляра класса значениями и маркерами из строкового представления</summary>
        public DEP_REESTR_TYPE_Ref(string compositePrimaryKey) : base(compositePrimaryKey) { }
        /// <summary>
        /// Every access loads the entity through LoadEntity. The result is not cached in this
        /// class.
        /// </summary>
        public DEP_REESTR_TYPE_Entity Entity { get { return LoadEntity<DEP_REESTR_TYPE_Entity>(); } }
    }
}
