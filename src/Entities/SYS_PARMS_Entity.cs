/*
 * Exposes system parameters as an entity keyed by the owning user number, plus a set of license
 * checks. Field values are read from the base class's `_values` array by position (`Fld`), while
 * the child lists are read through the name-keyed indexer. `DefaultParms` and `SystemParms` are
 * helpers built lazily over the same `USER_PARMS_List` and cached on the instance. Every license
 * member forwards to the static `LicenseHelper` and reads no entity state. `IsOptionAvailable`
 * searches `USER_PARMS_List` directly.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.License;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на системные параметы
    /// </summary>
    [Serializable]
    public class SYS_PARMS_Ref : EntityLongRef<SYS_PARMS_Entity>
    {
        /// <summary>
        /// The key value passed here is returned by `ISN_USER_OWNER` through the base `Value`.
        /// </summary>
        public SYS_PARMS_Ref(long ISN_USER_OWNER)
            : base(ISN_USER_OWNER)
        {
        }

        public long ISN_USER_OWNER
        {
            get { return Value; }
        }

        /// <summary>
        /// Нужен для NHibenrate
        /// </summary>
        public SYS_PARMS_Ref()
            : this(-99)
        {
        }
    }

    /// <summary>
    /// Сущность "Системные параметры"
    /// </summary>
    [Serializable]
    public class SYS_PARMS_Entity : EntityBase
    {
        /// <summary>
        /// Marked `[NonSerialized]`, so a deserialized entity starts with null here and the getter
        /// builds the helper again on first use.
        /// </summary>
        [NonSerialized]
        private USER_PARMS_Helper _parmsHelper;

        [NonSerialized]
        private SYSTEM_PARMS_Helper _sysParmsHelper;

        /// <summary>
        /// A new reference object is built on each read from the current `ISN_USER_OWNER`.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new SYS_PARMS_Ref(ISN_USER_OWNER); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// Members give the positions in `_values` for scalar fields; the list members are only
        /// used through `ToString()` as keys for the indexer.
        /// </summary>
        private enum Fld
        {
            ISN_USER_OWNER = 2,
            DBMS = 3,
            USER_PARMS_List = 4,
            PASS_STOP_LIST_List = 5,
        }

        //ISN_USER_OWNER NOT NULL NUMBER
        public long ISN_USER_OWNER
        {
            // Unboxing to `long` needs a boxed `long` in this slot, so a null or other numeric
            // type throws.
            get { return (long)_values[(int)Fld.ISN_USER_OWNER]; }
        }

        //DBMS NULL VARCHAR2 2
        public string DBMS
        {
            get { return (string)_values[(int)Fld.DBMS]; }
        }

        public List<USER_PARMS_Entity> USER_PARMS_List
        {
            // Read by the member name "USER_PARMS_List" through the indexer, not by position.
            get { return (List<USER_PARMS_Entity>)this[Fld.USER_PARMS_List.ToString()]; }
        }

        public List<PASS_STOP_LIST_Entity> PASS_STOP_LIST_List
        {
            get { return (List<PASS_STOP_LIST_Entity>)this[Fld.PASS_STOP_LIST_List.ToString()]; }
        }

        public USER_PARMS_Helper DefaultParms
        {
            get
            {
                // Built once per instance; a later replacement of the list returned by the indexer
                // is not seen by the cached helper.
                if (_parmsHelper == null)
                {
                    _parmsHelper = new USER_PARMS_Helper(USER_PARMS_List);
                }
                return _parmsHelper;
            }
        }

        public SYSTEM_PARMS_Helper SystemParms
        {
            get
            {
                if (_sysParmsHelper == null)
                {
                    // Wraps the same list as `DefaultParms` but through a different helper type.
                    _sysParmsHelper = new SYSTEM_PARMS_Helper(USER_PARMS_List);
                }
                return _sysParmsHelper;
            }
        }

        public bool IsOptionAvailable(string optionName)
        {
            // `==` is an exact ordinal match; with duplicate names only the first in list order
            // counts.
            var parm = USER_PARMS_List.FirstOrDefault(prm => prm.PARM_NAME == optionName);
            // A missing parameter or an empty value is treated as off without being parsed, e.g.
            // `PARM_VALUE` "" gives false.
            if (parm == null || string.IsNullOrEmpty(parm.PARM_VALUE))
                return false;
            return parm.ValueAsBool();
        }

        /// <summary>
        /// Проверка лицензии на подсистему
        /// </summary>
        /// <param name="subSystem"></param>
        /// <returns></returns>
        public bool Licensed(DeloSubSystem subSystem)
        {
            return IsSystemAvailable(subSystem);
        }

        /// <summary>
        /// Проверка лицензии на мобильный кабинет
        /// </summary>
        /// <returns></returns>
        public bool LicensedMobileCabinet
        {
            // Same check as `Licensed(DeloSubSystem.Mobile)`.
            get { return IsSystemAvailable(DeloSubSystem.Mobile); }
        }

        /// <summary>
        /// Проверка лицензии на мобильного руководителя
        /// </summary>
        /// <returns></returns>
        public bool LicensedMobileChief
        {
            get { return IsSystemAvailable(DeloSubSystem.ARM); }
        }

        /// <summary>
        /// Проверка лицензии на подсистему
        /// </summary>
        /// <returns></returns>
        public bool LicensedSev
        {
            get { return IsSystemAvailable(DeloSubSystem.Sev); }
        }

        /// <summary>
        /// Проверка лицензии на подсистему
        /// </summary>
        /// <param name="subSystemName"></param>
        /// <returns></returns>
        public bool IsSystemAvailable(string subSystemName)
        {
            // Lookup by subsystem name rather than by enum value; the answer comes from
            // `LicenseHelper`, not from this row.
            return LicenseHelper.IsSystemAvailableByName(subSystemName);
        }

        /// <summary>
        /// Проверка лицензии на подсистему
        /// </summary>
        /// <param name="deloSubSystem"></param>
        /// <returns></returns>
        public bool IsSystemAvailable(DeloSubSystem deloSubSystem)
        {
            return LicenseHelper.IsSystemAvailable(deloSubSystem);
        }

        public string LicenseError
        {
            // Comes from static state in `LicenseHelper`, so it is the same for every instance.
            get { return LicenseHelper.LicenseError; }
        }

        /// <summary>
        /// Количество пользователей для подсистемы
        /// </summary>
        /// <returns></returns>
        public int LicenseUsers(DeloSubSystem deloSubSystem)
        {
            return LicenseHelper.LicenseUsers(deloSubSystem);
        }

        /// <summary>
        /// Возвращает список инсталированных лицензий
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> Licensed()
        {
            return LicenseHelper.Licensed();
        }
    }
}
