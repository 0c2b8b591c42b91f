using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// NOTE: Объект ссылки на классификатор "Статусы исполнения"(STATUS_EXEC_CL)
    /// </summary>
    [Serializable()]
    public class STATUS_EXEC_CL_Ref : EntityLongRef<STATUS_EXEC_CL_Entity>
    {
        /// <summary>
        /// The key is the classifier's ISN_LCLASSIF, which comes from the ClassifEntity base.
        /// </summary>
        public STATUS_EXEC_CL_Ref(Int64 ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }

        /// <summary>
        /// Returns the value of ISN_LCLASSIF field
        /// </summary>
        public Int64 ISN_LCLASSIF { get { return base.Value; } }

    }
    /// <summary>
    /// NOTE: Сущность для работы с записями классификатора "Статусы исполнения"(STATUS_EXEC_CL)
    /// </summary>
    [Serializable()]
    public class STATUS_EXEC_CL_Entity : ClassifEntity
    {
        /// <summary>
        /// Describes an object reference to the entity record stored in STATUS_EXEC_CL table(Статусы исполнения)
        /// </summary>
        public override EntityBaseRef Ref { get { return new STATUS_EXEC_CL_Ref(ISN_LCLASSIF); } }

        /// <summary>
        /// A null owner makes classifier entries root records. All of their fields come from
        /// ClassifEntity.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }
    }

}
