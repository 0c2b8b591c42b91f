using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    /// <summary>
    /// Criteria of the request context for the searches the host runs for a client.
    /// </summary>
    public static class Srch_Helper
    {
        /// <summary>
        /// The AppendUserCanViewCritery of each entity helper (X_Helper), by entity name X.
        /// </summary>
        private static readonly Lazy<Dictionary<string, Func<SearchArguments, RequestContextBase, bool>>> _appenders =
            new Lazy<Dictionary<string, Func<SearchArguments, RequestContextBase, bool>>>(FindAppenders);

        /// <summary>
        /// Adds to a search what the user of the current request may see: the criteria of the helper
        /// of the search's result type. A type whose helper adds none is searched as asked.
        /// </summary>
        /// <param name="searchArguments">Параметры поиска.</param>
        public static void SetContextCriteria(SearchArguments searchArguments)
        {
            var context = WorkContext.Current as RequestContextBase;
            if (searchArguments == null || context == null)
                return;

            Append(searchArguments, context);
            // Блоки объединения ищут свои строки отдельно, им нужны те же ограничения.
            foreach (var block in searchArguments.Union)
                Append(block, context);
        }

        private static void Append(SearchArguments searchArguments, RequestContextBase context)
        {
            Func<SearchArguments, RequestContextBase, bool> append;
            if (searchArguments.Result != null && _appenders.Value.TryGetValue(searchArguments.Result, out append))
                append(searchArguments, context);
        }

        private static Dictionary<string, Func<SearchArguments, RequestContextBase, bool>> FindAppenders()
        {
            var result = new Dictionary<string, Func<SearchArguments, RequestContextBase, bool>>(StringComparer.OrdinalIgnoreCase);
            foreach (var type in typeof(Srch_Helper).Assembly.GetTypes()
                         .Where(t => t.Namespace == typeof(Srch_Helper).Namespace && t.Name.EndsWith("_Helper")))
            {
                var method = type.GetMethod("AppendUserCanViewCritery", BindingFlags.Public | BindingFlags.Static, null,
                    new[] { typeof(SearchArguments), typeof(RequestContextBase) }, null);
                if (method != null && method.ReturnType == typeof(bool))
                    result[type.Name.Substring(0, type.Name.Length - "_Helper".Length)] =
                        (Func<SearchArguments, RequestContextBase, bool>)Delegate.CreateDelegate(typeof(Func<SearchArguments, RequestContextBase, bool>), method);
            }
            return result;
        }
    }
}
