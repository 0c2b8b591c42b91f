// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// a scope of trace output; the trace lines written inside it carry its number.
using System;
using System.Threading;

namespace Briraria.Delo.Diagnostics
{
    public sealed class DeloTraceContext : IDisposable
    {
        private static int _last;
        private static readonly AsyncLocal<DeloTraceContext> _current = new();
        private readonly DeloTraceContext _outer;

        private DeloTraceContext()
        {
            Id = Interlocked.Increment(ref _last);
            _outer = _current.Value;
            _current.Value = this;
        }

        public int Id { get; }

        public static DeloTraceContext Current => _current.Value;

        /// <summary>The operation the scope traces (for example the trace key of a feed filter).</summary>
        public string Operation { get; private set; }

        public static DeloTraceContext Enter(string operation = null) => new DeloTraceContext { Operation = operation };

        public void Dispose() => _current.Value = _outer;
    }
}
