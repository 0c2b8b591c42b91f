// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the connection to the database as the code sees it. Named commands come from the command
// dictionaries (CmdDescManager); the SQL runs on PostgreSQL through Npgsql.
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Briraria.Delo.Common
{
    /// <summary>Receives the rows of a command: the reader and its column names.</summary>
    public delegate void TakeResult(DbDataReader reader, string[] names);

    /// <summary>Named arguments of a command; output values are written back into it.</summary>
    [Serializable]
    public class CmdArguments : Dictionary<string, object>
    {
        public CmdArguments() : base(StringComparer.OrdinalIgnoreCase) { }

        public CmdArguments(IDictionary<string, object> values) : base(values, StringComparer.OrdinalIgnoreCase) { }

        /// <summary>Arguments from pairs: name, value, name, value, …</summary>
        public CmdArguments(params object[] namesAndValues) : base(StringComparer.OrdinalIgnoreCase)
        {
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
                this[(string)namesAndValues[i]] = namesAndValues[i + 1];
        }
    }

    /// <summary>A command written in .NET and bound by name in a command dictionary.</summary>
    public interface IClrCmd
    {
        int Execute(IHead head, IDictionary<string, object> args);
    }

    public partial interface IHead
    {
        /// <summary>Runs a named command. The arguments are either positional, in the order the
        /// dictionary declares, or one dictionary of named values that receives the outputs.</summary>
        int Execute(string cmdName, params object[] args);

        /// <summary>Runs a named command and gives the first value of its first row.</summary>
        object FetchScalar(string cmdName, params object[] args);

        /// <summary>Runs a named command and hands its rows to <paramref name="take"/>.</summary>
        void Fill(string cmdName, TakeResult take, params object[] args);

        /// <summary>The next value of a database sequence.</summary>
        long GetSeq(string seqName);

        /// <summary>Takes a named lock held until the current transaction ends.</summary>
        void GetDBLock(string lockName);

        bool InDbTran { get; }

        void BeginDbTran();

        void Commit();

        void Rollback();

        /// <summary>A parameter of the database alias (Owner: the schema of the tables).</summary>
        string GetAliasParam(string name);

        /// <summary>Runs SQL text with named parameters (@name) and hands the rows to <paramref name="take"/>.</summary>
        void Query(string sql, IDictionary<string, object> parameters, TakeResult take);

        /// <summary>Runs SQL text with named parameters and gives the number of rows changed.</summary>
        int NonQuery(string sql, IDictionary<string, object> parameters);
    }
}
