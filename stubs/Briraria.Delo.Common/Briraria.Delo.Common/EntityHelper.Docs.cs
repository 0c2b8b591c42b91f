// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// loading several entities by their references, and loading by a typed reference.
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        /// <summary>The entity of a typed reference (its type comes from the reference).</summary>
        public static T Load<T, TKey>(EntitySimpleRef<T, TKey> reference) where T : EntityBase =>
            Load<T>(reference);

        /// <summary>The entity of a typed reference, loaded for edit.</summary>
        public static T LoadForEdit<T, TKey>(EntitySimpleRef<T, TKey> reference) where T : EntityBase =>
            LoadForEdit<T>(reference);

        /// <summary>The entities of the references, in their order; references with no row give nothing.</summary>
        public static List<T> Load<T>(IEnumerable<EntityBaseRef> references) where T : EntityBase =>
            Load<T>(references, LoadOptions.None);

        public static List<T> Load<T>(IEnumerable<EntityBaseRef> references, LoadOptions options) where T : EntityBase =>
            (references ?? Enumerable.Empty<EntityBaseRef>())
                .Where(r => r != null)
                .Select(r => Load<T>(r, options))
                .Where(e => e != null)
                .ToList();
    }
}
