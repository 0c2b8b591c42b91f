// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// changes of an entity's child list, and adding an entity to a list once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static class EntityListExtensions
    {
        /// <summary>Discards the entries that match: added ones leave the list, stored ones are
        /// marked deleted.</summary>
        public static void DiscardFromList<T>(this List<T> list, Func<T, bool> match) where T : EntityBase
        {
            foreach (var e in list.Where(match).ToList())
            {
                if (e._State == EntityStateEnum.New)
                    list.Remove(e);
                else
                    e._State = EntityStateEnum.Deleted;
            }
        }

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
