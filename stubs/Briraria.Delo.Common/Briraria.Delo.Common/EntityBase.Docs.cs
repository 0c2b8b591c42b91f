// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// names of an entity's attributes (its stored values and extra values), with or without its
// child lists; the defaults of a new entity's NOT NULL values.
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>The names of the entity's values; with <paramref name="withLists"/> also those of its child lists.</summary>
        public IEnumerable<string> GetAttributesDictKeys(bool withLists) =>
            FieldNames.Where(n => withLists || !(this[n] is System.Collections.IList)).ToList();

        /// <summary>Gives the empty value slots of value types (NOT NULL columns) their default, as a new entity has them.</summary>
        internal void InitDefaults()
        {
            var meta = Meta;
            for (int i = 0; i < _values.Length; i++)
            {
                var t = meta.Types[i];
                if (_values[i] == null && meta.Names[i] != null && t != null && t.IsValueType && System.Nullable.GetUnderlyingType(t) == null)
                    _values[i] = System.Activator.CreateInstance(t);
            }
        }
    }
}
