// Stand-in for the external audit protocol service of the application server, which this
// build has not: it keeps the written records in memory, where a test or the example can read
// them.
using System;
using System.Collections.Generic;

namespace Briraria.Delo.Abstractions.ExtProt
{
    /// <summary>One record as written: the record, whether the operation succeeded, the comment
    /// and when it was written.</summary>
    public sealed class ExtProtRecord
    {
        public ExtProtInfo Info { get; init; }
        public bool Success { get; init; }
        public string Comment { get; init; }
        public DateTime Time { get; init; }
    }

    public sealed class ExtProtJournalStandIn : IExtProt
    {
        private readonly List<ExtProtRecord> _records = new();

        public IReadOnlyList<ExtProtRecord> Records
        {
            get
            {
                lock (_records)
                    return _records.ToArray();
            }
        }

        public void Write(ExtProtInfo info, bool success, string comment)
        {
            if (info == null)
                return;
            lock (_records)
                _records.Add(new ExtProtRecord { Info = info, Success = success, Comment = comment, Time = DateTime.Now });
        }
    }
}
