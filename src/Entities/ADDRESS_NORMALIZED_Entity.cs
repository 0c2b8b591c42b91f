/*
 * Holds a normalized form of an address in its own entity type, keyed by the same ISN_ADDRESS
 * value as ADDRESS_Entity, which is why ADDRESS_Ref is built straight from that key. Properties
 * read and write the inherited _values slots by Fld index through SetVal. OwnerRef always returns
 * null even though the owner kind and key are stored.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность ADDRESS_NORMALIZED
    /// </summary>
    [Serializable]
    public class ADDRESS_NORMALIZED_Ref : EntityLongRef<ADDRESS_NORMALIZED_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_ADDRESS"></param>
        public ADDRESS_NORMALIZED_Ref(Int64 ISN_ADDRESS)
            : base(ISN_ADDRESS)
        {
        }
        /// <summary>
        /// UID
        /// </summary>
        public Int64 ISN_ADDRESS { get { return Value; } }
    }
    /// <summary>
    /// Unlike in ADDRESS_Entity, KIND_OWNER and ISN_OWNER are non-nullable here, and the region is
    /// kept both as ISN_REGION and as REGION text.
    /// </summary>
    [Serializable]
    public class ADDRESS_NORMALIZED_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность ADDRESS_NORMALIZED
        /// </summary>
        public override EntityBaseRef Ref => new ADDRESS_NORMALIZED_Ref(ISN_ADDRESS);
        /// <summary>
        /// Ссылка на сущность ADDRESS
        /// </summary>
        public ADDRESS_Ref ADDRESS_Ref => new ADDRESS_Ref(ISN_ADDRESS);

        /// <summary>
        /// Member order differs from ADDRESS_Entity, so the indices are not shared: here KIND_OWNER
        /// is 3, ZIPCODE is 5 and TIMESTAMP is 10.
        /// </summary>
        private enum Fld
        {
            ISN_ADDRESS = 2,
            KIND_OWNER,
            ISN_OWNER,
            ZIPCODE,
            ISN_REGION,
            REGION,
            SETTLEMENT,
            ADDRESS,
            TIMESTAMP,
        }

        #region Properties

        public Int64 ISN_ADDRESS { get { return (Int64)_values[(int)Fld.ISN_ADDRESS]; } set { SetVal((int)Fld.ISN_ADDRESS, value); } }
        public Int32 KIND_OWNER { get { return (Int32)_values[(int)Fld.KIND_OWNER]; } set { SetVal((int)Fld.KIND_OWNER, value); } }
        public Int64 ISN_OWNER { get { return (Int64)_values[(int)Fld.ISN_OWNER]; } set { SetVal((int)Fld.ISN_OWNER, value); } }
        public String ZIPCODE { get { return (String)_values[(int)Fld.ZIPCODE]; } set { SetVal((int)Fld.ZIPCODE, value); } }
        public Int64? ISN_REGION { get { return (Int64?)_values[(int)Fld.ISN_REGION]; } set { SetVal((int)Fld.ISN_REGION, value); } }
        public String REGION { get { return (String)_values[(int)Fld.REGION]; } set { SetVal((int)Fld.REGION, value); } }
        public String SETTLEMENT { get { return (String)_values[(int)Fld.SETTLEMENT]; } set { SetVal((int)Fld.SETTLEMENT, value); } }
        public String ADDRESS { get { return (String)_values[(int)Fld.ADDRESS]; } set { SetVal((int)Fld.ADDRESS, value); } }
        /// <summary>
        /// TIMESTAMP is non-nullable, so an empty slot throws when read.
        /// </summary>
        public DateTime TIMESTAMP { get { return (DateTime)_values[(int)Fld.TIMESTAMP]; } set { SetVal((int)Fld.TIMESTAMP, value); } }
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;
        #endregion
    }
}
