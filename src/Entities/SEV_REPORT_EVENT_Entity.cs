/*
 * Represents an event-code classifier entry and its reference keyed by ISN_LCLASSIF. The entity
 * has no owner, and beyond its inherited classifier fields it exposes only EVENT_CODE.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_REPORT_EVENT_Ref : EntityLongRef<SEV_REPORT_EVENT_Entity>
    {
        public SEV_REPORT_EVENT_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Коды событий
    /// </summary>
    [Serializable]
    public class SEV_REPORT_EVENT_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref
        {
            get { return new SEV_REPORT_EVENT_Ref(ISN_LCLASSIF); }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// Событие обмена
        /// </summary>
        public string EVENT_CODE
        {
            // Read and written by column name through the indexer; this class declares no Fld
            // slots.
            get { return (string)this["EVENT_CODE"]; }
            set { SetVal("EVENT_CODE", value); }
        }
    }
}
