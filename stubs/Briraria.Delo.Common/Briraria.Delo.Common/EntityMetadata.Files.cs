// Replacement for the framework library Briraria.Delo.Common (not served by any registry): owners
// told apart by a kind. An entity whose owner reference depends on the value of an enum-typed
// column (REF_FILE: KIND_DOC gives a card, a resolution, a project…) belongs to an owner type
// only for some values of that column; its child lists are loaded with those values alone.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Briraria.Delo.Common
{
    public sealed partial class EntityMetadata
    {
        private readonly ConcurrentDictionary<Type, (string Column, int[] Values)> _ownerKinds = new();

        /// <summary>The column and its values under which this entity's owner is of the given type;
        /// null when the owner does not depend on a kind.</summary>
        public (string Column, int[] Values)? OwnerKind(Type ownerType)
        {
            OwnerColumns(ownerType);
            return _ownerKinds.TryGetValue(ownerType, out var kind) ? kind : null;
        }

        /// <summary>Probes the owner reference with each value of each enum-typed column; the
        /// values that give the owner type are kept, and the key columns found under the first.</summary>
        private string[] ProbeOwnerKind(Type ownerType)
        {
            for (int slot = 0; slot < SlotCount; slot++)
            {
                if (Names[slot] == null || IsList(slot))
                    continue;
                var type = Type.GetProperty(Names[slot], BindingFlags.Public | BindingFlags.Instance)?.PropertyType;
                type = type == null ? null : Nullable.GetUnderlyingType(type) ?? type;
                if (type == null || !type.IsEnum)
                    continue;
                var values = Enum.GetValues(type).Cast<object>().Select(v => Convert.ToInt32(v)).Distinct().ToArray();
                int s = slot;
                var hits = values.Where(v => Probe(e => e.OwnerRef, r => r.EntityType == ownerType, s, v) != null).ToArray();
                if (hits.Length == 0)
                    continue;
                _ownerKinds[ownerType] = (Names[slot], hits);
                return Probe(e => e.OwnerRef, r => r.EntityType == ownerType, s, hits[0]);
            }
            return null;
        }
    }
}
