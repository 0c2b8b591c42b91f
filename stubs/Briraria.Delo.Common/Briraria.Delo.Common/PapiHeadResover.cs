// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the registry of parent resolvers. A DAPI resolver builds the parent reference of a row from
// its own keys; a PAPI resolver loads the parent row. Both are kept by table name; a table may
// have several.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo.Platform.Storage.Services;

namespace Briraria.Delo.Common
{
    public static class PapiHeadResover
    {
        private static readonly List<KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>> _dapi = new();
        private static readonly List<KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>> _papi = new();

        public static void RegisterDapiRefs(IEnumerable<KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>> refs)
        {
            lock (_dapi)
                _dapi.AddRange(refs);
        }

        public static void RegisterPapies(IEnumerable<KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>> papies)
        {
            lock (_papi)
                _papi.AddRange(papies);
        }

        /// <summary>The parent references the DAPI resolvers of a table give for a row.</summary>
        public static IEnumerable<EntityBaseRef> ResolveDapi(string table, IKeyedEntity row)
        {
            List<Func<IKeyedEntity, EntityBaseRef>> found;
            lock (_dapi)
                found = _dapi.Where(kv => string.Equals(kv.Key, table, StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Value).ToList();
            return found.Select(f => f(row)).Where(r => r != null).ToList();
        }

        /// <summary>The parent rows the PAPI resolvers of a table load for a row.</summary>
        public static async Task<List<IKeyedEntity>> ResolvePapiAsync(string table, IKeyedEntity row)
        {
            List<Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>> found;
            lock (_papi)
                found = _papi.Where(kv => string.Equals(kv.Key, table, StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Value).ToList();
            var helper = new DataContextHelperService();
            var result = new List<IKeyedEntity>();
            foreach (var f in found)
            {
                var parent = await f(helper, row);
                if (parent != null)
                    result.Add(parent);
            }
            return result;
        }

        public static int DapiCount { get { lock (_dapi) return _dapi.Count; } }

        public static int PapiCount { get { lock (_papi) return _papi.Count; } }
    }
}
