/*
 * Groups the state of one operation as public fields: a request context, string and numeric
 * inputs, two counters and nullable entity lists, with no methods, so callers set and read each
 * field directly.
 */
using System.Collections.Generic;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
    public class UserRightsCopyContext
    {
        public RequestContextBase _context;
        public string users;
        public long user;
        public string rights;
        public USER_CL_Entity? currentUser;

        /// <summary>
        /// Starts at zero until code assigns it.
        /// </summary>
        public int changed;
        public int added;
        public Changes changes;
        /// <summary>
        /// Null until assigned, so check before enumerating.
        /// </summary>
        public List<USER_CL_Entity>? usersToPaste;
        public List<USERDEP_Entity>? userDepRights;
        public List<USER_ORGANIZ_Entity>? userOrganizRights;
        public List<USER_EDIT_ORG_TYPE_Entity>? orgTypesToCopy;
        public USER_CL_Entity? userToCopyFrom;
    }
}
