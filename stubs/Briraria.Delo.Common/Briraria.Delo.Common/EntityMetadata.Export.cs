// Replacement for the framework library Briraria.Delo.Common (not served by any registry): owners
// told apart by a kind. A child such as REF_FILE or REF_LINK names its owner by a key column and a
// kind column (KIND_DOC: a card, a resolution, a project…); its OwnerRef gives a reference only
// for the kinds it knows, so the owner columns are found by trying each value of the kind's enum,
// and the child list of an owner loads only the rows of the kinds that mean that owner.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public sealed partial class EntityMetadata
    {
        private readonly ConcurrentDictionary<Type, (string Column, int[] Kinds)> _ownerKinds = new();

        /// <summary>The kind column and the kinds that mean an owner of the given type, or null
        /// when the owner is not told apart by a kind.</summary>
        public (string Column, int[] Kinds)? OwnerKind(Type ownerType) =>
            OwnerColumns(ownerType) != null && _ownerKinds.TryGetValue(ownerType, out var k) ? k : null;

        /// <summary>The owner columns found by trying each value of an enum slot (the kind).</summary>
        private string[] OwnerColumnsByKind(Type ownerType)
        {
            for (int s = 0; s < SlotCount; s++)
            {
                var t = Types[s] == null ? null : Nullable.GetUnderlyingType(Types[s]) ?? Types[s];
                if (Names[s] == null || t == null || !t.IsEnum)
                    continue;
                string[] cols = null;
                var kinds = new List<int>();
                foreach (var v in Enum.GetValues(t).Cast<object>().Distinct())
                {
                    var c = Probe(e => e.OwnerRef, r => r.EntityType == ownerType, s, v);
                    if (c == null)
                        continue;
                    cols = c;
                    kinds.Add(Convert.ToInt32(v));
                }
                if (cols != null)
                {
                    _ownerKinds[ownerType] = (Names[s], kinds.ToArray());
                    return cols;
                }
            }
            return null;
        }
    }
}
