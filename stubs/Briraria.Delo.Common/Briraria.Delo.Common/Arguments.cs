// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// named arguments handed to a view filter (Filter_* methods of the helpers) or a command.
using System;
using System.Collections.Generic;

namespace Briraria.Delo.Common
{
    /// <summary>Named arguments, keys compared without case; a missing key reads as null.</summary>
    public class Arguments : Dictionary<string, object>
    {
        public Arguments() : base(StringComparer.OrdinalIgnoreCase) { }

        public Arguments(IDictionary<string, object> values) : base(values, StringComparer.OrdinalIgnoreCase) { }

        public new object this[string key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }
    }
}
