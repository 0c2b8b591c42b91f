// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the arguments of a search: criteria by column or path, the result table, the order and the
// page. The criterion syntax is the framework's own:
//   "a|b"  any of the values       "x%"   starts with (LIKE)     "^v"   not v
//   "a:b"  from a to b ("null" leaves a side open; dates as dd/MM/yyyy)
//   "isnull" / "isnotnull"
// A name is a column of the result table, a path through related tables ("ref_send.answer",
// "CONTACT_List[0].DELETED", "ref_send.doc.UserCanRead") or a criterion declared in the
// dictionary (CriteriesManager). "orderby" gives the order ("COL ASC, COL2 DESC").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    /// <summary>How much of the found rows a search loads. Every mode loads the rows and counts
    /// them; the names are kept as the callers give them.</summary>
    public enum LoadMode
    {
        Full = 0,
        All = Full, AllLevels = Full, AllRecord = Full, Basic = Full, BrowseAll = Full, Childs = Full,
        DataOnly = Full, DemandedFields = Full, DocInfo = Full, Eager = Full, Eds = Full, Entire = Full,
        EntityData = Full, ExactChildren = Full, Extent = Full, Files = Full, FirstLevelOnly = Full,
        ForEdit = Full, ForList = Full, ForSave = Full, ForView = Full, FullData = Full, Head = Full,
        IgnoreCache = Full, JustFill = Full, LoadWithChildren = Full, ReadOnly = Full,
        RequestContextRefresh = Full, Required = Full, RowByRow = Full, Simple = Full, Value = Full,
        Index = Full, FieldLoadWithoutDelLock = Full, DelLockWithoutFieldLoad = Full,

        /// <summary>Only the number of rows matters to the caller.</summary>
        CountOnly = 1,
        Count = CountOnly, FetchCount = CountOnly, TotalRecords = CountOnly, Check = CountOnly,
        UseLocalSearchWithoutData = CountOnly, UseRemoteSearchWithoutData = CountOnly,

        /// <summary>Only the references of the rows matter to the caller.</summary>
        RefOnly = 2,
        Ref = RefOnly, IdOnly = RefOnly, IdsOnly = RefOnly, AllIdentifiers = RefOnly, ReferencesOnly = RefOnly,
    }

    public partial class SearchArguments : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _more = new();

        /// <summary>Adds the criteria of the request context (what the user may see) to a search that
        /// comes from outside, through the service; set by the application at start.</summary>
        public static Action<SearchArguments> SetContextCriteria { get; set; }

        public SearchArguments() { }

        /// <summary>Criteria by name; a name set twice keeps its last value.</summary>
        public Dictionary<string, string> Criteria { get; } = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The table (entity name) whose rows the search gives.</summary>
        public string Result { get; set; }

        /// <summary>A named list command that gives the rows, instead of the table.</summary>
        public string ListCmdID { get; set; }

        public LoadMode LoadMode { get; set; }

        /// <summary>Columns to sort by: "A|B DESC" or "A ASC, B DESC".</summary>
        public string OrderBy { get; set; }

        public int StartRowIndex { get; set; }

        /// <summary>Rows in a page; 0 gives every row.</summary>
        public int RecordsPerPage { get; set; }

        public bool SimplePaging { get; set; }

        /// <summary>Values always go to the server as parameters; kept for the callers that set it.</summary>
        public bool UseBindParams { get; set; }

        /// <summary>The number of rows the last search found (before paging).</summary>
        public int TotalRecords { get; set; }

        /// <summary>Text criteria: path, text, whole text or a part of it.</summary>
        public List<(string Path, string Text, bool Exact)> TextCriteria { get; } = new();

        /// <summary>Other searches whose rows are added to this one's.</summary>
        public List<SearchArguments> Union { get; } = new();

        public void Add(string name, object value) => AppendCriterion(name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));

        /// <summary>Adds a criterion; a second criterion of the same name must hold too.</summary>
        public void AppendCriterion(string name, string value)
        {
            if (Criteria.ContainsKey(name))
                _more.Add(new KeyValuePair<string, string>(name, value));
            else
                Criteria[name] = value;
        }

        /// <summary>Adds another block to this search: a search whose rows are merged with this
        /// one's. The caller sets the block's criteria on the result.</summary>
        public SearchArguments Compose(IDictionary<string, string> criteria, string mode)
        {
            var block = new SearchArguments { Result = Result };
            if (criteria != null)
                foreach (var kv in criteria)
                    block.Criteria[kv.Key] = kv.Value;
            Union.Add(block);
            return block;
        }

        public SearchArguments Clone()
        {
            var c = new SearchArguments
            {
                Result = Result, ListCmdID = ListCmdID, LoadMode = LoadMode, OrderBy = OrderBy,
                StartRowIndex = StartRowIndex, RecordsPerPage = RecordsPerPage, SimplePaging = SimplePaging,
                UseBindParams = UseBindParams,
            };
            foreach (var kv in Criteria)
                c.Criteria[kv.Key] = kv.Value;
            c._more.AddRange(_more);
            c.TextCriteria.AddRange(TextCriteria);
            return c;
        }

        /// <summary>Every criterion, with the repeated names.</summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => Criteria.Concat(_more).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
