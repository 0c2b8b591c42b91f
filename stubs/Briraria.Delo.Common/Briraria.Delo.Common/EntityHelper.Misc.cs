// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// loading several entities by their references at once.
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        /// <summary>The entities the references point at, in the references' order; a reference
        /// with no row gives nothing.</summary>
        public static List<T> Load<T>(IEnumerable<EntityBaseRef> references) where T : EntityBase =>
            references == null ? new List<T>() : references.Select(r => Load<T>(r)).Where(e => e != null).ToList();
    }
}
