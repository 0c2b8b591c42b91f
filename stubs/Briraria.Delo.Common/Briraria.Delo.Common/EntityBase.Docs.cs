// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// names of an entity's attributes (its stored values and extra values), with or without its
// child lists.
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>The names of the entity's values; with <paramref name="withLists"/> also those of its child lists.</summary>
        public IEnumerable<string> GetAttributesDictKeys(bool withLists) =>
            FieldNames.Where(n => withLists || !(this[n] is System.Collections.IList)).ToList();
    }
}
