// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// criteria by name, and a search that gives its rows to the caller.
using System.Linq;

namespace Briraria.Delo.Common
{
    public partial class SearchArguments
    {
        /// <summary>The criterion of the name (null when there is none); setting replaces it.</summary>
        public string this[string name]
        {
            get => Criteria.TryGetValue(name, out var v) ? v : null;
            set => Criteria[name] = value;
        }
    }

    public static class HeadSearchExtensions
    {
        /// <summary>Runs the search's list command (ListCmdID) with its criteria as the command's
        /// arguments, and gives the rows to <paramref name="take"/>.</summary>
        public static void Search(this IHead head, TakeResult take, SearchArguments sa)
        {
            if (string.IsNullOrEmpty(sa.ListCmdID))
                throw AppTrace.Err("Не задана команда поиска.");
            var args = new CmdArguments(sa.Criteria.ToDictionary(kv => kv.Key, kv => (object)kv.Value));
            head.Fill(sa.ListCmdID, take, args);
        }
    }
}
