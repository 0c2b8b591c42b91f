// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the pulse of background work: the last state of each named task and a short history of
// what it met.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static class Pulse
    {
        private const int HistoryLength = 1000;
        private static readonly Dictionary<string, Tuple<string, object, DateTime>> _states = new();
        private static readonly LinkedList<Tuple<string, object, DateTime>> _history = new();

        public static void MarkState(string key, object state)
        {
            lock (_states)
                _states[key] = Tuple.Create(key, state, DateTime.Now);
        }

        public static void AddHistory(string key, object value)
        {
            lock (_history)
            {
                _history.AddLast(Tuple.Create(key, value, DateTime.Now));
                while (_history.Count > HistoryLength)
                    _history.RemoveFirst();
            }
        }

        /// <summary>The history, oldest first.</summary>
        public static IEnumerable<Tuple<string, object, DateTime>> History()
        {
            lock (_history)
                return _history.ToList();
        }

        /// <summary>The last state of each task.</summary>
        public static List<Tuple<string, object, DateTime>> State()
        {
            lock (_states)
                return _states.Values.OrderBy(s => s.Item1).ToList();
        }
    }
}
