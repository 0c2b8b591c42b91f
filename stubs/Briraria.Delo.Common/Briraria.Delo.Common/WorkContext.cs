// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the context of one request: who works (UserID), its session, its parameters, per-context
// objects (Get<T>), a cache and the database connection (Head). WorkContext.Current is the
// context of the calling flow; the host opens one with WorkContext.Open.
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.DB;
using Microsoft.Extensions.Configuration;

namespace Briraria.Delo.Common
{
    public partial class RequestContextBase
    {
        private readonly ConcurrentDictionary<string, object> _params = new(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<Type, object> _objects = new();

        /// <summary>The ISN of the user (USER_CL.ISN_LCLASSIF) this context works for.</summary>
        public object UserID { get; set; }

        /// <summary>The session of the user, when it has one.</summary>
        public long? ISL_SID { get; set; }

        /// <summary>Whether save rules check the user's rights.</summary>
        public bool VerifyRights { get; set; } = true;

        /// <summary>The change set of this context: the one being saved, else the request's own (made on first use).</summary>
        public Changes Changes { get => _changes ??= new Changes(); set => _changes = value; }
        private Changes _changes;

        /// <summary>The references of what changed in this context since its last save was reported.</summary>
        public HashSet<EntityBaseRef> ChangedRefs { get; } = new();

        public void SetParam(string name, object value) => _params[name] = value;

        public object GetParam(string name) => _params.TryGetValue(name, out var v) ? v : null;

        public T GetParam<T>(string name)
        {
            var v = GetParam(name);
            if (v == null)
                return default;
            return v is T t ? t : (T)EntityMetadata.ConvertTo(v, typeof(T));
        }

        /// <summary>The per-context instance of T, created on first use.</summary>
        public T Get<T>() where T : new() => (T)_objects.GetOrAdd(typeof(T), _ => new T());

        /// <summary>A helper of type T over an entity in this context, made by the helper's static
        /// CreateHelper(entity, context), else by its (context, entity) or (entity) constructor.</summary>
        public T GetHelper<T>(EntityBase entity) where T : class
        {
            if (entity == null)
                return null;
            var created = typeof(T).GetMethod("CreateHelper", new[] { entity.GetType(), typeof(RequestContextBase) })?.Invoke(null, new object[] { entity, this });
            if (created is T made)
                return made;
            var withContext = typeof(T).GetConstructors().FirstOrDefault(c => c.GetParameters() is var p && p.Length == 2
                && p[0].ParameterType.IsInstanceOfType(this) && p[1].ParameterType.IsInstanceOfType(entity));
            return withContext != null ? (T)withContext.Invoke(new object[] { this, entity }) : (T)Activator.CreateInstance(typeof(T), entity);
        }

        protected void DropObjects() => _objects.Clear();
    }

    public partial class WorkContext : RequestContextBase, IDisposable
    {
        private static readonly AsyncLocal<WorkContext> _current = new();
        private DbHead _head;

        public static WorkContext Current
        {
            get => _current.Value;
            set => _current.Value = value;
        }

        /// <summary>Opens a context for a user and makes it current.</summary>
        public static WorkContext Open(object userId, long? sid = null)
        {
            var ctx = new WorkContext { UserID = userId, ISL_SID = sid };
            Current = ctx;
            return ctx;
        }

        /// <summary>The connection string of the database: the setting ConnectionStrings:Delo; the
        /// storage group of Briraria:GrStorage goes to the session (briraria.gr_storage), where the
        /// database's current_gr_storage() reads it.</summary>
        public static string ConnectionString
        {
            get
            {
                var cfg = StaticServiceProvider.GetService<IConfiguration>();
                var cs = cfg?.GetConnectionString("Delo") ?? Environment.GetEnvironmentVariable("ConnectionStrings__Delo")
                    ?? throw AppTrace.Err("Не задана строка соединения ConnectionStrings:Delo.");
                return int.TryParse(cfg?[ContentStorageFactory.GrStorageSetting], out int gr)
                    ? new Npgsql.NpgsqlConnectionStringBuilder(cs) { Options = "-c briraria.gr_storage=" + gr }.ConnectionString : cs;
            }
        }

        public IHead Head => _head ??= new DbHead(ConnectionString);

        /// <summary>The application's cache, shared by every context.</summary>
        public WorkCache Cache => WorkCache.Shared;

        /// <summary>Ends the current context: its connection is closed.</summary>
        public static void DropCurrent() => Current?.Dispose();

        public object GetCached(object key) => Cache[key];

        private readonly Dictionary<string, object> _cached = new();

        /// <summary>A value kept for the life of this context, made on first use.</summary>
        public T GetCached<T>(string key, Func<T> create)
        {
            if (!_cached.TryGetValue(key, out var v))
                _cached[key] = v = create();
            return (T)v;
        }

        public void ClearCache()
        {
            Cache.Clear();
            DropObjects();
        }

        public void Dispose()
        {
            _head?.Dispose();
            _head = null;
            if (Current == this)
                Current = null;
        }
    }

    public interface IMemCache
    {
        void Remove(object key);

        void ClearAll();
    }

    /// <summary>The application's cache: values by key (text, or an entity reference), which may expire.</summary>
    public class WorkCache : IMemCache
    {
        public static WorkCache Shared { get; } = new WorkCache();

        private readonly ConcurrentDictionary<object, (object Value, DateTime? Until)> _items = new();

        public object this[object key]
        {
            get => _items.TryGetValue(key, out var e) && (e.Until == null || e.Until > DateTime.Now) ? e.Value : null;
            set
            {
                if (value == null)
                    _items.TryRemove(key, out _);
                else
                    _items[key] = (value, null);
            }
        }

        /// <summary>Keeps a value for a time; the key "$ALL" asks to clear the whole cache.</summary>
        public void Insert(object key, object value, TimeSpan lifetime)
        {
            if (key is string s && s == "$ALL")
                Clear();
            else
                _items[key] = (value, DateTime.Now + lifetime);
        }

        public void Remove(object key) => _items.TryRemove(key, out _);

        public bool Contains(object key) => this[key] != null;

        public IEnumerable<object> Keys => _items.Keys;

        public void Clear() => _items.Clear();

        public void ClearAll() => Clear();
    }

    /// <summary>One shared instance of T for the whole process; RefreshInterval replaces it with a
    /// fresh one after the given number of seconds.</summary>
    public static class OneForAll<T> where T : class, new()
    {
        private static T _current;
        private static DateTime? _renewAt;

        public static T Current
        {
            get
            {
                if (_renewAt != null && DateTime.Now >= _renewAt)
                {
                    _renewAt = null;
                    _current = null;
                }
                return _current ??= new T();
            }
            set => _current = value;
        }

        /// <summary>Renews the instance after <paramref name="seconds"/> (0: at its next use).</summary>
        public static void RefreshInterval(int seconds, int repeat) => _renewAt = DateTime.Now.AddSeconds(Math.Max(0, seconds));
    }
}
