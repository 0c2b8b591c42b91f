// Replacement for the framework library Briraria.Delo.Platform.Storage (not served by any
// registry): loads rows of the storage model. A reference named R of a row is its column
// ISN_R (or DUE_R) and points at the row of the target table whose key column holds that value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo.Platform.Storage.Services
{
    public class DataContextHelperService
    {
        /// <summary>The row of table T whose column (named as a property of T) holds the value.</summary>
        public Task<T> GetEntityByKeyAsync<T>(string property, object value) where T : class, IKeyedEntity
        {
            if (value == null)
                return Task.FromResult<T>(null);
            string table = DataContext.TableName(typeof(T));
            string column = DataContext.ColumnName(property);
            if (!EntityHelper.TableColumns(table).Contains(column))
            {
                // A tree classifier keeps its node key under its own name (ISN_NODE is ISN_ORGANIZ...).
                var type = EntitiesFactory.GetEntityType(table);
                column = type == null ? column : EntityMetadata.Of(type).KeyColumns.FirstOrDefault() ?? column;
            }
            return Task.FromResult((T)LoadRow(typeof(T), column, value));
        }

        /// <summary>The row that the reference named <paramref name="reference"/> of a row points at.</summary>
        public Task<T> GetEntityFromReferenceAsync<T>(string reference, IKeyedEntity entity) where T : class, IKeyedEntity
        {
            string refColumn = DataContext.ColumnName(reference);
            // A reference to a classifier X_CL is also kept as ISN_X / DUE_X (OrganizCl: ISN_ORGANIZ).
            var names = refColumn.EndsWith("_CL") ? new[] { refColumn, refColumn.Substring(0, refColumn.Length - 3) } : new[] { refColumn };
            foreach (var (prefix, name) in names.SelectMany(n => new[] { ("ISN_", n), ("DUE_", n) }))
            {
                var value = KeyedRow.Column(entity, prefix + name);
                if (value == null)
                    continue;
                string table = DataContext.TableName(typeof(T));
                var type = EntitiesFactory.GetEntityType(table);
                var key = type == null ? null : EntityMetadata.Of(type).KeyColumns.FirstOrDefault();
                // A number points at the node key of a tree classifier, whose key is its DUE.
                if (prefix == "ISN_" && key != null && !key.StartsWith("ISN_") && EntityHelper.TableColumns(table).Contains("ISN_NODE"))
                    key = "ISN_NODE";
                if (key == null)
                    key = prefix == "DUE_" ? "DUE" : prefix + table;
                return Task.FromResult((T)LoadRow(typeof(T), key, value));
            }
            return Task.FromResult<T>(null);
        }

        /// <summary>A row of a table as a row object of its interface, or null.</summary>
        public static IKeyedEntity LoadRow(Type tableInterface, string column, object value)
        {
            string table = DataContext.TableName(tableInterface);
            IKeyedEntity row = null;
            WorkContext.Current.Head.Query(
                $"SELECT * FROM {EntityHelper.Ident(table)} WHERE {EntityHelper.Ident(column)} = @v",
                new Dictionary<string, object> { ["v"] = value },
                (r, names) =>
                {
                    if (!r.Read())
                        return;
                    var cols = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < names.Length; i++)
                        cols[names[i]] = r.IsDBNull(i) ? null : r.GetValue(i);
                    row = KeyedRow.Create(tableInterface, cols);
                });
            return row;
        }
    }
}
