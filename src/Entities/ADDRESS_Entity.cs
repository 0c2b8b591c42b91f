/*
 * Represents an address row whose typed properties sit over the inherited _values array, indexed
 * by Fld and written through SetVal. ADDRESS_Ref carries the 64-bit ISN_ADDRESS key. The owner is
 * chosen at read time from KIND_OWNER: for kind 106 it is an organization reference built from
 * DUE_ORGANIZ, and otherwise a citizen reference built from ISN_OWNER. Each side yields null when
 * its key is missing, and REGION_Ref likewise needs DUE_REGION.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность ADDRESS
    /// </summary>
    [Serializable]
    public class ADDRESS_Ref : EntityLongRef<ADDRESS_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_ADDRESS"></param>
        public ADDRESS_Ref(Int64 ISN_ADDRESS)
            : base(ISN_ADDRESS)
        {
        }
        /// <summary>
        /// UID
        /// </summary>
        public Int64 ISN_ADDRESS { get { return Value; } }
    }
    /// <summary>
    /// Адрес (API)
    /// </summary>
    [Serializable]
    public class ADDRESS_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность ADDRESS
        /// </summary>
        public override EntityBaseRef Ref => new ADDRESS_Ref(ISN_ADDRESS);
        /// <summary>
        /// Ссылка на сущность CITIZEN
        /// </summary>
        public CITIZEN_Ref CITIZEN_Ref => ISN_OWNER.HasValue ? new CITIZEN_Ref(ISN_OWNER.Value) : null;

        /// <summary>
        /// Indices run from 2 for ISN_ADDRESS to 13 for DUE_ORGANIZ, with ISN_OWNER at 10 and
        /// KIND_OWNER at 11.
        /// </summary>
        private enum Fld
        {
            ISN_ADDRESS = 2,
            ISN_REGION,
            ZIPCODE,
            SETTLEMENT,
            ADDRES,
            NOTE,
            DELETED,
            ORDERNUM,
            ISN_OWNER,
            KIND_OWNER,
            DUE_REGION,
            DUE_ORGANIZ,
        }

        #region Properties

        public Int64 ISN_ADDRESS { get { return (Int64)_values[(int)Fld.ISN_ADDRESS]; } set { SetVal((int)Fld.ISN_ADDRESS, value); } }
        /// <summary>
        /// ISN_REGION has no setter. DUE_REGION is the settable region field and the one REGION_Ref
        /// is built from.
        /// </summary>
        public Int64? ISN_REGION { get { return (Int64?)_values[(int)Fld.ISN_REGION]; } }
        public String ZIPCODE { get { return (String)_values[(int)Fld.ZIPCODE]; } set { SetVal((int)Fld.ZIPCODE, value); } }
        public String SETTLEMENT { get { return (String)_values[(int)Fld.SETTLEMENT]; } set { SetVal((int)Fld.SETTLEMENT, value); } }
        public String ADDRES { get { return (String)_values[(int)Fld.ADDRES]; } set { SetVal((int)Fld.ADDRES, value); } }
        public String NOTE { get { return (String)_values[(int)Fld.NOTE]; } set { SetVal((int)Fld.NOTE, value); } }
        /// <summary>
        /// DELETED is a non-nullable Int32, so its slot must hold a boxed int before it is read.
        /// </summary>
        public Int32 DELETED { get { return (Int32)_values[(int)Fld.DELETED]; } set { SetVal((int)Fld.DELETED, value); } }
        public Int32? ORDERNUM { get { return (Int32?)_values[(int)Fld.ORDERNUM]; } set { SetVal((int)Fld.ORDERNUM, value); } }
        public Int64? ISN_OWNER { get { return (Int64?)_values[(int)Fld.ISN_OWNER]; } set { SetVal((int)Fld.ISN_OWNER, value); } }
        public Int32? KIND_OWNER { get { return (Int32?)_values[(int)Fld.KIND_OWNER]; } set { SetVal((int)Fld.KIND_OWNER, value); } }
        public String DUE_REGION { get { return (String)_values[(int)Fld.DUE_REGION]; } set { SetVal((int)Fld.DUE_REGION, value); } }
        public String DUE_ORGANIZ { get { return (String)_values[(int)Fld.DUE_ORGANIZ]; } set { SetVal((int)Fld.DUE_ORGANIZ, value); } }
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            get
            {
                // With no owner kind there is no owner, whatever ISN_OWNER or DUE_ORGANIZ hold.
                if (KIND_OWNER == null)
                    return null;
                // The cast gives the conditional a common type, since ORGANIZ_CL_Ref and
                // CITIZEN_Ref differ. For example, KIND_OWNER 106 with DUE_ORGANIZ null returns
                // null, while KIND_OWNER 1 with ISN_OWNER 42 returns a citizen reference to 42.
                return KIND_OWNER == 106 ? (EntityBaseRef)ORGANIZ_Ref : CITIZEN_Ref;
            }
        }

        /// <summary>
        /// Ссылка на сущность REGION_CL
        /// </summary>
        public REGION_CL_Ref REGION_Ref => DUE_REGION == null ? null : new REGION_CL_Ref(DUE_REGION);
        /// <summary>
        /// Ссылка на сущность ORGANIZ_CL
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref => DUE_ORGANIZ == null ? null : new ORGANIZ_CL_Ref(DUE_ORGANIZ);
        #endregion
    }
}
