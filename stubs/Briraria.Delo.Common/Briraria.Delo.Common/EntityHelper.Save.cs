// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the default save of one entity: a parameterised INSERT, UPDATE or DELETE of its stored
// columns (the entity's values whose names are columns of its table).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        public static void DefaultSave(EntityBase entity)
        {
            var meta = entity.Meta;
            var columns = TableColumns(meta.Table);
            if (columns.Count == 0)
                throw AppTrace.Err("Таблица {0} не найдена в БД.", meta.Table);
            var names = entity.FieldNames.Where(columns.Contains).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var p = new Dictionary<string, object>();
            string Param(object v) { string n = "p" + p.Count; p[n] = v; return "@" + n; }

            switch (entity._State)
            {
                case EntityStateEnum.New:
                {
                    var set = names.Where(n => entity[n] != null && !(entity[n] is IList and not byte[])).ToList();
                    string sql = $"INSERT INTO {Ident(meta.Table)} ({string.Join(", ", set.Select(Ident))}) VALUES ({string.Join(", ", set.Select(n => Param(entity[n])))})";
                    // Values the server gives the row (column defaults, triggers) come back into the entity.
                    var unset = names.Except(set, StringComparer.OrdinalIgnoreCase).ToList();
                    if (unset.Count == 0)
                        WorkContext.Current.Head.NonQuery(sql, p);
                    else
                        WorkContext.Current.Head.Query(sql + " RETURNING " + string.Join(", ", unset.Select(Ident)), p, (r, n) =>
                        {
                            if (r.Read())
                                for (int i = 0; i < n.Length; i++)
                                    if (!r.IsDBNull(i))
                                        entity.SetVal(unset[i], r.GetValue(i));
                        });
                    break;
                }
                case EntityStateEnum.Modified:
                {
                    var set = entity._DirtyFields.Count > 0 ? names.Where(entity.IsDirty).ToList() : names;
                    if (set.Count == 0)
                        return;
                    string assignments = string.Join(", ", set.Select(n => $"{Ident(n)} = {Param(entity[n])}"));
                    string sql = $"UPDATE {Ident(meta.Table)} SET {assignments} WHERE {KeyCondition(entity, Param)}";
                    WorkContext.Current.Head.NonQuery(sql, p);
                    break;
                }
                case EntityStateEnum.Deleted:
                    WorkContext.Current.Head.NonQuery($"DELETE FROM {Ident(meta.Table)} WHERE {KeyCondition(entity, Param)}", p);
                    break;
            }
        }

        private static string KeyCondition(EntityBase entity, Func<object, string> param)
        {
            var r = entity.Ref;
            var keys = r?.Keys;
            if (keys == null || keys.Length == 0)
                throw AppTrace.Err("Не определён ключ объекта {0}.", entity.GetType().Name);
            var values = r.KeyValues;
            return string.Join(" AND ", keys.Select((k, i) => $"{Ident(k)} = {param(values[i])}"));
        }

        /// <summary>Takes a deleted entity out of the child lists of the given roots.</summary>
        internal static void Detach(EntityBase deleted, IEnumerable<EntityBase> roots)
        {
            foreach (var root in roots)
                foreach (var owner in new[] { root }.Concat(root.Children<EntityBase>(true)).ToList())
                    foreach (IList list in owner.ChildLists(false).ToList())
                        if (list.Contains(deleted))
                            list.Remove(deleted);
        }
    }
}
