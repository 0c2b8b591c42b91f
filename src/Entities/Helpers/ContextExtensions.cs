/*
 * Keeps a set of visited document numbers for each session, keyed by the request context's
 * ISL_SID, and stores the sets through an IVisitStoreCache taken from the static service provider.
 * Both extension methods do nothing, or return null, when there is no context or no session id.
 * The nested VisitStore pairs such a set with a last-use time and adds to the set by copy and
 * swap.
 */
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers
{ 
    public static class ContextExtensions
    {
        /// <summary>
        /// This is a silent no-op when there is no session, so callers need not check for one
        /// first.
        /// </summary>
        public static void RememberVisited(this RequestContextBase context, long isn_rc)
        {
            if (context == null || !context.ISL_SID.HasValue)
            {
                return;
            }
            var sid = context.ISL_SID.Value;
            var visitStoreCache = StaticServiceProvider.GetService<IVisitStoreCache>();
            visitStoreCache.RememberVisited(context.ISL_SID.Value, isn_rc);
        }

        /// <summary>
        /// The null result means "no session", and HasVisitedlink treats it as "no visits".
        /// </summary>
        public static HashSet<long>? GetVisited(this RequestContextBase context)
        {
            if (context == null || !context.ISL_SID.HasValue)
            {
                return null;
            }

            var sid = context.ISL_SID.Value;
            var visitStoreCache = StaticServiceProvider.GetService<IVisitStoreCache>();
            return visitStoreCache.GetVisited(sid);

        }

        private class VisitStore
        {
            public DateTime LastUse;

            public HashSet<long> Visited
            {
                get
                {
                    LastUse = DateTime.Now;
                    return visited;
                }
            }

            public void Remember(long isnDoc)
            {
                LastUse = DateTime.Now;
                if (visited.Contains(isnDoc))
                {
                    return;
                }
                lock (this)
                {
                    // A new set is built and swapped in, so a set that a reader already got from
                    // Visited is never changed while the reader holds it.
                    var newVisited = new HashSet<long>(visited);
                    newVisited.Add(isnDoc);
                    visited = newVisited;
                }
            }

            private HashSet<long> visited = new HashSet<long>();
        }
    }
}
