/*
 * Holds the subsystem licenses decoded for one database and caches one instance per database,
 * keyed by the "Owner" alias parameter of the current work context. FromList keeps only entries
 * not yet expired, and SubSystemLicense rechecks expiry against the database date, so an entry
 * that lapses after caching is also refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.License
{
    [Serializable]
    class LicenseInfo
    {
        /// <summary>
        /// Set five minutes after the instance is created, using the local clock rather than the
        /// database clock.
        /// </summary>
        internal DateTime Expired = DateTime.Now.AddMinutes(5.0d);
        List<SSD> _licensed = new List<SSD>();

        /// <summary>
        /// Shared across threads; every read and write of it happens under a lock on the dictionary
        /// itself.
        /// </summary>
        static Dictionary<string, LicenseInfo> _known = new Dictionary<string, LicenseInfo>();

        internal bool IsExpress { get; set; }

        internal string Error { get; set; }

        internal IEnumerable<SSD> Systems
        {
            get
            {
                foreach (var sys in _licensed)
                    yield return sys;
            }
        }

        internal SSD SubSystemLicense(DeloSubSystem sysId)
        {
            // A null Expired compares false, so an entry with no expiry date counts as valid.
            var result = _licensed.FirstOrDefault(sys => sys.Id == (uint)sysId);
            if (result==null || result.Expired < DbDateTime.Now.Date)
                return null;
            else
                return result;
        }

        internal static LicenseInfo Current
        {
            get
            {
                LicenseInfo result;
                var dbName = WorkContext.Current.Head.GetAliasParam("Owner");
                lock (_known)
                    _known.TryGetValue(dbName, out result);
                return result;
            }
            set
            {
                var dbName = WorkContext.Current.Head.GetAliasParam("Owner");
                lock(_known)
                    _known[dbName] = value;
            }
        }

        internal static LicenseInfo FromList(IEnumerable<SSD> unpaked)
        {
            var result = new LicenseInfo();
            foreach (var sys in unpaked)
                if (!(sys.Expired<DbDateTime.Now.Date) )
                    result._licensed.Add(sys);
            return result;
        }

    }
}
