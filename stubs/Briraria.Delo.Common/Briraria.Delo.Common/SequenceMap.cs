// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the map from temporary keys to the keys a save gives. A temporary key is a negative number
// (Changes.CreateTempISN) or a value registered as temporary (a DUE built on a temporary ISN).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public partial class SequenceMap
    {
        private readonly Dictionary<string, (object Temp, object Fixed)> _fixed = new();
        private readonly HashSet<string> _temps = new();

        private static string Key(object value) => value is null ? null : EntityMetadata.KeyText(value);

        /// <summary>Registers a value as temporary.</summary>
        public void RegisterTemp(object value)
        {
            if (value != null)
                _temps.Add(Key(value));
        }

        public bool IsTemp(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case long l:
                    return l < 0;
                case int i:
                    return i < 0;
                case decimal d:
                    return d < 0;
                case string s:
                    return _temps.Contains(s) || _fixed.ContainsKey(s) || HasTempSegment(s);
                default:
                    return _temps.Contains(Key(value));
            }
        }

        /// <summary>A DUE code with a segment of a temporary ISN (written as "-5.").</summary>
        private static bool HasTempSegment(string due) =>
            due.EndsWith(".") && due.Split('.', StringSplitOptions.RemoveEmptyEntries).Any(p => p.StartsWith("-") && long.TryParse(p, out _));

        /// <summary>Fixes a temporary key to a value and gives the value.</summary>
        public object Fix(object temp, object fixedValue)
        {
            _temps.Add(Key(temp));
            _fixed[Key(temp)] = (temp, fixedValue);
            return fixedValue;
        }

        /// <summary>During a save: gives the key of the entity of the set that a temporary value is
        /// the key of, when that entity's key is not fixed yet.</summary>
        internal Action<string> FixPending { get; set; }

        public bool TryGetFixed(object temp, out object fixedValue)
        {
            fixedValue = null;
            if (temp != null && FixPending != null && !_fixed.ContainsKey(Key(temp)))
                FixPending(Key(temp));
            if (temp == null || !_fixed.TryGetValue(Key(temp), out var e))
                return false;
            fixedValue = e.Fixed;
            return true;
        }

        /// <summary>The value a temporary key was fixed to; a value that is no temporary key is
        /// given back as it is.</summary>
        public object GetFixed(object temp)
        {
            if (TryGetFixed(temp, out var f))
                return f;
            if (IsTemp(temp) && !(temp is string))
                throw AppTrace.Err("Временный ключ {0} не получил постоянного значения.", temp);
            return temp;
        }

        /// <summary>The fixed value of a temporary key, fixing it with <paramref name="create"/>
        /// the first time; a value that is no temporary key is given back as it is.</summary>
        public object GetOrFix(object temp, Func<object> create) => GetOrFix<object>(temp, create);

        /// <summary>The fixed value of a temporary key as the type <paramref name="create"/> gives.</summary>
        public T GetOrFix<T>(object temp, Func<T> create)
        {
            if (!IsTemp(temp))
                return (T)EntityMetadata.ConvertTo(temp, typeof(T));
            if (!TryGetFixed(temp, out var f))
            {
                f = create();
                Fix(temp, f);
            }
            return (T)EntityMetadata.ConvertTo(f, typeof(T));
        }

        /// <summary>Whether two values are the same key, either of them temporary or fixed.</summary>
        public bool EqualsAsTempOrFixed(object a, object b)
        {
            if (Key(a) == Key(b))
                return true;
            return (TryGetFixed(a, out var fa) && Key(fa) == Key(b)) || (TryGetFixed(b, out var fb) && Key(fb) == Key(a));
        }

        /// <summary>The temporary key that was fixed to a value, or null.</summary>
        public object FindTempId(object fixedValue)
        {
            string k = Key(fixedValue);
            foreach (var e in _fixed.Values)
                if (Key(e.Fixed) == k)
                    return e.Temp;
            return null;
        }
    }
}
