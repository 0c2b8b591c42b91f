// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// which entity kinds the application cache keeps. The rules come from the setting
// Briraria:EntityCacheRules (default "Entity:CITIZEN"): groups separated by ';', each
// "name:Entity1,Entity2". A group whose name is "$N" keeps its entities for N minutes (they are
// renewed by time, not by the event feed); any other group keeps them until they change.
using System;
using System.Collections.Generic;
using Briraria.Delo.Abstractions.DI;
using Microsoft.Extensions.Configuration;

namespace Briraria.Delo.Common
{
    public static partial class EntitiesFactory
    {
        public const string CacheRulesSetting = "Briraria:EntityCacheRules";

        public const string DefaultCacheRules = "Entity:CITIZEN";

        private static string _parsedRules;
        private static Dictionary<string, TimeSpan?> _cachedKinds = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Which entity kinds the application cache keeps: "name:Entity1,Entity2;…".</summary>
        public static string GetCacheRules()
        {
            var cfg = StaticServiceProvider.GetService<IConfiguration>();
            string rules = cfg?[CacheRulesSetting];
            return string.IsNullOrWhiteSpace(rules) ? DefaultCacheRules : rules;
        }

        /// <summary>Whether the cache keeps entities of this name, and for how long (null: until
        /// they change).</summary>
        public static bool IsCachedEntity(string entityName, out TimeSpan? lifetime)
        {
            string rules = GetCacheRules();
            var kinds = _cachedKinds;
            if (!string.Equals(rules, _parsedRules, StringComparison.Ordinal))
            {
                kinds = new Dictionary<string, TimeSpan?>(StringComparer.OrdinalIgnoreCase);
                foreach (var group in rules.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    int colon = group.IndexOf(':');
                    if (colon < 0)
                        continue;
                    string name = group.Substring(0, colon).Trim();
                    TimeSpan? time = null;
                    if (name.StartsWith("$") && int.TryParse(name.Substring(1), out int minutes))
                        time = TimeSpan.FromMinutes(minutes);
                    foreach (var entity in group.Substring(colon + 1).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                        kinds[entity] = time;
                }
                _cachedKinds = kinds;
                _parsedRules = rules;
            }
            return kinds.TryGetValue(entityName ?? "", out lifetime);
        }
    }
}
