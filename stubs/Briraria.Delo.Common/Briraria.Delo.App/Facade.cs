// Replacement for the framework library Briraria.Delo.App (not served by any registry): the
// application facade. The host hands in the application's specific part; Open makes sure the
// calling flow has a work context and the alias is opened once.
using System;
using System.Collections.Concurrent;
using Briraria.Delo.Common;

namespace Briraria.Delo.App
{
    public static class Facade
    {
        private static readonly ConcurrentDictionary<string, bool> _opened = new();
        private static FacadeSpecificBase _specific;

        /// <summary>The application's part: set by the host, which starts it.</summary>
        public static FacadeSpecificBase Specific
        {
            get => _specific;
            set
            {
                _specific = value;
                _opened.Clear();
                // The application starts in a work context of the system user, as its requests run.
                bool own = WorkContext.Current == null;
                if (own)
                    WorkContext.Open(SystemUserId);
                try
                {
                    value?.Start();
                }
                finally
                {
                    if (own)
                        WorkContext.DropCurrent();
                }
            }
        }

        /// <summary>The user a background flow works as (USER_CL ISN).</summary>
        public static object SystemUserId { get; set; } = 0L;

        public static void Open(string aliasName)
        {
            if (WorkContext.Current == null)
                WorkContext.Open(SystemUserId);
            if (_specific != null && _opened.TryAdd(aliasName ?? string.Empty, true))
                _specific.OpenAlias(aliasName);
        }
    }
}
