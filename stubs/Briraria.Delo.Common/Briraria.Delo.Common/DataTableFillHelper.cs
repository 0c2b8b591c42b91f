// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// copies the rows of a command into a DataTable, adding the columns it lacks.
using System;
using System.Data;
using System.Data.Common;

namespace Briraria.Delo.Common
{
    public class DataTableFillHelper
    {
        private readonly DataTable _table;

        public DataTableFillHelper(DataTable table) { _table = table; }

        public void TakeResult(DbDataReader reader, string[] names)
        {
            for (int i = 0; i < names.Length; i++)
                if (!_table.Columns.Contains(names[i]))
                    _table.Columns.Add(names[i].ToUpperInvariant(), Nullable.GetUnderlyingType(reader.GetFieldType(i)) ?? reader.GetFieldType(i));
            while (reader.Read())
            {
                var row = _table.NewRow();
                for (int i = 0; i < names.Length; i++)
                    row[names[i]] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                _table.Rows.Add(row);
            }
        }
    }
}
