/*
 * Builds a search request and its criterion rows. Create makes an empty request, gives it a key
 * from the SEQ_CLASSIF sequence through Changes, and registers it there. Append_SRCH_REQ_DESC then
 * adds child rows to that request. Create must run before any append, and Changes must be assigned
 * first because its getter throws when it is unset.
 */
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class SrchRequestHelper : HelperBase
    {
        public SRCH_REQUEST_Entity CriterySet { get; set; }
        public USER_CL_Entity User { get; set; }
        private Changes _changes;
        public Changes Changes
        {
            get
            {
                if (_changes == null)
                    throw AppTrace.Err("Не задан объект Changes.");

                return _changes;
            }
            set { _changes = value; }
        }

        public SRCH_REQUEST_Entity Create(string srch_kind_name)
        {
            CriterySet = EntityUpdateHelper.CreateEmpty<SRCH_REQUEST_Entity>();
            CriterySet.ISN_REQUEST = Changes.CreateISN("SEQ_CLASSIF");
            CriterySet.SRCH_KIND_NAME = srch_kind_name;
            Changes.Put(CriterySet);

            return CriterySet;
        }

        public SRCH_REQ_DESC_Entity Append_SRCH_REQ_DESC(SRCH_CRITERY_Ref critRef)
        {
            var resSRCH_REQ_DESC = EntityUpdateHelper.AppendChild<SRCH_REQ_DESC_Entity>(CriterySet);
            // Copies the request key so the row points to its parent request.
            resSRCH_REQ_DESC.ISN_REQUEST = CriterySet.ISN_REQUEST;
            // Ordering is the largest TAB_ORDER in the request's row list plus 10, so existing
            // orders 10 and 20 give 30.
            resSRCH_REQ_DESC.TAB_ORDER = CriterySet.SRCH_REQ_DESC_List.Max(r => r.TAB_ORDER) + 10;
            resSRCH_REQ_DESC.CRITERY_NAME = critRef.Entity.CRITERY_NAME;

            return resSRCH_REQ_DESC;
        }
    }
}
