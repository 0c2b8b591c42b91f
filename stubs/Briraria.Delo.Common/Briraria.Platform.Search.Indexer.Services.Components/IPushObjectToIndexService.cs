// Stand-in for the search-index service, which is a server this build cannot reach: it records
// the ids pushed for each table, where a test or the example can read them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components
{
    public interface IPushObjectToIndexService
    {
        Task TryPushAsync(Type tableType, object[] ids);
    }

    public class PushObjectToIndexStandIn : IPushObjectToIndexService
    {
        /// <summary>The ids pushed so far, by table interface name.</summary>
        public ConcurrentDictionary<string, List<object>> Pushed { get; } = new();

        public Task TryPushAsync(Type tableType, object[] ids)
        {
            var list = Pushed.GetOrAdd(tableType?.Name ?? "", _ => new List<object>());
            lock (list)
                list.AddRange(ids);
            return Task.CompletedTask;
        }
    }
}
