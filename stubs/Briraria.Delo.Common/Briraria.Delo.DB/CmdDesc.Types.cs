// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the types of a command's parameters, declared in the dictionary as "name:type".
using System;
using System.Globalization;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo.DB
{
    public sealed partial class CmdDesc
    {
        /// <summary>The parameters as the dictionary declares them ("name" or "name:type"):
        /// sets <see cref="Params"/> and <see cref="Types"/>.</summary>
        public string[] Declared
        {
            init
            {
                Params = value.Select(p => p.Split(':')[0].Trim()).ToArray();
                Types = value.Select(p => p.Contains(':') ? TypeOf(p.Substring(p.IndexOf(':') + 1).Trim()) : null).ToArray();
            }
        }

        /// <summary>The declared type of each parameter (null: none declared).</summary>
        public Type[] Types { get; init; } = Array.Empty<Type>();

        /// <summary>The .NET type of a declared parameter type.</summary>
        public static Type TypeOf(string name) => name.ToLowerInvariant() switch
        {
            "int" or "integer" => typeof(int),
            "long" or "bigint" => typeof(long),
            "string" or "varchar" or "nvarchar" or "text" => typeof(string),
            "datetime" or "timestamp" or "date" => typeof(DateTime),
            "bool" or "bit" => typeof(bool),
            "decimal" or "numeric" => typeof(decimal),
            _ => throw AppTrace.Err("Неизвестный тип параметра команды: {0}.", name),
        };

        /// <summary>The given values of the typed parameters converted to their types (text
        /// as the host gives it, or another number type); an empty text of a non-text type is null.</summary>
        public void ConvertArguments(System.Collections.Generic.IDictionary<string, object> named)
        {
            for (int i = 0; i < Params.Length && i < Types.Length; i++)
            {
                Type t = Types[i];
                if (t == null || !named.TryGetValue(Params[i], out var v) || v == null || v is DBNull || t.IsInstanceOfType(v))
                    continue;
                try
                {
                    if (v is string s)
                        named[Params[i]] = s.Length == 0 && t != typeof(string) ? null
                            : t == typeof(DateTime) ? DateTime.Parse(s, CultureInfo.InvariantCulture)
                            : t == typeof(bool) && (s == "0" || s == "1") ? s == "1"
                            : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                    else
                        named[Params[i]] = Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    throw AppTrace.Err("Команда {0}: значение \"{1}\" параметра {2} не приводится к типу {3}.", Name, v, Params[i], t.Name);
                }
            }
        }
    }
}
