using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DELO_BLOB_Ref : EntityLongRef<DELO_BLOB_Entity> {
        /// <summary>Инициализирует экземпляр уникального ключевого поля</summary>
        public DELO_BLOB_Ref(long ISN_BLOB) : base(ISN_BLOB) { }
        /// <summary>Уникальный ключ</summary>
        public long ISN_BLOB { get { return base.Value; } }
    }
}
