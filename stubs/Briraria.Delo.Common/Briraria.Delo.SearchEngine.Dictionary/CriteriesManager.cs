// Replacement for the framework library Briraria.Delo.SearchEngine (not served by any
// registry): named search criteria. A dictionary resource declares them:
//   <Dictionary>
//     <Criterion Name="UserCanRead" Table="DOC_RC"><![CDATA[ SQL condition on t, with @value ]]></Criterion>
//   </Dictionary>
// The condition tests a row t of the table; @value is the value the search gives.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo.SearchEngine.Dictionary
{
    public sealed class CriteryDesc : ICriteryDesc
    {
        public string CRITERY_NAME { get; init; }
        public string UOD { get; init; }
        public string UOD_PROP { get; init; }
        /// <summary>The SQL condition on the row t, with the parameter @value.</summary>
        public string Sql { get; init; }
    }

    public static class CriteriesManager
    {
        private static readonly ConcurrentDictionary<string, CriteryDesc> _criteria = new(StringComparer.OrdinalIgnoreCase);

        public static void LoadFragmentRes(Assembly assembly, string resourceName, string set)
        {
            using var stream = ResourceHelper.Open(assembly, resourceName);
            var doc = XDocument.Load(stream);
            foreach (var e in doc.Root.Elements("Criterion"))
            {
                var desc = new CriteryDesc
                {
                    CRITERY_NAME = (string)e.Attribute("Name"),
                    UOD = (string)e.Attribute("Table"),
                    UOD_PROP = (string)e.Attribute("Column"),
                    Sql = e.Value.Trim(),
                };
                _criteria[Key(desc.UOD, desc.CRITERY_NAME)] = desc;
            }
        }

        private static string Key(string table, string name) => (table ?? "") + "." + name;

        /// <summary>The criterion of a table by its name (one declared without a table serves every table).</summary>
        public static CriteryDesc Find(string table, string name) =>
            _criteria.TryGetValue(Key(table, name), out var d) || _criteria.TryGetValue(Key(null, name), out d) ? d : null;
    }
}
