// Replacement for the framework library Briraria.Platform.Logging (not served by any
// registry): properties that the log lines written inside a scope carry.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Briraria.Platform.Logging
{
    public static class LogProps
    {
        public const string Operation = "Operation";
    }

    public interface ILogContext
    {
        /// <summary>Sets properties until the returned scope is disposed.</summary>
        IDisposable SetProperties(params (string Name, object Value)[] properties);
    }

    public sealed class LogContext : ILogContext
    {
        private static readonly AsyncLocal<Dictionary<string, object>> _props = new();

        public static IReadOnlyDictionary<string, object> Current => _props.Value ?? new Dictionary<string, object>();

        public IDisposable SetProperties(params (string Name, object Value)[] properties)
        {
            var outer = _props.Value;
            var now = outer == null ? new Dictionary<string, object>() : new Dictionary<string, object>(outer);
            foreach (var (name, value) in properties)
                now[name] = value;
            _props.Value = now;
            return new Scope(() => _props.Value = outer);
        }

        private sealed class Scope : IDisposable
        {
            private Action _end;
            public Scope(Action end) { _end = end; }
            public void Dispose() { _end?.Invoke(); _end = null; }
        }
    }
}
