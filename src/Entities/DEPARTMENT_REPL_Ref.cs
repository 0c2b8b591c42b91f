using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {

    /// <summary>Ссылка на экземпляр сущности</summary>
    [Serializable]
    public class DEPARTMENT_REPL_Ref : EntityLongRef<DEPARTMENT_REPL_Entity> {
        /// <summary>Инициализирует экземпляр уникального ключевого поля</summary>
        public DEPARTMENT_REPL_Ref(long ISN_DEPARTMENT_REPL) : base(ISN_DEPARTMENT_REPL) { }
        /// <summary>Уникальный ключ</summary>
        public long ISN_DEPARTMENT_REPL { get { return base.Value; } }
    }
}
