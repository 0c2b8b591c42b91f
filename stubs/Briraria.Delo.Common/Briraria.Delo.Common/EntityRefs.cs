// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// references to entities. A reference is its entity type and its key values, named by the key
// columns; two references are equal when both are.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Briraria.Delo.Common
{
    [Serializable]
    public class EntityBaseRef : IEquatable<EntityBaseRef>
    {
        private readonly List<KeyValuePair<string, object>> _keys = new();

        /// <summary>A key value by its column name.</summary>
        public object this[string name]
        {
            get
            {
                var names = Keys;
                var values = KeyValues;
                for (int i = 0; i < names.Length; i++)
                    if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase))
                        return values[i];
                return null;
            }
            protected set
            {
                int i = _keys.FindIndex(k => k.Key == name);
                if (i >= 0)
                    _keys[i] = new KeyValuePair<string, object>(name, value);
                else
                    _keys.Add(new KeyValuePair<string, object>(name, value));
            }
        }

        /// <summary>The names of the key columns.</summary>
        public virtual string[] Keys => _keys.Select(k => k.Key).ToArray();

        /// <summary>The key values, in the order of <see cref="Keys"/>.</summary>
        public virtual object[] KeyValues => _keys.Select(k => k.Value).ToArray();

        /// <summary>The entity type this reference points at.</summary>
        public virtual Type EntityType => EntitiesFactory.GetEntityTypeByRef(GetType());

        /// <summary>How <c>Entity</c> loads the object.</summary>
        public LoadOptions LoadOptions { get; set; }

        protected T LoadEntity<T>() where T : EntityBase => EntityHelper.Load<T>(this, LoadOptions);

        public bool SameAs(EntityBaseRef other) => Equals(other);

        public bool SameAs(EntityBase entity) => entity != null && Equals(entity.Ref);

        public bool Equals(EntityBaseRef other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (EntityType != other.EntityType && GetType() != other.GetType())
                return false;
            var a = KeyValues;
            var b = other.KeyValues;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (EntityMetadata.KeyText(a[i]) != EntityMetadata.KeyText(b[i]))
                    return false;
            return true;
        }

        public override bool Equals(object obj) => obj is EntityBaseRef r && Equals(r);

        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(EntityType?.FullName ?? GetType().FullName);
            foreach (var v in KeyValues)
                h.Add(EntityMetadata.KeyText(v));
            return h.ToHashCode();
        }

        public static bool operator ==(EntityBaseRef a, EntityBaseRef b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(EntityBaseRef a, EntityBaseRef b) => !(a == b);

        /// <summary>The key as text: the value alone for a one-column key, NAME=VALUE pairs joined
        /// by ';' otherwise.</summary>
        public override string ToString()
        {
            var values = KeyValues;
            if (values.Length == 1 && !(this is CompositePKEntityBaseRef))
                return EntityMetadata.KeyText(values[0]);
            var names = Keys;
            return string.Join(";", names.Select((n, i) => n + "=" + EntityMetadata.KeyText(values[i])));
        }
    }

    /// <summary>A reference made of one value of type TKey.</summary>
    [Serializable]
    public abstract class EntitySimpleRef<T, TKey> : EntityBaseRef where T : EntityBase
    {
        protected EntitySimpleRef(TKey value) { Value = value; }

        public TKey Value { get; }

        public override string[] Keys => EntityMetadata.Of(typeof(T)).KeyColumns;

        public override object[] KeyValues => new object[] { Value };

        public override Type EntityType => typeof(T);

        public T Entity => LoadEntity<T>();
    }

    [Serializable]
    public class EntityLongRef<T> : EntitySimpleRef<T, long> where T : EntityBase
    {
        public EntityLongRef(long value) : base(value) { }
    }

    [Serializable]
    public class EntityIntRef<T> : EntitySimpleRef<T, int> where T : EntityBase
    {
        public EntityIntRef(int value) : base(value) { }
    }

    [Serializable]
    public class EntityStringRef<T> : EntitySimpleRef<T, string> where T : EntityBase
    {
        public EntityStringRef(string value) : base(value) { }
    }

    /// <summary>A reference to a tree node by its DUE code; the code is also its path.</summary>
    [Serializable]
    public class EntityDueRef<T> : EntityStringRef<T> where T : EntityBase
    {
        public EntityDueRef(string due) : base(due) { }
    }

    /// <summary>A reference made of several named key values.</summary>
    [Serializable]
    public class CompositePKEntityBaseRef : EntityBaseRef
    {
        public CompositePKEntityBaseRef() { }

        /// <summary>Rebuilds a reference from the text its ToString gave.</summary>
        public CompositePKEntityBaseRef(string compositePrimaryKey)
        {
            var type = EntityType;
            var meta = type == null ? null : EntityMetadata.Of(type);
            foreach (var part in (compositePrimaryKey ?? string.Empty).Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0)
                    continue;
                string name = part.Substring(0, eq);
                object value = part.Substring(eq + 1);
                if (meta != null && meta.TryGetSlot(name, out int slot))
                    value = EntityMetadata.ConvertTo(value, meta.Types[slot]);
                this[name] = value;
            }
        }

        public new object this[string name]
        {
            get => base[name];
            set => base[name] = value;
        }
    }
}
