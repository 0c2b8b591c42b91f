using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность ADDR_CATEGORY_CL
    /// </summary>
    [Serializable]
    public class ADDR_CATEGORY_CL_Ref : EntityLongRef<ADDR_CATEGORY_CL_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_LCLASSIF"></param>
        public ADDR_CATEGORY_CL_Ref(Int64 ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }
        /// <summary>
        /// UID классификатора (записи в таблице-классификаторе)
        /// </summary>
        public Int64 ISN_LCLASSIF { get { return Value; } }
    }
    /// <summary>
    /// A classifier record whose key, ISN_LCLASSIF, comes from ClassifEntity.
    /// </summary>
    [Serializable]
    public class ADDR_CATEGORY_CL_Entity : ClassifEntity
    {
        /// <summary>
        /// Ссылка на сущность ADDR_CATEGORY_CL
        /// </summary>
        public override EntityBaseRef Ref => new ADDR_CATEGORY_CL_Ref(ISN_LCLASSIF);
        /// <summary>
        /// Has no owning entity.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;
    }
}
