using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность AR_CITIZEN_VALUE
    /// </summary>
    [Serializable]
    public class AR_CITIZEN_VALUE_Ref : EntityLongRef<AR_CITIZEN_VALUE_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_CITIZEN"></param>
        public AR_CITIZEN_VALUE_Ref(Int64 ISN_CITIZEN)
            : base(ISN_CITIZEN)
        {
        }
        /// <summary>
        /// UID записи
        /// </summary>
        public Int64 ISN_CITIZEN { get { return Value; } }
    }
    /// <summary>
    /// Has the same key as the citizen record and is owned by it.
    /// </summary>
    [Serializable]
    public class AR_CITIZEN_VALUE_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность AR_CITIZEN_VALUE
        /// </summary>
        public override EntityBaseRef Ref => new AR_CITIZEN_VALUE_Ref(ISN_CITIZEN);
        /// <summary>
        /// Ссылка на сущность AR_CITIZEN
        /// </summary>
        public CITIZEN_Ref CITIZEN_Ref => new CITIZEN_Ref(ISN_CITIZEN);

        /// <summary>
        /// Only the key has a fixed slot; other columns are reached by name.
        /// </summary>
        private enum Fld
        {
            ISN_CITIZEN = 2,
        }

        #region Properties

        public Int64 ISN_CITIZEN { get { return (Int64)_values[(int)Fld.ISN_CITIZEN]; } set { SetVal((int)Fld.ISN_CITIZEN, value); } }
        /// <summary>
        /// Read and written by column name instead of a slot, so the name must match the loaded
        /// column; a missing or null value fails on the cast.
        /// </summary>
        public Int64 REAL_ISN_CITIZEN { get { return (Int64)this["REAL_ISN_CITIZEN"]; } set { SetVal("REAL_ISN_CITIZEN", value); } }
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => CITIZEN_Ref;
        #endregion
    }
}
