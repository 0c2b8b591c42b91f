using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность ADDRESS_VID_CL
    /// </summary>
    [Serializable]
    public class ADDRESS_VID_CL_Ref : EntityLongRef<ADDRESS_VID_CL_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_LCLASSIF"></param>
        public ADDRESS_VID_CL_Ref(Int64 ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }
        /// <summary>
        /// UID классификатора (записи в таблице-классификаторе)
        /// </summary>
        public Int64 ISN_LCLASSIF { get { return Value; } }
    }
    /// <summary>
    /// A classifier record; its key and fields come from ClassifEntity.
    /// </summary>
    [Serializable]
    public class ADDRESS_VID_CL_Entity : ClassifEntity
    {
        /// <summary>
        /// Ссылка на сущность ADDRESS_VID_CL
        /// </summary>
        public override EntityBaseRef Ref => new ADDRESS_VID_CL_Ref(ISN_LCLASSIF);
        /// <summary>
        /// A top-level classifier with no owner.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;
    }
}
