// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the registry of entity types. RegisterAll finds X_Entity, X_Ref and X_TRIT in an assembly by
// their names; the default sort orders and search columns are kept here too.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Briraria.Delo.Common
{
    public static partial class EntitiesFactory
    {
        private static readonly ConcurrentDictionary<string, Type> _entities = new(StringComparer.OrdinalIgnoreCase);
        private static readonly ConcurrentDictionary<Type, Type> _refs = new();
        private static readonly ConcurrentDictionary<Type, Type> _trits = new();
        private static readonly ConcurrentDictionary<Type, Type> _refToEntity = new();
        private static readonly ConcurrentDictionary<Type, string> _orderBy = new();
        private static readonly ConcurrentDictionary<string, string> _columns = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers every entity of the assembly with its reference and save-rule types.</summary>
        public static void RegisterAll(Assembly assembly)
        {
            var types = assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToList();
            var byName = types.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            foreach (var t in types.Where(t => typeof(EntityBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                string name = GetEntityName(t);
                _entities[name] = t;
                string baseName = t.Name.EndsWith("_Entity") ? t.Name.Substring(0, t.Name.Length - 7) : t.Name;
                if (byName.TryGetValue(baseName + "_Ref", out var r) && typeof(EntityBaseRef).IsAssignableFrom(r))
                {
                    _refs[t] = r;
                    _refToEntity[r] = t;
                }
                if (byName.TryGetValue(baseName + "_TRIT", out var trit) && typeof(EntityTRIT).IsAssignableFrom(trit))
                    _trits[t] = trit;
            }
        }

        /// <summary>Reads the search columns (name and SQL expression) declared in a dictionary resource.</summary>
        public static void RegisterColums(Assembly assembly, string resourceName)
        {
            using var stream = ResourceHelper.Open(assembly, resourceName);
            var doc = XDocument.Load(stream);
            foreach (var col in doc.Descendants("Column"))
            {
                string table = (string)col.Attribute("Table");
                string name = (string)col.Attribute("Name");
                if (name != null)
                    _columns[(table == null ? "" : table + ".") + name] = (string)col.Attribute("Expr") ?? col.Value;
            }
        }

        /// <summary>The SQL expression registered for a search column, or null.</summary>
        public static string GetColumn(string table, string name) =>
            _columns.TryGetValue(table + "." + name, out var e) || _columns.TryGetValue(name, out e) ? e : null;

        /// <summary>Keeps the default sort order of an entity: columns separated by '|', each may end in DESC.</summary>
        public static void RegisterDefaultOrderBy(Type entityType, string orderBy) => _orderBy[entityType] = orderBy;

        public static string GetDefaultOrderBy(Type entityType) => _orderBy.TryGetValue(entityType, out var o) ? o : null;

        public static string GetEntityName(EntityBase entity) => GetEntityName(entity.GetType());

        /// <summary>The entity's name; for a reference type, the name of the entity it points at.</summary>
        public static string GetEntityName(Type entityType) =>
            EntityMetadata.Of(typeof(EntityBaseRef).IsAssignableFrom(entityType) ? GetEntityTypeByRef(entityType) ?? entityType : entityType).Table;

        public static Type GetEntityType(string entityName) => _entities.TryGetValue(entityName, out var t) ? t : null;

        public static Type GetRefType(Type entityType)
        {
            if (_refs.TryGetValue(entityType, out var r))
                return r;
            string baseName = entityType.Name.EndsWith("_Entity") ? entityType.Name.Substring(0, entityType.Name.Length - 7) : entityType.Name;
            r = entityType.Assembly.GetType(entityType.Namespace + "." + baseName + "_Ref");
            if (r != null)
                _refs[entityType] = r;
            return r;
        }

        public static Type GetRefType(string entityName)
        {
            var t = GetEntityType(entityName);
            return t == null ? null : GetRefType(t);
        }

        public static Type GetTritType(Type entityType)
        {
            for (var t = entityType; t != null && t != typeof(EntityBase); t = t.BaseType)
                if (_trits.TryGetValue(t, out var trit))
                    return trit;
            return null;
        }

        /// <summary>The entity type a reference type points at, found by its name (X_Ref to X_Entity).</summary>
        public static Type GetEntityTypeByRef(Type refType)
        {
            return _refToEntity.GetOrAdd(refType, rt =>
            {
                for (var t = rt; t != null && t != typeof(EntityBaseRef); t = t.BaseType)
                {
                    if (t.IsGenericType && t.GetGenericArguments().Length >= 1 && typeof(EntityBase).IsAssignableFrom(t.GetGenericArguments()[0]))
                        return t.GetGenericArguments()[0];
                    if (t.Name.EndsWith("_Ref"))
                    {
                        var e = t.Assembly.GetType(t.Namespace + "." + t.Name.Substring(0, t.Name.Length - 4) + "_Entity");
                        if (e != null)
                            return e;
                    }
                }
                return null;
            });
        }

        public static IEnumerable<Type> EntityTypes => _entities.Values;
    }

    /// <summary>Opens an embedded resource by its name, with or without the assembly's prefix.</summary>
    public static class ResourceHelper
    {
        public static Stream Open(Assembly assembly, string name)
        {
            var s = assembly.GetManifestResourceStream(name)
                ?? assembly.GetManifestResourceStream(assembly.GetName().Name + "." + name);
            if (s == null)
                throw AppTrace.Err("Ресурс {0} не найден в сборке {1}.", name, assembly.GetName().Name);
            return s;
        }
    }
}
