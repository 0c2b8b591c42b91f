// Replacement for the framework library Briraria.Delo.Common (not served by any registry): an
// entity finds an item of one of its lists, and names the list of its owner that holds it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>The first item of <paramref name="list"/> that matches, or null.</summary>
        public T Get<T>(IEnumerable<T> list, Func<T, bool> match) where T : EntityBase =>
            list?.FirstOrDefault(match);

        /// <summary>The property of the owner whose list holds this entity (X_List of an X_Entity).</summary>
        public EntityPropertyMeta Parent => new EntityPropertyMeta(Meta.Table + "_List");
    }
}
