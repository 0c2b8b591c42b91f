// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// loading entities from their tables. A reference loads the row whose key columns hold its key
// values; a child list loads the rows of the child table whose owner columns hold the owner's
// key values, in the child's registered default order.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    /// <summary>How a load goes: flags combined with |, or set one by one (new LoadOptions { ForceReload = true }).</summary>
    public sealed class LoadOptions
    {
        public static readonly LoadOptions None = new();
        /// <summary>Read again from the database.</summary>
        public static readonly LoadOptions Reload = new() { ForceReload = true };
        /// <summary>A private copy that the caller will change.</summary>
        public static readonly LoadOptions ForEdit = new() { Editable = true };

        /// <summary>Read again from the database.</summary>
        public bool ForceReload { get; init; }
        /// <summary>A private copy that the caller will change.</summary>
        public bool Editable { get; init; }
        /// <summary>The loaded entity is not kept in a cache.</summary>
        public bool NonCachable { get; init; }

        public static LoadOptions operator |(LoadOptions a, LoadOptions b) => new()
        {
            ForceReload = (a?.ForceReload ?? false) || (b?.ForceReload ?? false),
            Editable = (a?.Editable ?? false) || (b?.Editable ?? false),
            NonCachable = (a?.NonCachable ?? false) || (b?.NonCachable ?? false),
        };
    }

    public static partial class EntityHelper
    {
        /// <summary>Entities are equal when their references are.</summary>
        public class EntityByRefEqualityComparer<T> : IEqualityComparer<T> where T : EntityBase
        {
            public bool Equals(T x, T y) => ReferenceEquals(x, y) || (x != null && y != null && x.Ref == y.Ref);

            public int GetHashCode(T obj) => obj?.Ref?.GetHashCode() ?? 0;
        }

        /// <summary>References are equal when they point at the same entity.</summary>
        public class EntityRefEqualityComparer<T> : IEqualityComparer<T> where T : EntityBaseRef
        {
            public bool Equals(T x, T y) => x == y;

            public int GetHashCode(T obj) => obj?.GetHashCode() ?? 0;
        }

        private static readonly ConcurrentDictionary<string, HashSet<string>> _tableColumns = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The columns of a table, read once from the database catalog.</summary>
        public static HashSet<string> TableColumns(string table)
        {
            return _tableColumns.GetOrAdd(table, t =>
            {
                var cols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                WorkContext.Current.Head.Query(
                    "SELECT column_name FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = lower(@t)",
                    new Dictionary<string, object> { ["t"] = t },
                    (r, n) => { while (r.Read()) cols.Add(r.GetString(0)); });
                return cols;
            });
        }

        /// <summary>Forgets the columns read for a table (after its columns change).</summary>
        public static void ForgetTableColumns(string table) => _tableColumns.TryRemove(table, out _);

        /// <summary>Forgets the columns read for the tables that match.</summary>
        public static void ForgetTableColumns(Func<string, bool> match)
        {
            foreach (var t in _tableColumns.Keys)
                if (match(t))
                    _tableColumns.TryRemove(t, out _);
        }

        /// <summary>An identifier (table or column) checked to be a plain name before it goes into SQL text.</summary>
        public static string Ident(string name)
        {
            if (string.IsNullOrEmpty(name) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw AppTrace.Err("Недопустимое имя объекта БД: {0}", name);
            return name;
        }

        /// <summary>Notes that an entity changed: its cached copy is dropped and the change is
        /// reported to the post-change actions of the context's save.</summary>
        public static void RegisterChanged(EntityBaseRef reference)
        {
            if (reference == null)
                return;
            WorkCache.Shared.Remove(reference);
            WorkContext.Current?.ChangedRefs.Add(reference);
        }

        public static T Load<T>(EntityBaseRef reference) where T : EntityBase => Load<T>(reference, LoadOptions.None);

        public static T Load<T>(EntityBaseRef reference, LoadOptions options) where T : EntityBase
        {
            if (reference == null)
                return null;
            var type = typeof(T) == typeof(EntityBase) || typeof(T).IsAbstract ? reference.EntityType : typeof(T);
            if (type == null)
                throw AppTrace.Err("Неизвестен тип объекта для ссылки {0}.", reference.GetType().Name);
            var cached = FromCache(reference, type, options);
            if (cached != null)
                return (T)cached;
            var names = reference.Keys;
            var values = reference.KeyValues;
            if (names == null || names.Length == 0 || names.Length != values.Length)
                throw AppTrace.Err("Не определён ключ объекта {0}.", type.Name);
            var where = new Dictionary<string, object>();
            for (int i = 0; i < names.Length; i++)
                where[names[i]] = values[i];
            return (T)ToCache(type, options, Select(type, where, null).FirstOrDefault());
        }

        public static T LoadForEdit<T>(EntityBaseRef reference) where T : EntityBase => Load<T>(reference, LoadOptions.ForEdit | LoadOptions.Reload);

        public static EntityBase LoadForEdit(EntityBaseRef reference) => LoadForEdit<EntityBase>(reference);

        public static T Reload<T>(T entity, LoadOptions options = null) where T : EntityBase =>
            entity == null ? null : (T)Load<EntityBase>(entity.Ref, options | LoadOptions.Reload);

        public static EntityBase Reload(EntityBaseRef reference, LoadOptions options = null) =>
            Load<EntityBase>(reference, options | LoadOptions.Reload);

        /// <summary>The reference of an entity type built from its one key value.</summary>
        public static EntityBaseRef RefFromPK(Type entityType, object pk)
        {
            var refType = EntitiesFactory.GetRefType(entityType) ?? throw AppTrace.Err("Нет ссылки для {0}.", entityType?.Name);
            foreach (var ctor in refType.GetConstructors())
            {
                var ps = ctor.GetParameters();
                if (ps.Length == 1)
                {
                    if (ps[0].ParameterType == typeof(string) && pk is not string && refType.IsSubclassOf(typeof(CompositePKEntityBaseRef)))
                        continue;
                    return (EntityBaseRef)ctor.Invoke(new[] { EntityMetadata.ConvertTo(pk, ps[0].ParameterType) });
                }
            }
            throw AppTrace.Err("Нет конструктора ссылки {0}.", refType.Name);
        }

        /// <summary>The children of an owner of the given type, loaded through their owner columns.</summary>
        internal static IList LoadChildren(EntityBase owner, Type childType)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(childType));
            if (owner._State == EntityStateEnum.New || WorkContext.Current == null)
                return list;
            var cols = EntityMetadata.Of(childType).OwnerColumns(owner.GetType());
            var values = EntityMetadata.Of(childType).OwnerValues(owner);
            if (cols == null || values == null)
                return list;
            if (values.Length != cols.Length || values.Any(v => v == null))
                return list;
            var where = new Dictionary<string, object>();
            for (int i = 0; i < cols.Length; i++)
                where[cols[i]] = values[i];
            if (EntityMetadata.Of(childType).OwnerKind(owner.GetType()) is { } kind)
                where[kind.Column] = kind.Values;
            foreach (var child in Select(childType, where, null))
                list.Add(child);
            return list;
        }

        /// <summary>Rows of an entity's table where the given columns equal the given values, as entities.</summary>
        internal static List<EntityBase> Select(Type type, IDictionary<string, object> where, string orderBy)
        {
            var meta = EntityMetadata.Of(type);
            var columns = TableColumns(meta.Table);
            if (columns.Count == 0)
                throw AppTrace.Err("Таблица {0} не найдена в БД.", meta.Table);
            var parameters = new Dictionary<string, object>();
            var conds = new List<string>();
            int n = 0;
            foreach (var kv in where)
            {
                string p = "w" + n++;
                conds.Add(kv.Value is Array and not byte[] ? $"{Ident(kv.Key)} = ANY(@{p})" : $"{Ident(kv.Key)} = @{p}");
                parameters[p] = kv.Value;
            }
            string sql = $"SELECT * FROM {Ident(meta.Table)}" + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "")
                + OrderByClause(type, orderBy, columns);
            return Read(type, sql, parameters);
        }

        /// <summary>ORDER BY from "A|B DESC" (the given order, else the registered default), keeping only real columns.</summary>
        internal static string OrderByClause(Type type, string orderBy, HashSet<string> columns)
        {
            orderBy ??= EntitiesFactory.GetDefaultOrderBy(type);
            if (string.IsNullOrWhiteSpace(orderBy))
                return "";
            var parts = new List<string>();
            foreach (var item in orderBy.Split('|', ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var words = item.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (!columns.Contains(words[0]))
                    continue;
                bool desc = words.Length > 1 && words[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                parts.Add(Ident(words[0]) + (desc ? " DESC" : ""));
            }
            return parts.Count == 0 ? "" : " ORDER BY " + string.Join(", ", parts);
        }

        /// <summary>Runs a SELECT and makes an unchanged entity of each row.</summary>
        internal static List<EntityBase> Read(Type type, string sql, IDictionary<string, object> parameters)
        {
            var result = new List<EntityBase>();
            WorkContext.Current.Head.Query(sql, parameters, (r, names) =>
            {
                while (r.Read())
                    result.Add(FromRow(type, r, names));
            });
            return result;
        }

        /// <summary>An unchanged entity of the given type made from the current row of a reader.</summary>
        public static EntityBase FromRow(Type type, System.Data.Common.DbDataReader r, string[] names)
        {
            var e = (EntityBase)Activator.CreateInstance(type, true);
            for (int i = 0; i < names.Length; i++)
                e.LoadValue(names[i].ToUpperInvariant(), r.IsDBNull(i) ? null : r.GetValue(i));
            // A composite key keeps its stored values as REAL_<column> (the owner before a rename), and so
            // does a key that its entity declares a REAL_<column> for (the stored row of extra attributes).
            if (e is CompositePKEntityBase || e.Meta.KeyColumns.Any(k => type.GetProperty("REAL_" + k) != null))
                foreach (var col in e.Meta.KeyColumns)
                    e.LoadValue("REAL_" + col, e[col]);
            e.AcceptChanges();
            return e;
        }
    }
}
