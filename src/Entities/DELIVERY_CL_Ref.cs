using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DELIVERY_CL_Ref : EntityLongRef<DELIVERY_CL_Entity> {
        /// <summary>Инициализирует экземпляр уникального ключевого поля</summary>
        public DELIVERY_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF) { }
        /// <summary>Уникальный ключ</summary>
        public long ISN_LCLASSIF { get { return base.Value; } }
    }
}
