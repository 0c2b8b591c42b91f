// Replacement for the framework library Briraria.Delo.Platform.Storage (not served by any
// registry): a row of the storage model as an object that implements its table interface, and
// the model's map from table names to those interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Briraria.Delo.Common;

namespace Briraria.Delo.Platform.Storage.Model
{
    /// <summary>The storage model: the table interfaces by table name.</summary>
    public interface IDataContext
    {
        Type GetTableInterfaceByName(string tableName);
    }

    public class DataContext : IDataContext
    {
        private static readonly Dictionary<string, Type> _tables = typeof(IKeyedEntity).Assembly.GetTypes()
            .Where(t => t.IsInterface && t != typeof(IKeyedEntity) && typeof(IKeyedEntity).IsAssignableFrom(t))
            .ToDictionary(TableName, StringComparer.OrdinalIgnoreCase);

        public Type GetTableInterfaceByName(string tableName) => _tables.TryGetValue(tableName, out var t) ? t : null;

        /// <summary>The table of an interface: IRefFile is REF_FILE.</summary>
        public static string TableName(Type tableInterface) => ColumnName(tableInterface.Name.Substring(1));

        /// <summary>The column of a property: IsnRefDoc is ISN_REF_DOC.</summary>
        public static string ColumnName(string property) => Regex.Replace(property, "(?<!^)([A-Z])", "_$1").ToUpperInvariant();
    }

    /// <summary>Makes row objects that implement a table interface over the row's column values.</summary>
    public class KeyedRow : DispatchProxy
    {
        private IDictionary<string, object> _columns;

        public static IKeyedEntity Create(Type tableInterface, IDictionary<string, object> columns)
        {
            var row = (KeyedRow)DispatchProxy.Create(tableInterface, typeof(KeyedRow));
            row._columns = new Dictionary<string, object>(columns, StringComparer.OrdinalIgnoreCase);
            return (IKeyedEntity)row;
        }

        public static T Create<T>(IDictionary<string, object> columns) where T : class, IKeyedEntity => (T)Create(typeof(T), columns);

        /// <summary>The value of a column of a row made here.</summary>
        public static object Column(IKeyedEntity row, string column) =>
            row is KeyedRow k && k._columns.TryGetValue(column, out var v) ? v : null;

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name.StartsWith("get_"))
            {
                _columns.TryGetValue(DataContext.ColumnName(targetMethod.Name.Substring(4)), out var v);
                return EntityMetadata.ConvertTo(v, targetMethod.ReturnType) ?? (targetMethod.ReturnType.IsValueType ? Activator.CreateInstance(targetMethod.ReturnType) : null);
            }
            throw new NotSupportedException(targetMethod.Name);
        }
    }
}
