// Replacement for the framework library Briraria.Delo.App (not served by any registry): the
// part of the application facade that an application specialises. The host calls Start, which
// runs Init, and Open for each database alias it serves.
using System;

namespace Briraria.Delo.App
{
    public abstract class FacadeSpecificBase
    {
        private Func<bool> _useRO;

        /// <summary>The alias of the database this facade serves.</summary>
        public string AliasName { get; private set; }

        /// <summary>Whether the application may use read-only connections: the licence check set by
        /// the application, as it gives it (false when none is set).</summary>
        public bool UseRO => _useRO != null && _useRO();

        protected abstract void Init();

        protected virtual void Open(string aliasName) => AliasName = aliasName;

        /// <summary>Sets the check that allows the use of read-only connections.</summary>
        protected void SetUseROByLicense(Func<bool> licensed) => _useRO = licensed;

        /// <summary>Called by the host once, before any alias is opened.</summary>
        public void Start() => Init();

        /// <summary>Called by the host for each alias it serves.</summary>
        public void OpenAlias(string aliasName) => Open(aliasName);
    }
}
