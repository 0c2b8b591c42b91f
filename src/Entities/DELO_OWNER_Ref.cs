using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DELO_OWNER_Ref : EntityLongRef<DELO_OWNER_Entity> {
        /// <summary>Инициализирует экземпляр неопределённой ссылки</summary>
        public DELO_OWNER_Ref() : this(1) { }
        /// <summary>Инициализирует экземпляр уникального ключевого поля</summary>
        public DELO_OWNER_Ref(long ISN_DELO_OWNER) : base(ISN_DELO_OWNER) { }
        /// <summary>Уникальный ключ</summary>
        public long ISN_DELO_OWNER { get { return base.Value; } }
    }
}
