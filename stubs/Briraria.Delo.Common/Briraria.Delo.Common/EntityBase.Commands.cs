// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the entity read as a set of named values, as the save commands see it.
using System;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>True when the entity has the name: one of its fields, or an extra value put under it.</summary>
        public bool ContainsKey(string name) => TryGetValue(name, out _);
    }
}
