// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// constant default values that the database declares for the columns of a table; a new entity
// starts with them (see EntityBase.WithDeclaredDefaults).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Briraria.Delo.Common
{
    public static partial class EntityHelper
    {
        private static readonly ConcurrentDictionary<string, IReadOnlyDictionary<string, object>> _columnDefaults = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The columns of the table whose default is a constant (a number or a text), with that constant.</summary>
        public static IReadOnlyDictionary<string, object> ColumnDefaults(string table)
        {
            return _columnDefaults.GetOrAdd(table, t =>
            {
                var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                WorkContext.Current.Head.Query(
                    "SELECT column_name, column_default FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = lower(@t) AND column_default IS NOT NULL",
                    new Dictionary<string, object> { ["t"] = t },
                    (r, n) =>
                    {
                        while (r.Read())
                        {
                            string text = r.GetString(1);
                            var number = Regex.Match(text, @"^\(?(-?\d+(\.\d+)?)\)?(::[a-z ]+)?$");
                            var str = Regex.Match(text, @"^'((?:[^']|'')*)'(::[a-z ]+)?$");
                            if (number.Success)
                                result[r.GetString(0)] = decimal.Parse(number.Groups[1].Value, CultureInfo.InvariantCulture);
                            else if (str.Success)
                                result[r.GetString(0)] = str.Groups[1].Value.Replace("''", "'");
                        }
                    });
                return result;
            });
        }
    }
}
