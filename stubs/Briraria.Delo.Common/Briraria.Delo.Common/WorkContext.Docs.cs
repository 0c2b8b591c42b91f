// Replacement for the framework library Briraria.Delo.Common (not served by any registry): what
// a request context keeps for the cards: the cards a user reached in the session (their rights
// to linked cards hold for the session), and the additional data given to the client with an
// entity (MoreJSON).
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Briraria.Delo.Common
{
    public partial class RequestContextBase
    {
        private static readonly ConcurrentDictionary<string, HashSet<long>> _visited = new();
        private readonly Dictionary<EntityBaseRef, Dictionary<string, object>> _moreJson = new();

        private string VisitedKey => $"{UserID}:{ISL_SID}";

        /// <summary>The cards the user of the session reached, or null when none.</summary>
        public HashSet<long> GetVisited()
        {
            if (!_visited.TryGetValue(VisitedKey, out var set))
                return null;
            lock (set)
                return new HashSet<long>(set);
        }

        /// <summary>Remembers a card the user of the session reached.</summary>
        public void RememberVisited(long isn)
        {
            var set = _visited.GetOrAdd(VisitedKey, _ => new HashSet<long>());
            lock (set)
                set.Add(isn);
        }

        /// <summary>Adds a named value to the data given to the client with an entity.</summary>
        public void MoreJSON(EntityBaseRef reference, string name, object value)
        {
            if (reference == null)
                return;
            if (!_moreJson.TryGetValue(reference, out var values))
                _moreJson[reference] = values = new Dictionary<string, object>();
            values[name] = value;
        }

        /// <summary>The additional data given to the client with an entity, or null.</summary>
        public IReadOnlyDictionary<string, object> GetMoreJSON(EntityBaseRef reference) =>
            reference != null && _moreJson.TryGetValue(reference, out var values) ? values : null;
    }
}
