using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на запись из справочника сборок бизнес-процессов.
    /// </summary>
    [Serializable]
    public class WF_LIBRARY_Ref : EntityIntRef<WF_LIBRARY_Entity>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public WF_LIBRARY_Ref(Int32 ISN_LIBRARY)
            : base(ISN_LIBRARY)
        {
        }

        /// <summary>
        /// ISN сборки бизнес-процесса.
        /// </summary>
        public Int32 ISN_LIBRARY { get { return this.Value; } }
    }

    /// <summary>
    /// Запись из справочника сборок бизнес-процессов.
    /// </summary>
    [Serializable]
    public class WF_LIBRARY_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на текущий экземпляр объекта.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            // The reference is keyed only by ISN_LIBRARY.
            get
            {
                return new WF_LIBRARY_Ref(this.ISN_LIBRARY);
            }
        }

        /// <summary>
        /// Верхний уровень, для не вложенных объектов возвращает <see cref="Entity.Ref" />, в остальных случаях - вышестоящий объект.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// ISN сборки бизнес-процесса.
        /// </summary>
        public Int32 ISN_LIBRARY { get { return (Int32)this["ISN_LIBRARY"]; } set { SetVal("ISN_LIBRARY", value); } }

        /// <summary>
        /// Строное имя сборки.
        /// </summary>
        public string STRONG_NAME { get { return (String)this["STRONG_NAME"]; } set { SetVal("STRONG_NAME", value); } }

        /// <summary>
        /// Содержимое сборки.
        /// </summary>
        public byte[] LIBRARY_CONTENTS { get { return (Byte[])this["LIBRARY_CONTENTS"]; } set { SetVal("LIBRARY_CONTENTS", value); } }

        /// <summary>
        /// Признак активности сборки (0 — неактивна, 1 — активна).
        /// </summary>
        public WF_LIBRARY_STATE STATE { get { return (WF_LIBRARY_STATE)this["STATE"]; } set { SetVal("STATE", value); } }

        /// <summary>
        /// Типы бизнес-процессов, описанные в сборке.
        /// </summary>
        public List<WF_PROCESS_TYPE_Entity> WF_PROCESS_TYPE_List { get { return (List<WF_PROCESS_TYPE_Entity>)this["WF_PROCESS_TYPE_List"]; } }
    }
}
