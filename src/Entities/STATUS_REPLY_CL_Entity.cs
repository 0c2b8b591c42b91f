using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Объект ссылки на классификатор "Статусы ответов подразделений"(STATUS_REPLY_CL)
    /// </summary>
    [Serializable()]
    public class STATUS_REPLY_CL_Ref : EntityLongRef<STATUS_REPLY_CL_Entity>
    {
        /// <summary>
        /// The key is the classifier's ISN_LCLASSIF, which comes from ClassifEntity.
        /// </summary>
        public STATUS_REPLY_CL_Ref(Int64 ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }

        /// <summary>
        /// Returns the value of ISN_LCLASSIF field
        /// </summary>
        public Int64 ISN_LCLASSIF { get { return base.Value; } }

    }

    /// <summary>
    /// Сущность для работы с записями классификатора "Статусы ответов подразделений"(STATUS_REPLY_CL)
    /// </summary>
    [Serializable()]
    public class STATUS_REPLY_CL_Entity : ClassifEntity
    {
        /// <summary>
        /// Returns the value of INTERIM_ACCEPTED field
        /// </summary>
        public int INTERIM_ACCEPTED { get { return (int)_values[(int)Fld.INTERIM_ACCEPTED]; } set { SetVal((int)Fld.INTERIM_ACCEPTED, value); } }
        
        /// <summary>
        /// Describes an object reference to the entity record stored in STATUS_REPLY_CL table(Статусы ответов подразделений)
        /// </summary>
        public override EntityBaseRef Ref { get { return new STATUS_REPLY_CL_Ref(ISN_LCLASSIF); } }

        /// <summary>
        /// A null owner makes entries of this classifier root records.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// Only the extra field is listed here; the base classifier fields are declared in
        /// ClassifEntity.
        /// </summary>
        enum Fld
        { 
            /// <summary>
            /// Slot 8 is fixed explicitly so that it lands after the slots used by ClassifEntity.
            /// The getter casts to a non-nullable int, so a null in this slot throws on read.
            /// </summary>
            INTERIM_ACCEPTED = 8
        }

    }

}
