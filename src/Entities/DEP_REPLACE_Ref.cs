using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DEP_REPLACE_Ref : EntityDueRef<DEP_REPLACE_Entity> {
        /// <summary>Инициализирует экземпляр уникального ключевого поля</summary>
        public DEP_REPLACE_Ref(string DUE) : base(DUE) { }
        /// <summary>Уникальный ключ</summary>
        public string DUE { get { return base.Value; } }
    }
}
