// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the entity cache. Load keeps the entities of the kinds EntitiesFactory.GetCacheRules names in
// WorkCache.Shared under their reference; a load with Reload reads the database and renews the
// entry, a load ForEdit neither reads nor fills the cache. RegisterChanged (and the event feed)
// drop entries. Each caller gets a copy of the kept entity, so what it changes (or the child
// lists it loads) stays its own.
using System;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        private static bool IsCached(Type type, out TimeSpan? lifetime)
        {
            lifetime = null;
            return type != null && EntitiesFactory.IsCachedEntity(EntitiesFactory.GetEntityName(type), out lifetime);
        }

        /// <summary>A copy of the kept entity of the reference, or null when the load must read the database.</summary>
        internal static EntityBase FromCache(EntityBaseRef reference, Type type, LoadOptions options)
        {
            if (options != null && (options.ForceReload || options.Editable || options.NonCachable) || !IsCached(type, out _))
                return null;
            return WorkCache.Shared[reference] is EntityBase kept && kept.GetType() == type ? (EntityBase)kept.Clone() : null;
        }

        /// <summary>Keeps a copy of a loaded entity when its kind is cached; gives the loaded entity back.</summary>
        internal static EntityBase ToCache(Type type, LoadOptions options, EntityBase loaded)
        {
            if (loaded == null || (options != null && (options.Editable || options.NonCachable)) || !IsCached(type, out var lifetime))
                return loaded;
            var kept = (EntityBase)loaded.Clone();
            if (lifetime == null)
                WorkCache.Shared[loaded.Ref] = kept;
            else
                WorkCache.Shared.Insert(loaded.Ref, kept, lifetime.Value);
            return loaded;
        }
    }
}
