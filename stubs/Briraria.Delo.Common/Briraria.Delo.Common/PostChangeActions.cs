// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// handlers that run after a change set is committed, with the references of what it changed.
// Each is kept under a key (an assembly's name); registering the same key again replaces it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Briraria.Delo.Common
{
    public static class PostChangeActions
    {
        private static readonly ConcurrentDictionary<string, Func<RequestContextBase, IEnumerable<EntityBaseRef>, Task>> _actions = new();

        public static void Register(string key, Func<RequestContextBase, IEnumerable<EntityBaseRef>, Task> action) => _actions[key] = action;

        public static bool IsRegistered(string key) => _actions.ContainsKey(key);

        /// <summary>Runs every handler with the changed references.</summary>
        public static void Run(RequestContextBase context, IReadOnlyCollection<EntityBaseRef> changed)
        {
            foreach (var action in _actions.Values.ToList())
                action(context, changed).GetAwaiter().GetResult();
        }
    }
}
