using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// ссылка на AR_CLS_FIELD
    /// </summary>
    [Serializable]
    public class AR_CLS_FIELD_Ref : EntityLongRef<AR_CLS_FIELD_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_FIELD"></param>
        public AR_CLS_FIELD_Ref(Int64 ISN_FIELD)
            : base(ISN_FIELD)
        {
        }
        /// <summary>
        /// UID поля-атрибута
        /// </summary>
        public Int64 ISN_FIELD { get { return Value; } }
    }
}
