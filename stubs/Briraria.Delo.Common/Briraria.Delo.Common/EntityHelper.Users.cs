// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// adding an entity to a list once.
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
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
