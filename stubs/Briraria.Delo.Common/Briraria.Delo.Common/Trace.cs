// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the error and trace helpers. Err builds the exception a rule throws; the others write a line
// to the trace (standard error) when its level is on.
using System;
using System.Globalization;

namespace Briraria.Delo.Common
{
    /// <summary>An application error: bad input or a failed operation.</summary>
    public class AppException : Exception
    {
        public AppException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A business-rule refusal.</summary>
    public class LogicException : AppException
    {
        public LogicException(string message, Exception inner = null) : base(message, inner) { }
    }

    public static class AppTrace
    {
        /// <summary>Trace level: 0 errors only, 1 warnings, 2 info, 3 verbose.</summary>
        public static int Level { get; set; } = 1;

        internal static string Format(string format, object[] args) =>
            args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);

        public static Exception Err(string format, params object[] args) => new AppException(Format(format, args));

        public static Exception Err(string message, Exception inner) => new AppException(message, inner);

        public static Exception ErrEx(Exception inner, string format, params object[] args) => new AppException(Format(format, args), inner);

        public static Exception ErrEx(string format, Exception inner, params object[] args) => new AppException(Format(format, args), inner);

        public static void Warn(string format, params object[] args) => Write(1, "WARN", format, args);

        public static void Info(string format, params object[] args) => Write(2, "INFO", format, args);

        public static void Verbose(string format, params object[] args) => Write(3, "VERB", format, args);

        private static void Write(int level, string kind, string format, object[] args)
        {
            if (Level >= level)
                Console.Error.WriteLine($"{kind}: {Format(format, args)}");
        }
    }

    public static class LogicTrace
    {
        public static Exception Err(string format, params object[] args) => new LogicException(AppTrace.Format(format, args));

        public static Exception Err(string message, Exception inner) => new LogicException(message, inner);
    }
}
