// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the clock as the database keeps it (to the second) and the roundings the code compares with.
using System;

namespace Briraria.Delo.Common
{
    public static class DbDateTime
    {
        /// <summary>The current time, to the whole second as the database stores it.</summary>
        public static DateTime Now => TruncateToSec(DateTime.Now);

        public static DateTime TruncateToSec(DateTime value) => new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerSecond, value.Kind);

        public static DateTime TruncateToMin(DateTime value) => new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerMinute, value.Kind);

        public static DateTime? TruncateToSec(DateTime? value) => value.HasValue ? TruncateToSec(value.Value) : null;

        public static DateTime? TruncateToMin(DateTime? value) => value.HasValue ? TruncateToMin(value.Value) : null;

        /// <summary>Equal when both are null or both fall in the same minute.</summary>
        public static bool EqualToMinutes(DateTime? a, DateTime? b) =>
            a.HasValue == b.HasValue && (!a.HasValue || TruncateToMin(a.Value) == TruncateToMin(b.Value));
    }
}
