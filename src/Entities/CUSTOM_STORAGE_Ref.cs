using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class CUSTOM_STORAGE_Ref : EntityStringRef<CUSTOM_STORAGE_Entity> {
        /// <summary>Инициализирует экземпляр уникального ключевого поля</summary>
        public CUSTOM_STORAGE_Ref(string VALUE_ID) : base(VALUE_ID) { }
        /// <summary>Уникальный ключ</summary>
        public string VALUE_ID { get { return base.Value; } }
    }
}
