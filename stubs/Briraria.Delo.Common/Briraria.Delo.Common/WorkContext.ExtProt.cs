// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the audit protocol of a request: the one set for it, else the application server's service.
using System;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Abstractions.ExtProt;

namespace Briraria.Delo.Common
{
    public partial class RequestContextBase
    {
        private IExtProt _extProt;

        /// <summary>The audit protocol the request writes to; null when none is kept.</summary>
        public IExtProt ExtProt
        {
            get => _extProt ?? StaticServiceProvider.GetService<IExtProt>();
            set => _extProt = value;
        }
    }
}
