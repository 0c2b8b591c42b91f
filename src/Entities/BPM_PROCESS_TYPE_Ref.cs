using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Идентификатор типа процесса
    /// </summary>
    [Serializable]
    public class BPM_PROCESS_TYPE_Ref : EntityLongRef<BPM_PROCESS_TYPE_Entity>
    {
        /// <summary>
        /// Конструктор ссылки
        /// </summary>
        /// <param name="ISN_PROCESS_TYPE">Идентификатор типа процесса</param>
        public BPM_PROCESS_TYPE_Ref(long ISN_PROCESS_TYPE) : base(ISN_PROCESS_TYPE)
        {
        }

        /// <summary>
        /// The Ref type is defined here, but its entity class is not part of this file.
        /// </summary>
        public long ISN_PROCESS_TYPE { get { return Value; } }
    }
}
