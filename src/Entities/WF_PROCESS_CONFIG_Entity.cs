using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись из справочника конфигураций служб типов бизнес-процессов.
    /// </summary>
    [Serializable]
    public class WF_PROCESS_CONFIG_Ref : EntityIntRef<WF_PROCESS_CONFIG_Entity>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public WF_PROCESS_CONFIG_Ref(Int32 ISN_PROCESS_CONFIG)
            : base(ISN_PROCESS_CONFIG)
        {
        }

        /// <summary>
        /// Конфигурации служб типов бизнес-процессов.
        /// </summary>
        public Int32 ISN_PROCESS_CONFIG { get { return this.Value; } }
    }

    /// <summary>
    /// Запись из справочника конфигураций служб типов бизнес-процессов.
    /// </summary>
    [Serializable]
    public class WF_PROCESS_CONFIG_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на текущий экземпляр объекта.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            // The reference is keyed only by ISN_PROCESS_CONFIG, while the owner is the process
            // type, so a config is nested under WF_PROCESS_TYPE.
            get
            {
                return new WF_PROCESS_CONFIG_Ref(this.ISN_PROCESS_CONFIG);
            }
        }

        /// <summary>
        /// Верхний уровень, для не вложенных объектов возвращает <see cref="Entity.Ref" />, в остальных случаях - вышестоящий объект.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef { get { return this.WF_PROCESS_TYPE_Ref; } }

        /// <summary>
        /// Ссылка на тип БП.
        /// </summary>
        public WF_PROCESS_TYPE_Ref WF_PROCESS_TYPE_Ref { get { return new WF_PROCESS_TYPE_Ref(this.ISN_PROCESS_TYPE); } }

        /// <summary>
        /// Конфигурации служб типов бизнес-процессов.
        /// </summary>
        public Int32 ISN_PROCESS_CONFIG { get { return (Int32)this["ISN_PROCESS_CONFIG"]; } set { SetVal("ISN_PROCESS_CONFIG", value); } }

        /// <summary>
        /// Ссылка на запись в справочнике WF_SERVICE.
        /// </summary>
        public Int32 ISN_SERVICE { get { return (Int32)this["ISN_SERVICE"]; } set { SetVal("ISN_SERVICE", value); } }

        /// <summary>
        /// Ссылка на запись в справочнике «типов бизнес-процессов» (таблица WF_PROCESS_TYPE).
        /// </summary>
        public Int32 ISN_PROCESS_TYPE { get { return (Int32)this["ISN_PROCESS_TYPE"]; } set { SetVal("ISN_PROCESS_TYPE", value); } }

        /// <summary>
        /// Вид объекта.
        /// </summary>
        public Nullable<Int32> KIND_OBJECT { get { return (Nullable<Int32>)this["KIND_OBJECT"]; } set { SetVal("KIND_OBJECT", value); } }

        /// <summary>
        /// Содержание конфигурации бизнес-процесса.
        /// </summary>
        public string CONTENTS { get { return (String)this["CONTENTS"]; } set { SetVal("CONTENTS", value); } }

        /// <summary>
        /// Запускать вручную (0 - нет, 1 - да).
        /// </summary>
        public Int32 MANUAL_START { get { return (Int32)this["MANUAL_START"]; } set { SetVal("MANUAL_START", value); } }
    }
}
