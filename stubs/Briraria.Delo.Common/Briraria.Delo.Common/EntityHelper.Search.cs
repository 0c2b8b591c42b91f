// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// searches. SearchArguments become one SELECT on the result table (alias t) whose conditions
// reach related tables through EXISTS sub-queries; every value is a parameter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Briraria.Delo.SearchEngine.Dictionary;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        public static List<T> Search<T>(Query<T> query) where T : EntityBase => Search<T>(query.SA);

        internal static List<T> SearchAs<T>(SearchArguments sa, Type type) =>
            Run(typeof(EntityBase).IsAssignableFrom(type) && !type.IsAbstract ? type : ResultType<EntityBase>(sa), sa).Cast<T>().ToList();

        public static List<EntityBase> Search(SearchArguments sa) => Search<EntityBase>(sa);

        public static List<T> Search<T>(SearchArguments sa) where T : EntityBase
        {
            var type = ResultType<T>(sa);
            return Run(type, sa).Cast<T>().ToList();
        }

        /// <summary>The references of the rows a search finds.</summary>
        public static List<T> SearchRef<T>(SearchArguments sa) where T : EntityBaseRef
        {
            var type = (sa.Result == null ? EntitiesFactory.GetEntityTypeByRef(typeof(T)) : null) ?? ResultType<EntityBase>(sa);
            return Run(type, sa).Select(e => e.Ref).OfType<T>().ToList();
        }

        private static Type ResultType<T>(SearchArguments sa) where T : EntityBase
        {
            if (typeof(T) != typeof(EntityBase) && !typeof(T).IsAbstract)
                return typeof(T);
            var type = sa.Result == null ? null : EntitiesFactory.GetEntityType(sa.Result);
            return type ?? throw AppTrace.Err("Неизвестен результат поиска: {0}.", sa.Result ?? "(не задан)");
        }

        private static List<EntityBase> Run(Type type, SearchArguments sa)
        {
            var meta = EntityMetadata.Of(type);
            var columns = TableColumns(meta.Table);
            if (columns.Count == 0)
                throw AppTrace.Err("Таблица {0} не найдена в БД.", meta.Table);
            var b = new SqlBuilder();
            var blocks = new List<string> { b.Where(type, "t", sa) };
            foreach (var u in sa.Union)
                blocks.Add(b.Where(type, "t", u));
            string where = blocks.Any(w => w == "TRUE") ? "TRUE" : string.Join(" OR ", blocks.Select(w => "(" + w + ")"));
            string from = $" FROM {Ident(meta.Table)} t WHERE {where}";

            object count = null;
            WorkContext.Current.Head.Query("SELECT count(*)" + from, b.Parameters, (r, n) => { if (r.Read()) count = r.GetValue(0); });
            sa.TotalRecords = Convert.ToInt32(count, CultureInfo.InvariantCulture);

            string orderBy = sa.OrderBy;
            if (string.IsNullOrEmpty(orderBy) && sa.Criteria.TryGetValue("orderby", out var ob))
                orderBy = ob;
            string sql = "SELECT t.*" + from + OrderByClause(type, orderBy, columns).Replace(" ORDER BY ", " ORDER BY t.").Replace(", ", ", t.");
            if (sa.RecordsPerPage > 0)
                sql += $" LIMIT {sa.RecordsPerPage} OFFSET {Math.Max(0, sa.StartRowIndex)}";
            return Read(type, sql, b.Parameters);
        }

        /// <summary>Builds the conditions of a search, collecting its parameters.</summary>
        private sealed class SqlBuilder
        {
            private static readonly HashSet<string> NotCriteria = new(StringComparer.OrdinalIgnoreCase) { "orderby", "sort" };

            public Dictionary<string, object> Parameters { get; } = new();
            private int _alias;

            private string Param(object value)
            {
                string name = "p" + Parameters.Count;
                Parameters[name] = value;
                return "@" + name;
            }

            public string Where(Type type, string alias, SearchArguments sa)
            {
                var conds = new List<string>();
                foreach (var kv in sa)
                {
                    if (NotCriteria.Contains(kv.Key) || kv.Value == null)
                        continue;
                    // A criterion declared under the whole dotted name ("Rc.RegFreeNumExact") is no path.
                    var parts = CriteriesManager.Find(EntityMetadata.Of(type).Table, kv.Key) != null ? new[] { kv.Key } : SplitPath(kv.Key);
                    conds.Add(Path(type, alias, parts, 0, new Leaf(kv.Value, null)));
                }
                foreach (var (path, text, exact) in sa.TextCriteria)
                {
                    if (text != null)
                        conds.Add(Path(type, alias, SplitPath(path), 0, new Leaf(text, exact)));
                }
                return conds.Count == 0 ? "TRUE" : string.Join(" AND ", conds);
            }

            private static string[] SplitPath(string path) =>
                path.Replace("[0]", "").Replace("_Ref.Entity.", "_Ref.").Split('.', StringSplitOptions.RemoveEmptyEntries);

            /// <summary>The condition for a path from the row <paramref name="alias"/> of <paramref name="type"/>.</summary>
            private string Path(Type type, string alias, string[] parts, int i, Leaf leaf)
            {
                var meta = EntityMetadata.Of(type);
                string name = parts[i];
                if (i == parts.Length - 1)
                {
                    if (!TableColumns(meta.Table).Contains(name))
                        name = meta.StoredName(name);
                    if (TableColumns(meta.Table).Contains(name))
                        return ColumnCond(type, alias, name, leaf);
                    var crit = CriteriesManager.Find(meta.Table, name);
                    if (crit != null)
                        return "(" + System.Text.RegularExpressions.Regex.Replace(crit.Sql, @"\bt\.", alias + ".").Replace("@value", Param(leaf.Value)) + ")";
                    throw AppTrace.Err("Неизвестный критерий поиска {0} для {1}.", name, meta.Table);
                }
                if (string.Equals(name, meta.Table, StringComparison.OrdinalIgnoreCase))
                    return Path(type, alias, parts, i + 1, leaf);

                // A child list of the entity, by its list name or its table name.
                foreach (var kv in meta.ListSlots)
                {
                    var childMeta = EntityMetadata.Of(kv.Value);
                    if (!string.Equals(meta.Names[kv.Key], name, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(childMeta.Table, name, StringComparison.OrdinalIgnoreCase))
                        continue;
                    var own = childMeta.OwnerColumns(type);
                    if (own != null)
                        return Exists(kv.Value, own, alias, meta.KeyColumns, parts, i, leaf);
                }
                var childType = EntitiesFactory.GetEntityType(name);
                if (childType != null)
                {
                    var own = EntityMetadata.Of(childType).OwnerColumns(type);
                    if (own != null)
                        return Exists(childType, own, alias, meta.KeyColumns, parts, i, leaf);
                }

                // A reference of the entity to another one: its property NAME_Ref (or NAME..._Ref).
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!typeof(EntityBaseRef).IsAssignableFrom(p.PropertyType) || p.GetIndexParameters().Length > 0
                        || !p.Name.EndsWith("_Ref") || !p.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                        continue;
                    var target = EntitiesFactory.GetEntityTypeByRef(p.PropertyType);
                    if (target == null)
                        continue;
                    var fk = meta.RefColumns(p);
                    if (fk == null)
                        continue;
                    return Exists(target, EntityMetadata.Of(target).KeyColumns, alias, fk, parts, i, leaf);
                }
                throw AppTrace.Err("Неизвестная связь {0} в пути поиска от {1}.", name, meta.Table);
            }

            /// <summary>EXISTS over the rows of another table whose columns <paramref name="theirs"/>
            /// equal the columns <paramref name="ours"/> of the current row.</summary>
            private string Exists(Type other, string[] theirs, string alias, string[] ours, string[] parts, int i, Leaf leaf)
            {
                string a = "s" + ++_alias;
                var join = theirs.Select((c, k) => $"{a}.{Ident(c)} = {alias}.{Ident(ours[k])}");
                return $"EXISTS (SELECT 1 FROM {Ident(EntityMetadata.Of(other).Table)} {a} WHERE {string.Join(" AND ", join)} AND {Path(other, a, parts, i + 1, leaf)})";
            }

            /// <summary>The value of a criterion, and for a text criterion whether it is the whole text.</summary>
            private sealed record Leaf(string Value, bool? TextExact);

            private string ColumnCond(Type type, string alias, string column, Leaf leaf)
            {
                string expr = $"{alias}.{Ident(column)}";
                if (leaf.TextExact == true)
                    return $"upper({expr}) = upper({Param(leaf.Value)})";
                if (leaf.TextExact == false)
                    return $"upper({expr}) LIKE upper({Param("%" + leaf.Value + "%")})";
                var meta = EntityMetadata.Of(type);
                Type colType = meta.TryGetSlot(column, out int slot) ? meta.Types[slot] : null;
                return Cond(expr, leaf.Value, colType);
            }

            private string Cond(string expr, string value, Type colType)
            {
                if (value.Equals("isnull", StringComparison.OrdinalIgnoreCase))
                    return expr + " IS NULL";
                if (value.Equals("isnotnull", StringComparison.OrdinalIgnoreCase))
                    return expr + " IS NOT NULL";
                if (value.StartsWith("^"))
                    return $"(NOT ({Cond(expr, value.Substring(1), colType)}) OR {expr} IS NULL)";
                if (value.Contains('|'))
                    return "(" + string.Join(" OR ", value.Split('|').Select(v => "(" + Cond(expr, v, colType) + ")")) + ")";
                var u = colType == null ? null : Nullable.GetUnderlyingType(colType) ?? colType;
                int colon = value.IndexOf(':');
                if (colon >= 0 && u != typeof(string))
                {
                    string from = value.Substring(0, colon), to = value.Substring(colon + 1);
                    var conds = new List<string>();
                    if (from.Length > 0 && !from.Equals("null", StringComparison.OrdinalIgnoreCase))
                        conds.Add($"{expr} >= {Param(Typed(from, u))}");
                    if (to.Length > 0 && !to.Equals("null", StringComparison.OrdinalIgnoreCase))
                        conds.Add(u == typeof(DateTime) && IsDateOnly(to)
                            ? $"{expr} < {Param(((DateTime)Typed(to, u)).AddDays(1))}"
                            : $"{expr} <= {Param(Typed(to, u))}");
                    return conds.Count == 0 ? "TRUE" : string.Join(" AND ", conds);
                }
                if (value.Contains('%'))
                    return $"CAST({expr} AS text) LIKE {Param(value)}";
                return $"{expr} = {Param(Typed(value, u))}";
            }

            private static bool IsDateOnly(string s) => s.Trim().Length <= 10;

            private static readonly string[] DateFormats = { "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "o" };

            /// <summary>A criterion's text as a value of the column's type.</summary>
            private static object Typed(string text, Type u)
            {
                if (u == typeof(DateTime) && DateTime.TryParseExact(text.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
                    return d;
                if (u == typeof(long) || u == typeof(int) || u == typeof(short) || u == typeof(decimal) || u == typeof(double))
                {
                    if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var n))
                        return u == typeof(decimal) || u == typeof(double) ? n : (object)(long)n;
                }
                return text;
            }
        }
    }
}
