// Stand-in: the Oracle client of .NET Framework (System.Data.OracleClient) is served by no
// registry, and no Oracle server is reached here; the database is PostgreSQL. This is only the
// exception type that the code catches, with the members it reads. Nothing here throws it.
using System;

namespace System.Data.OracleClient
{
    public sealed class OracleException : Exception
    {
        public OracleException(string message, int code) : base(message) { Code = code; }

        /// <summary>The Oracle error number (20000 and up for errors raised by a procedure).</summary>
        public int Code { get; }
    }
}
