// Replacement for the framework library Briraria.Delo.Platform.Storage (not served by any
// registry): the documents a session has visited, kept in memory per session id for the life of
// the process.
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Briraria.Delo.Platform.Storage.Services
{
    public interface IVisitStoreCache
    {
        /// <summary>Remembers that the session visited the document.</summary>
        void RememberVisited(long sid, long isnDoc);

        /// <summary>The documents the session visited (empty when none).</summary>
        HashSet<long> GetVisited(long sid);
    }

    public class VisitStoreCache : IVisitStoreCache
    {
        private readonly ConcurrentDictionary<long, HashSet<long>> _visited = new();

        public void RememberVisited(long sid, long isnDoc)
        {
            var set = _visited.GetOrAdd(sid, _ => new HashSet<long>());
            lock (set)
                set.Add(isnDoc);
        }

        public HashSet<long> GetVisited(long sid)
        {
            if (!_visited.TryGetValue(sid, out var set))
                return new HashSet<long>();
            lock (set)
                return new HashSet<long>(set);
        }
    }
}
