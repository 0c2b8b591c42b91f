/*
 * Runs a named stored procedure through the current work context and turns user-raised database
 * errors into application errors tagged with a "Delo96ProcError" data entry. Oracle errors with
 * code 20000 and SQL Server errors whose first error number is 50000 are translated; all other
 * exceptions are rethrown unchanged.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api
{
    public static class ProcHelper
    {
        /// <summary>
        /// Выполнить процедуру, транслировая исключения.
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="args"></param>
        public static void Execute(string procName, CmdArguments args)
        {
            try
            {
                try
                {
                    WorkContext.Current.Head.Execute(procName, args);
                }
                catch (System.Data.OracleClient.OracleException exception)
                {
                    if (exception.Code == 20000)
                    {
                        // Keeps the text after the first ten characters and before the next "ORA"
                        // marker, trimmed.
                        var message = exception.Message.Substring(10);
                        int position = message.IndexOf("ORA");
                        message = message.Remove(position).Trim();
                        var x = AppTrace.Err(message, new object[0]);
                        x.Data.Add("Delo96ProcError", "true");
                        throw x;
                    }
                    // Rethrown Oracle errors are not SqlException, so they pass through the outer
                    // catch untouched.
                    throw;
                }
            }
            catch (System.Data.SqlClient.SqlException exception)
            {
                if (exception.Errors[0].Number == 50000)
                {
                    var x = AppTrace.Err(exception.Message, new object[0]);
                    x.Data.Add("Delo96ProcError", "true");
                    throw x;
                }
                throw;
            }
        }
    }
}
