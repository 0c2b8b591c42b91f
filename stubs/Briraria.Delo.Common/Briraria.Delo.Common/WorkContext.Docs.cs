// Replacement for the framework library Briraria.Delo.Common (not served by any registry): what
// a request context keeps for the cards: the additional data given to the client with an entity
// (MoreJSON). The cards a user reached in the session are kept by the assembly's own
// ContextExtensions (GetVisited/RememberVisited over the host's IVisitStoreCache).
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Briraria.Delo.Common
{
    public partial class RequestContextBase
    {
        private readonly Dictionary<EntityBaseRef, Dictionary<string, object>> _moreJson = new();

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
