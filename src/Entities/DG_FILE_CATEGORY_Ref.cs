using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DG_FILE_CATEGORY_Ref : CompositePKEntityBaseRef {
        /// <summary>Инициализирует экземпляр составного ключевого поля</summary>
        public DG_FILE_CATEGORY_Ref(long ISN_FILE_CATEGORY, string DUE_NODE_DG) {
            // The indexer keys must match the getter names. Here the key order is file category
            // first, then node.
            this["ISN_FILE_CATEGORY"] = ISN_FILE_CATEGORY; this["DUE_NODE_DG"] = DUE_NODE_DG;
        }

        /// <summary>Компонент составного ключа - ISN_FILE_CATEGORY</summary>
        public long ISN_FILE_CATEGORY { get { return (long)this["ISN_FILE_CATEGORY"]; } }
        /// <summary>Компонент составного ключа - DUE_NODE_DG</summary>
        public string DUE_NODE_DG { get { return (string)this["DUE_NODE_DG"]; } }


        /// <summary>Инициализирует значения составного первичного ключа экземпляра класса значениями и маркерами из строкового представления</summary>
        public DG_FILE_CATEGORY_Ref(string compositePrimaryKey) : base(compositePrimaryKey) { }
        /// <summary>
        /// Every access loads the entity again through LoadEntity.
        /// </summary>
        public DG_FILE_CATEGORY_Entity Entity { get { return LoadEntity<DG_FILE_CATEGORY_Entity>(); } }
    }
}
