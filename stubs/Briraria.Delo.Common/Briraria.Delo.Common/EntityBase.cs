// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the base of every entity. Values live in _values slots laid out by EntityMetadata; names that
// are no slot (extra attributes, columns added at run time) live beside them. Child lists load
// on first read through the child's reference to its owner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    [Serializable]
    public abstract partial class EntityBase : ICloneable
    {
        protected object[] _values;
        private Dictionary<string, object> _extra;
        private HashSet<string> _dirty;
        private EntityStateEnum _state;
        // Value-typed slots not set yet: their typed properties read the type's default, the
        // indexer reads null.
        private HashSet<int> _unset;

        protected EntityBase()
        {
            _values = new object[Meta.SlotCount];
            _dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _state = EntityStateEnum.New;
            foreach (var i in Meta.ValueSlots)
            {
                var t = Meta.Types[i];
                if (t != null && t.IsValueType && Nullable.GetUnderlyingType(t) == null)
                {
                    _values[i] = Activator.CreateInstance(t);
                    (_unset ??= new HashSet<int>()).Add(i);
                }
            }
        }

        public EntityMetadata Meta => EntityMetadata.Of(GetType());

        internal void InitProbe(object[] values)
        {
            _values = values;
            _dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _unset = null;
        }

        public abstract EntityBaseRef Ref { get; }

        public virtual EntityBaseRef OwnerRef => null;

        public EntityStateEnum _State
        {
            get => _state;
            set => _state = value;
        }

        /// <summary>Names of the values changed since load or creation.</summary>
        public ICollection<string> _DirtyFields => _dirty;

        public bool IsDirty(string name) => _dirty.Contains(name);

        public bool IsState(params EntityStateEnum[] states) => states.Contains(_state);

        /// <summary>Names of all values this entity holds: its slots and its extra values.</summary>
        public IEnumerable<string> FieldNames =>
            Meta.ValueSlots.Select(i => Meta.Names[i]).Concat(_extra?.Keys ?? Enumerable.Empty<string>());

        protected void SetVal(int slot, object value)
        {
            var meta = Meta;
            value = EntityMetadata.ConvertTo(value, meta.Types[slot]);
            var old = _values[slot];
            bool wasUnset = Assign(slot);
            _values[slot] = value;
            foreach (var (a, b) in meta.Aliases)
            {
                if (a == slot) _values[b] = value;
                else if (b == slot) _values[a] = value;
            }
            if (meta.IsList(slot) || (Equals(old, value) && !wasUnset))
                return;
            MarkDirty(meta.Names[slot]);
        }

        public void SetVal(string name, object value)
        {
            if (Meta.TryGetSlot(name, out int slot))
            {
                SetVal(slot, value);
                return;
            }
            _extra ??= new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            _extra.TryGetValue(name, out var old);
            _extra[name] = value;
            if (!Equals(old, value))
                MarkDirty(name);
        }

        private void MarkDirty(string name)
        {
            if (name != null)
                _dirty.Add(name);
            if (_state == EntityStateEnum.Unmodified)
                _state = EntityStateEnum.Modified;
        }

        [ThreadStatic] private static List<string> _namesRead;

        internal static bool ReadingNames => _namesRead != null;

        /// <summary>The names a call reads by name (this["NAME"]) on an entity with no values yet.</summary>
        internal static List<string> NamesRead(Action read)
        {
            var names = _namesRead = new List<string>();
            try { read(); }
            catch (Exception) { }
            finally { _namesRead = null; }
            return names;
        }

        public object this[string name]
        {
            get
            {
                if (_namesRead != null)
                {
                    _namesRead.Add(name);
                    return null;
                }
                if (Meta.TryGetSlot(Meta.StoredName(name), out int slot))
                {
                    if (Meta.IsList(slot) && _values[slot] == null)
                        _values[slot] = EntityHelper.LoadChildren(this, Meta.ListSlots[slot]);
                    return _unset != null && _unset.Contains(slot) ? null : _values[slot];
                }
                return _extra != null && _extra.TryGetValue(name, out var v) ? v : null;
            }
            set => SetVal(name, value);
        }

        /// <summary>The value under a name, when the entity has that name (a slot or an extra value).</summary>
        public bool TryGetValue(string name, out object value)
        {
            if (Meta.TryGetSlot(name, out _) || (_extra != null && _extra.ContainsKey(name)))
            {
                value = this[name];
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>True when the entity has a value (slot or extra) under this name.</summary>
        public bool HasValue(string name) =>
            Meta.TryGetSlot(name, out _) ? this[name] != null : _extra != null && _extra.ContainsKey(name);

        /// <summary>Puts a value read from the database, leaving the entity unchanged.</summary>
        internal void LoadValue(string name, object value)
        {
            if (Meta.TryGetSlot(name, out int slot))
            {
                if (Meta.IsList(slot))
                    return;
                value = EntityMetadata.ConvertTo(value, Meta.Types[slot]);
                // A NULL of a value-typed field stays unset: its default through the property.
                if (value == null && _unset != null && _unset.Contains(slot))
                    return;
                Assign(slot);
                _values[slot] = value;
                foreach (var (a, b) in Meta.Aliases)
                {
                    if (a == slot) _values[b] = value;
                    else if (b == slot) _values[a] = value;
                }
            }
            else
            {
                _extra ??= new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                _extra[name] = value is DBNull ? null : value;
            }
        }

        /// <summary>Marks a slot (and its aliases) set; true when it was not set before.</summary>
        private bool Assign(int slot)
        {
            if (_unset == null || !_unset.Remove(slot))
                return false;
            foreach (var (a, b) in Meta.Aliases)
            {
                if (a == slot) _unset.Remove(b);
                else if (b == slot) _unset.Remove(a);
            }
            return true;
        }

        /// <summary>Marks the entity as just loaded or just saved.</summary>
        public void AcceptChanges()
        {
            _dirty.Clear();
            _state = EntityStateEnum.Unmodified;
        }

        /// <summary>The loaded child lists of this entity, or all of them when <paramref name="load"/>.</summary>
        internal IEnumerable<IList> ChildLists(bool load)
        {
            foreach (var slot in Meta.ListSlots.Keys.OrderBy(i => i))
            {
                if (_values[slot] == null && load)
                    _ = this[Meta.Names[slot]];
                if (_values[slot] is IList list)
                    yield return list;
            }
        }

        /// <summary>The names of the child lists loaded so far.</summary>
        internal IEnumerable<string> LoadedListNames => Meta.ListSlots.Keys.Where(s => _values[s] != null).Select(s => Meta.Names[s]).ToList();

        /// <summary>Child entities of type T: the loaded ones, or every level when <paramref name="deep"/>.</summary>
        public IEnumerable<T> Children<T>(bool deep) where T : EntityBase => Children<T>(deep, false);

        public IEnumerable<EntityBase> Children(bool deep) => Children<EntityBase>(deep, false);

        public IEnumerable<T> Children<T>(bool deep, bool load) where T : EntityBase
        {
            foreach (var list in ChildLists(load).ToList())
            {
                foreach (EntityBase child in list)
                {
                    if (child is T t)
                        yield return t;
                    if (deep)
                        foreach (var grand in child.Children<T>(true, load))
                            yield return grand;
                }
            }
        }

        /// <summary>A copy with the same values and state; loaded child lists are copied too.</summary>
        public virtual object Clone()
        {
            var copy = (EntityBase)MemberwiseClone();
            copy._values = (object[])_values.Clone();
            copy._dirty = new HashSet<string>(_dirty, StringComparer.OrdinalIgnoreCase);
            copy._unset = _unset == null ? null : new HashSet<int>(_unset);
            copy._extra = _extra == null ? null : new Dictionary<string, object>(_extra, StringComparer.OrdinalIgnoreCase);
            foreach (var slot in Meta.ListSlots.Keys)
            {
                if (_values[slot] is IList list)
                {
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (EntityBase child in list)
                        newList.Add(child.Clone());
                    copy._values[slot] = newList;
                }
            }
            return copy;
        }

        /// <summary>Entities are equal when they are the same object or of one type with the same key.</summary>
        public override bool Equals(object obj) => obj is EntityBase other && SameAs(other);

        public override int GetHashCode() =>
            Changes.SafeRef(this) is EntityBaseRef r ? HashCode.Combine(GetType(), r) : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{GetType().Name}[{Ref}]";
    }

    /// <summary>An entity whose key is made of several columns.</summary>
    [Serializable]
    public abstract class CompositePKEntityBase : EntityBase
    {
    }
}
