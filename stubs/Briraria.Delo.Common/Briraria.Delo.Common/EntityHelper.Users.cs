// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// loading several entities and adding an entity to a list once.
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        /// <summary>Loads the entities of the references (those not found are left out).</summary>
        public static List<T> Load<T>(IEnumerable<EntityBaseRef> references, LoadOptions options = LoadOptions.None) where T : EntityBase =>
            references.Where(r => r != null).Select(r => Load<T>(r, options)).Where(e => e != null).ToList();
    }

    public static class EntityListExtensions
    {
        /// <summary>Adds the entity unless one of the same key is in the list already; gives
        /// whether it was added.</summary>
        public static bool AddUnique<T>(this List<T> list, T item) where T : EntityBase
        {
            var key = Changes.SafeRef(item);
            if (list.Contains(item) || (key != null && list.Any(e => e != null && key.Equals(Changes.SafeRef(e)))))
                return false;
            list.Add(item);
            return true;
        }
    }
}
