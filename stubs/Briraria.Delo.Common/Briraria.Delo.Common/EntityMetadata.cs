// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the layout of an entity type, read from the private Fld enums of the type and its bases.
// A slot's name is its Fld member's name and is the column of the same name; the table is the
// type name less "_Entity", or EntityMeta.Table. A type with no Fld enum takes a slot for each
// name its properties read, of the property's type.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Briraria.Delo.Common
{
    public sealed partial class EntityMetadata
    {
        private static readonly ConcurrentDictionary<Type, EntityMetadata> _all = new();

        public static EntityMetadata Of(Type type) =>
            EntityBase.ReadingNames ? throw new InvalidOperationException() : _all.GetOrAdd(type, t => new EntityMetadata(t));

        public Type Type { get; }
        public string Table { get; }
        public int SlotCount { get; }
        public string[] Names { get; }
        public Type[] Types { get; }
        /// <summary>Child list slots and the entity type of their items.</summary>
        public IReadOnlyDictionary<int, Type> ListSlots => _lists;
        /// <summary>Pairs of slots that hold the same value (Substitute properties).</summary>
        public IReadOnlyList<(int, int)> Aliases => _aliases;

        private readonly Dictionary<string, int> _index = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, Type> _lists = new();
        private readonly List<(int, int)> _aliases = new();
        private readonly List<string> _declaredKeys = new();
        private string[] _keyColumns;
        private readonly ConcurrentDictionary<Type, string[]> _ownerColumns = new();

        private EntityMetadata(Type type)
        {
            Type = type;
            var meta = type.GetCustomAttribute<EntityMetaAttribute>(true);
            Table = meta?.Table ?? (type.Name.EndsWith("_Entity") ? type.Name.Substring(0, type.Name.Length - 7) : type.Name);

            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            var names = new SortedDictionary<int, string>();
            var types = new Dictionary<int, Type>();
            var substitutes = new List<(string, int)>();
            foreach (var t in chain)
            {
                var fld = t.GetNestedType("Fld", BindingFlags.NonPublic | BindingFlags.Public);
                if (fld == null || !fld.IsEnum)
                    continue;
                foreach (var f in fld.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.Name == "NextFldNum")
                        continue;
                    int slot = Convert.ToInt32(f.GetRawConstantValue(), CultureInfo.InvariantCulture);
                    names[slot] = f.Name;
                    var dt = f.GetCustomAttribute<DataTypeAttribute>();
                    if (dt != null)
                        types[slot] = dt.Nullable && dt.Type.IsValueType ? typeof(Nullable<>).MakeGenericType(dt.Type) : dt.Type;
                    var ep = f.GetCustomAttribute<EntityPropertyAttribute>();
                    if (ep != null)
                    {
                        if ((ep.Flags & EntityPropertyFlags.Key) != 0)
                            _declaredKeys.Add(f.Name);
                        if (ep.SourceType == SourceTypes.Substitute && ep.Name != null && ep.Name != f.Name)
                            substitutes.Add((ep.Name, slot));
                        if (ep.RefKinds == RefKinds.List && ep.RefType != null)
                            _lists[slot] = ep.RefType;
                    }
                }
            }
            // Entities with no Fld enum (WF_LIBRARY, PROT…), and child lists declared with no slot
            // (USER_CL's UFOLDER_List): a slot for each name their properties read, of the property's type.
            int next = names.Count == 0 ? 2 : names.Keys.Max() + 1;
            foreach (var (name, propType) in NamedProperties(type, names.Count == 0))
                if (!names.ContainsValue(name))
                {
                    types[next] = propType;
                    names[next++] = name;
                }
            SlotCount = names.Count == 0 ? 2 : Math.Max(2, names.Keys.Max() + 1);
            Names = new string[SlotCount];
            Types = new Type[SlotCount];
            foreach (var kv in names)
            {
                Names[kv.Key] = kv.Value;
                _index[kv.Value] = kv.Key;
                var prop = FindProperty(type, kv.Value);
                Types[kv.Key] = types.TryGetValue(kv.Key, out var dt) ? dt : prop?.PropertyType ?? typeof(object);
                if (!_lists.ContainsKey(kv.Key) && Types[kv.Key].IsGenericType
                    && Types[kv.Key].GetGenericTypeDefinition() == typeof(List<>)
                    && typeof(EntityBase).IsAssignableFrom(Types[kv.Key].GetGenericArguments()[0]))
                    _lists[kv.Key] = Types[kv.Key].GetGenericArguments()[0];
            }
            foreach (var kv in _lists)
                Types[kv.Key] = typeof(List<>).MakeGenericType(kv.Value);
            foreach (var (name, slot) in substitutes)
            {
                if (_index.TryGetValue(name, out var other))
                    _aliases.Add((other, slot));
                else
                    _index[name] = slot;
            }
        }

        /// <summary>The names the properties of a type read by name (this["NAME"]), with the types the
        /// properties declare: of every property when <paramref name="all"/>, else of the child lists.</summary>
        private static IEnumerable<(string, Type)> NamedProperties(Type type, bool all)
        {
            if (type.IsAbstract || !typeof(EntityBase).IsAssignableFrom(type))
                yield break;
            var e = (EntityBase)RuntimeHelpers.GetUninitializedObject(type);
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length > 0 || p.GetMethod == null || p.DeclaringType == typeof(EntityBase)
                    || typeof(EntityBaseRef).IsAssignableFrom(p.PropertyType))
                    continue;
                var pt = p.PropertyType;
                bool list = pt.IsGenericType && pt.GetGenericTypeDefinition() == typeof(List<>) && typeof(EntityBase).IsAssignableFrom(pt.GetGenericArguments()[0]);
                if (!all && !list)
                    continue;
                var read = EntityBase.NamesRead(() => p.GetValue(e));
                if (read.Count == 1 && (list || p.SetMethod != null || read[0] == p.Name))
                    yield return (read[0], pt);
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p;
            }
            return null;
        }

        public bool TryGetSlot(string name, out int slot) => _index.TryGetValue(name, out slot);

        public bool IsList(int slot) => _lists.ContainsKey(slot);

        /// <summary>Slots that are stored in the table: not lists, and not the slots of a base
        /// class whose property the entity maps onto a column of its own.</summary>
        public IEnumerable<int> ValueSlots => Enumerable.Range(0, SlotCount).Where(i => Names[i] != null && !_lists.ContainsKey(i) && !Displaced.Contains(i));

        private HashSet<int> _displaced;
        private readonly Dictionary<string, string> _storedAs = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The stored field a property reads: NAME for MEDO_NODE_CL's CLASSIF_NAME,
        /// ISN_CITIZEN for CITIZEN's ISN_LCLASSIF; the name itself for any other.</summary>
        public string StoredName(string name) => !_probingDisplaced && Displaced != null && _storedAs.TryGetValue(name, out var stored) ? stored : name;

        // Set while Displaced reads the properties of a probe, whose reads by name take each name as it is.
        [ThreadStatic] private static bool _probingDisplaced;

        /// <summary>Slots whose same-named property reads another slot (CITIZEN's ISN_LCLASSIF is
        /// ISN_CITIZEN), and the slots that a Substitute property names.</summary>
        private HashSet<int> Displaced
        {
            get
            {
                if (_displaced != null)
                    return _displaced;
                var result = new HashSet<int>(_aliases.Select(a => a.Item1));
                if (!Type.IsAbstract)
                {
                    var e = (EntityBase)RuntimeHelpers.GetUninitializedObject(Type);
                    var values = new object[SlotCount];
                    for (int i = 0; i < SlotCount; i++)
                        values[i] = Names[i] == null || IsList(i) ? null : ProbeValue(Types[i], i);
                    e.InitProbe(values);
                    bool outer = _probingDisplaced;
                    _probingDisplaced = true;
                    for (int i = 0; i < SlotCount; i++)
                    {
                        if (Names[i] == null || IsList(i) || values[i] == null)
                            continue;
                        var prop = Type.GetProperty(Names[i], BindingFlags.Public | BindingFlags.Instance);
                        if (prop == null || prop.GetIndexParameters().Length > 0 || prop.GetMethod == null)
                            continue;
                        try
                        {
                            var v = prop.GetValue(e);
                            if (v != null && KeyText(v) != KeyText(values[i]) && values.Any(o => o != null && KeyText(o) == KeyText(v)))
                            {
                                result.Add(i);
                                _storedAs[Names[i]] = Names[Array.FindIndex(values, o => o != null && KeyText(o) == KeyText(v))];
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    _probingDisplaced = outer;
                }
                return _displaced = result;
            }
        }

        /// <summary>The columns that make the key of this entity, in the order of its reference.</summary>
        public string[] KeyColumns
        {
            get
            {
                if (_keyColumns == null)
                {
                    var probed = Probe(e => e.Ref);
                    _keyColumns = probed ?? _declaredKeys.ToArray();
                }
                return _keyColumns;
            }
        }

        /// <summary>The columns of this (child) entity that hold the key of an owner of the given
        /// entity type, or null when this type has no reference to it.</summary>
        public string[] OwnerColumns(Type ownerType)
        {
            return _ownerColumns.GetOrAdd(ownerType, ot =>
            {
                var refType = EntitiesFactory.GetRefType(ot);
                var own = Probe(e => e.OwnerRef, r => r.EntityType == ot) ?? ProbeOwnerKind(ot);
                if (own != null)
                    return own;
                foreach (var p in Type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (p.GetIndexParameters().Length > 0 || !typeof(EntityBaseRef).IsAssignableFrom(p.PropertyType))
                        continue;
                    if (refType != null && p.PropertyType != refType && !(p.PropertyType == typeof(EntityBaseRef)))
                        continue;
                    var cols = Probe(e => (EntityBaseRef)p.GetValue(e), r => r.EntityType == ot);
                    if (cols != null)
                        return cols;
                }
                var discriminated = DiscriminatedOwner(ot);
                if (discriminated != null)
                    return discriminated.Item1;
                // Rows that name their owner by KIND_OWNER and ISN_OWNER (the tags of a citizen, of an
                // organisation): the owner's kind of object (BRIRARIA_OBJECTS) and its one number.
                if (_index.ContainsKey("KIND_OWNER") && _index.ContainsKey("ISN_OWNER") && ObjectKind(ot) is var (objectKind, number))
                {
                    _ownerKinds[ot] = ("KIND_OWNER", new[] { objectKind });
                    _ownerNumbers[ot] = number;
                    return new[] { "ISN_OWNER" };
                }
                // No reference to the owner: the columns named as the owner's key columns (USER_PARMS.ISN_USER_OWNER of SYS_PARMS).
                var ownerKeys = EntityMetadata.Of(ot).KeyColumns;
                return ownerKeys != null && ownerKeys.Length > 0 && ownerKeys.All(k => Names.Contains(k, StringComparer.OrdinalIgnoreCase)) ? ownerKeys : null;
            });
        }

        private readonly ConcurrentDictionary<Type, string> _ownerNumbers = new();

        /// <summary>The values of an owner that this entity's owner columns hold: the owner's key, or the
        /// number a row of KIND_OWNER and ISN_OWNER names it by (ISN_NODE of a tree entry keyed by DUE).</summary>
        public object[] OwnerValues(EntityBase owner) =>
            OwnerColumns(owner.GetType()) != null && _ownerNumbers.TryGetValue(owner.GetType(), out var number) ? new[] { owner[number] } : owner.Ref?.KeyValues;

        /// <summary>The kind of object (BRIRARIA_OBJECTS) of an entity type and the column of its one number
        /// (its key, or ISN_NODE of a tree entry keyed by DUE), or null.</summary>
        private static (int, string)? ObjectKind(Type type)
        {
            var meta = Of(type);
            var head = WorkContext.Current?.Head;
            var number = meta.KeyColumns.Length != 1 ? null : meta.KeyColumns[0] == "DUE" ? "ISN_NODE" : meta.KeyColumns[0];
            if (head == null || number == null || !meta.TryGetSlot(number, out int slot)
                || !(Nullable.GetUnderlyingType(meta.Types[slot]) ?? meta.Types[slot]).IsPrimitive)
                return null;
            int? kind = null;
            head.Query("SELECT ISN_BRIRARIA_OBJECTS FROM BRIRARIA_OBJECTS WHERE NAME = @name AND KEY_COLUMN = @key",
                new Dictionary<string, object> { ["name"] = meta.Table, ["key"] = meta.KeyColumns[0] },
                (r, n) => { if (r.Read()) kind = Convert.ToInt32(r.GetValue(0)); });
            return kind == null ? null : (kind.Value, number);
        }

        /// <summary>Whether a column holds a key: the entity's own, one that a reference property (the
        /// owner's among them) is built from, or an internal code (ISN_…, …_ISN).</summary>
        public bool IsReferenceColumn(string name)
        {
            if (_referenceColumns == null)
            {
                var set = new HashSet<string>(KeyColumns, StringComparer.OrdinalIgnoreCase);
                foreach (var p in Type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (p.GetIndexParameters().Length == 0 && typeof(EntityBaseRef).IsAssignableFrom(p.PropertyType))
                        set.UnionWith(RefColumns(p) ?? Array.Empty<string>());
                _referenceColumns = set;
            }
            return _referenceColumns.Contains(name) || name.StartsWith("ISN_", StringComparison.OrdinalIgnoreCase)
                || name.EndsWith("_ISN", StringComparison.OrdinalIgnoreCase);
        }

        private HashSet<string> _referenceColumns;

        /// <summary>The columns a reference property of this entity is built from, or null.</summary>
        public string[] RefColumns(PropertyInfo property) =>
            _refColumns.GetOrAdd(property, p => Probe(e => (EntityBaseRef)p.GetValue(e)));

        private readonly ConcurrentDictionary<PropertyInfo, string[]> _refColumns = new();

        /// <summary>
        /// Fills a fresh instance with a distinct value in every slot, reads a reference from it and
        /// finds which slots its key values came from.
        /// </summary>
        private string[] Probe(Func<EntityBase, EntityBaseRef> get, Func<EntityBaseRef, bool> accept = null, int fixedSlot = -1, object fixedValue = null)
        {
            if (Type.IsAbstract)
                return null;
            try
            {
                var e = (EntityBase)RuntimeHelpers.GetUninitializedObject(Type);
                var values = new object[SlotCount];
                for (int i = 0; i < SlotCount; i++)
                    values[i] = Names[i] == null || IsList(i) ? null : ProbeValue(Types[i], i);
                if (fixedSlot >= 0)
                    values[fixedSlot] = fixedValue;
                foreach (var (a, b) in _aliases)
                    values[a] = values[b];
                e.InitProbe(values);
                var displaced = Displaced;
                var r = get(e);
                if (r == null || (accept != null && !accept(r)))
                    return null;
                var keyValues = r.KeyValues;
                var cols = new string[keyValues.Length];
                for (int k = 0; k < keyValues.Length; k++)
                {
                    var s = KeyText(keyValues[k]);
                    int slot = -1;
                    for (int i = 0; i < values.Length && slot < 0; i++)
                        if (values[i] != null && !displaced.Contains(i) && KeyText(values[i]) == s)
                            slot = i;
                    if (slot < 0)
                        return null;
                    cols[k] = Names[slot];
                }
                return cols;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static object ProbeValue(Type t, int i)
        {
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (u == typeof(long)) return 7_300_000_000L + i;
            if (u == typeof(int)) return 73_000 + i;
            if (u == typeof(short)) return (short)(7300 + i);
            if (u == typeof(decimal)) return 73_000m + i;
            if (u == typeof(double)) return 73_000d + i;
            if (u == typeof(string)) return "\u0001" + i.ToString(CultureInfo.InvariantCulture) + ".";
            if (u == typeof(DateTime)) return new DateTime(1973, 1, 1).AddDays(i);
            if (u == typeof(bool)) return true;
            if (u == typeof(Guid)) return new Guid(i, 0, 0, new byte[8]);
            if (u.IsEnum) return Enum.ToObject(u, 0);
            if (u == typeof(byte[])) return new byte[] { (byte)i };
            if (u == typeof(object)) return 7_300_000_000L + i;
            return null;
        }

        public static string KeyText(object v) => v switch
        {
            null => null,
            string s => s,
            DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
            IConvertible c when v.GetType().IsEnum => Convert.ToInt64(c, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            IConvertible c => c.ToString(CultureInfo.InvariantCulture),
            _ => v.ToString(),
        };

        /// <summary>Converts a value read from the database or given by a caller to the slot's type.</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull)
                return null;
            if (type == null || type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            var u = Nullable.GetUnderlyingType(type) ?? type;
            if (u.IsInstanceOfType(value))
                return value;
            if (u.IsEnum)
                return Enum.ToObject(u, Convert.ChangeType(value, Enum.GetUnderlyingType(u), CultureInfo.InvariantCulture));
            if (value is Enum)
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            if (u == typeof(Guid))
                return value is string gs ? Guid.Parse(gs) : value;
            if (u == typeof(string))
                return value is DateTime dt ? dt.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u))
            {
                if (value is string str && str.Length == 0)
                    return null;
                return Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
            }
            return value;
        }
    }
}
