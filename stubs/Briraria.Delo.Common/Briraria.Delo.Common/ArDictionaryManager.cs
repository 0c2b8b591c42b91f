// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the dictionary of additional attributes (AR_*). An attribute is a column of an AR value table
// (AR_CITIZEN_VALUE, AR_RC_VALUE, ...) that AR_DESCRIPT adds or drops, so the columns read for
// those tables are read again when the dictionary refreshes: on first use, after the time-out
// while UseTimeOut is on, or when the event feed asks (OneForAll.RefreshInterval).
using System;

namespace Briraria.Delo.Common
{
    public class ArDictionaryManager
    {
        public static TimeSpan TimeOut { get; set; } = TimeSpan.FromMinutes(5);

        private DateTime? _loaded;

        /// <summary>Whether the dictionary expires after <see cref="TimeOut"/>; off while the event
        /// feed reports the changes.</summary>
        public bool UseTimeOut { get; set; } = true;

        /// <summary>Refreshes the dictionary of the process when it is due.</summary>
        public static void RunOnce() => OneForAll<ArDictionaryManager>.Current.Refresh(false);

        public void Refresh(bool force)
        {
            if (force || _loaded == null || (UseTimeOut && DateTime.Now - _loaded.Value > TimeOut))
            {
                EntityHelper.ForgetTableColumns(t => t.StartsWith("AR_", StringComparison.OrdinalIgnoreCase));
                _loaded = DateTime.Now;
            }
        }
    }
}
