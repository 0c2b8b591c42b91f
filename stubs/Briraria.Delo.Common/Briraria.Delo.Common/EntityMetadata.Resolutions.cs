// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// description of one property of an entity, by name; its caption is the name of the property
// (no captions are stored with the entities here), used in the messages of the rules. An owner
// reference that depends on a kind value (REF_FILE and REF_LINK of a card, a resolution or a
// project by KIND_DOC) is found by probing that value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace Briraria.Delo.Common
{
    public sealed partial class EntityMetadata
    {
        private int[] _declaredValueSlots;
        private readonly ConcurrentDictionary<Type, Tuple<string[], string, object[]>> _discriminated = new();

        /// <summary>
        /// When the owner reference of this entity names the given owner type only for some values
        /// of one of its kind values: the owner columns, that kind column and those values; else null.
        /// </summary>
        internal Tuple<string[], string, object[]> DiscriminatedOwner(Type ownerType) =>
            _discriminated.GetOrAdd(ownerType, FindDiscriminatedOwner);

        private Tuple<string[], string, object[]> FindDiscriminatedOwner(Type ownerType)
        {
            if (Type.IsAbstract || Type.GetProperties().Where(p => p.Name == "OwnerRef").All(p => p.DeclaringType == typeof(EntityBase)))
                return null;
            var e = (EntityBase)RuntimeHelpers.GetUninitializedObject(Type);
            foreach (var slot in ValueSlots)
            {
                var u = Nullable.GetUnderlyingType(Types[slot]) ?? Types[slot];
                var candidates = u.IsEnum ? Enum.GetValues(u).Cast<object>()
                    : u == typeof(int) || u == typeof(long) || u == typeof(short) ? Enumerable.Range(0, 13).Select(v => EntityMetadata.ConvertTo(v, u))
                    : null;
                if (candidates == null)
                    continue;
                string[] columns = null;
                var matching = new List<object>();
                foreach (var candidate in candidates)
                {
                    var values = new object[SlotCount];
                    for (int i = 0; i < SlotCount; i++)
                        values[i] = Names[i] == null || IsList(i) ? null : ProbeValue(Types[i], i);
                    values[slot] = candidate;
                    e.InitProbe(values);
                    EntityBaseRef r;
                    try { r = e.OwnerRef; }
                    catch (Exception) { continue; }
                    if (r == null || r.EntityType != ownerType)
                        continue;
                    var cols = new List<string>();
                    foreach (var key in r.KeyValues)
                    {
                        int found = Enumerable.Range(0, SlotCount).FirstOrDefault(i => i != slot && values[i] != null && KeyText(values[i]) == KeyText(key), -1);
                        if (found < 0)
                            break;
                        cols.Add(Names[found]);
                    }
                    if (cols.Count != r.KeyValues.Length)
                        continue;
                    columns = cols.ToArray();
                    matching.Add(candidate);
                }
                if (columns != null && matching.Count < candidates.Count())
                    return Tuple.Create(columns, Names[slot], matching.ToArray());
            }
            return null;
        }

        /// <summary>Slots whose Fld member declares a value type that is not nullable (DataType(type, false)).</summary>
        internal IReadOnlyList<int> DeclaredValueSlots => _declaredValueSlots ??= FindDeclaredValueSlots();

        private int[] FindDeclaredValueSlots()
        {
            var result = new List<int>();
            for (var t = Type; t != null && t != typeof(object); t = t.BaseType)
            {
                var fld = t.GetNestedType("Fld", BindingFlags.NonPublic | BindingFlags.Public);
                if (fld == null || !fld.IsEnum)
                    continue;
                foreach (var f in fld.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var dt = f.GetCustomAttribute<DataTypeAttribute>();
                    int slot = Convert.ToInt32(f.GetRawConstantValue(), CultureInfo.InvariantCulture);
                    if (dt != null && !dt.Nullable && dt.Type.IsValueType && slot < SlotCount && Types[slot] == dt.Type)
                        result.Add(slot);
                }
            }
            return result.Distinct().ToArray();
        }

        /// <summary>The property of the given name (a slot or a child list).</summary>
        public EntityPropertyMeta this[string name]
        {
            get
            {
                if (TryGetSlot(name, out int slot))
                    return new EntityPropertyMeta(Names[slot]);
                throw new ArgumentException("No property " + name + " in " + Type.Name, nameof(name));
            }
        }
    }

    /// <summary>One property of an entity: its name and caption.</summary>
    public sealed class EntityPropertyMeta
    {
        public EntityPropertyMeta(string name) { Name = name; }

        public string Name { get; }

        public string Caption => Name;
    }
}
