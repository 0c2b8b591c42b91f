// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the command dictionaries. A dictionary is an XML resource:
//   <Commands>
//     <Command Name="NAME" Params="a,b"><![CDATA[ SQL with @a and @b ]]></Command>
//     <Command Name="NAME" Clr="Namespace.Class" Params="a,b"/>
//   </Commands>
// A parameter may carry its type as a procedure declares it ("a:int", "b:datetime", see
// CmdDesc.TypeOf): a value given as text (the host's "key=value") is converted to it.
// Without a type, the value goes on as given.
// Each command is registered under a set ("default", "defsimple", ...).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo.DB
{
    /// <summary>One named command: SQL text or a CLR command class, with its parameter names.</summary>
    public sealed partial class CmdDesc
    {
        public string Name { get; init; }
        public string Sql { get; init; }
        public Type ClrType { get; init; }
        public string[] Params { get; init; } = Array.Empty<string>();
    }

    public static class CmdDescManager
    {
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, CmdDesc>> _sets = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Loads a dictionary named "Resource.Name, Assembly".</summary>
        public static void LoadFragmentRes(string resourceAndAssembly, string set, string[] extraSets = null)
        {
            var parts = resourceAndAssembly.Split(',');
            var assembly = Assembly.Load(parts[1].Trim());
            LoadFragmentRes(assembly, parts[0].Trim(), set, extraSets);
        }

        public static void LoadFragmentRes(Assembly assembly, string resourceName, string set, string[] extraSets = null)
        {
            using var stream = ResourceHelper.Open(assembly, resourceName);
            var doc = XDocument.Load(stream);
            var sets = new[] { set }.Concat(extraSets ?? Array.Empty<string>()).ToArray();
            foreach (var e in doc.Root.Elements("Command"))
            {
                string clr = (string)e.Attribute("Clr");
                Type clrType = null;
                if (clr != null)
                {
                    clrType = assembly.GetType(clr) ?? Type.GetType(clr);
                    if (clrType == null)
                        throw AppTrace.Err("Класс команды {0} не найден.", clr);
                }
                var desc = new CmdDesc
                {
                    Name = (string)e.Attribute("Name"),
                    Sql = clr == null ? e.Value.Trim() : null,
                    ClrType = clrType,
                    Declared = ((string)e.Attribute("Params") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries),
                };
                foreach (var s in sets)
                    _sets.GetOrAdd(s, _ => new ConcurrentDictionary<string, CmdDesc>(StringComparer.OrdinalIgnoreCase))[desc.Name] = desc;
            }
        }

        /// <summary>Finds a command in the given set, else in any set.</summary>
        public static CmdDesc Find(string name, string set = "default")
        {
            if (name == null)
                return null;
            if (_sets.TryGetValue(set, out var cmds) && cmds.TryGetValue(name, out var d))
                return d;
            foreach (var s in _sets.Values)
                if (s.TryGetValue(name, out d))
                    return d;
            return null;
        }

        public static IEnumerable<string> Names(string set) =>
            _sets.TryGetValue(set, out var cmds) ? cmds.Keys : Enumerable.Empty<string>();
    }
}
