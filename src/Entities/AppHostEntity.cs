/*
 * Describes an application server record keyed by ISN_APP_HOST and wrapped by APP_HOST_Ref. Its
 * display name, service URL and ENABLED flag are stored in the inherited _values array by Fld
 * index and set through SetVal. It reports no owner.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность APP_HOST
    /// </summary>
    [Serializable]
    public class APP_HOST_Ref : EntityLongRef<APP_HOST_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_APP_HOST"></param>
        public APP_HOST_Ref(Int64 ISN_APP_HOST)
            : base(ISN_APP_HOST)
        {
        }
        /// <summary>
        /// UID для записи о сервере приложений
        /// </summary>
        public Int64 ISN_APP_HOST { get { return Value; } }
    }

    [Serializable]
    public class APP_HOST_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность APP_HOST
        /// </summary>
        public override EntityBaseRef Ref => new APP_HOST_Ref(ISN_APP_HOST);
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;

        /// <summary>
        /// Indices run from 2 for ISN_APP_HOST to 5 for ENABLED.
        /// </summary>
        private enum Fld
        {
            ISN_APP_HOST = 2,
            DISPLAY_NAME,
            SERVICE_URL,
            ENABLED,
        }

        #region Properties

        public Int64 ISN_APP_HOST { get { return (Int64)_values[(int)Fld.ISN_APP_HOST]; } set { SetVal((int)Fld.ISN_APP_HOST, value); } }
        public String DISPLAY_NAME { get { return (String)_values[(int)Fld.DISPLAY_NAME]; } set { SetVal((int)Fld.DISPLAY_NAME, value); } }
        /// <summary>
        /// SERVICE_URL is kept as a plain string, and nothing here checks its form.
        /// </summary>
        public String SERVICE_URL { get { return (String)_values[(int)Fld.SERVICE_URL]; } set { SetVal((int)Fld.SERVICE_URL, value); } }
        /// <summary>
        /// ENABLED is a non-nullable Int32, not a bool, so the slot must hold a boxed int.
        /// </summary>
        public Int32 ENABLED { get { return (Int32)_values[(int)Fld.ENABLED]; } set { SetVal((int)Fld.ENABLED, value); } }
        #endregion
    }
}
