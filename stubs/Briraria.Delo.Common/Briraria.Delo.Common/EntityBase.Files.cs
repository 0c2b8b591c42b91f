// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// direct children of an entity of a type, from its loaded child lists; a slot's value as held.
using System.Collections.Generic;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>The children of type T in the entity's child lists (not their own children).</summary>
        public IEnumerable<T> Children<T>() where T : EntityBase => Children<T>(false);

        /// <summary>The value of a slot as held, without loading a child list.</summary>
        internal object HeldValue(int slot) => _values[slot];
    }
}
