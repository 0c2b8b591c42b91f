/*
 * Entity for a row keyed by a search request number paired with an object id, carrying an expiry
 * time and a string payload. EVNT_OBSERVED_Ref either stores both key parts by name or takes a
 * composite key string that its base handles, and its Entity property loads the row through
 * LoadEntity. SRCH_REQUEST_Ref points back to the request through ISN_REQUEST.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class EVNT_OBSERVED_Ref : CompositePKEntityBaseRef
    {
        public EVNT_OBSERVED_Ref(long ISN_REQUEST, string OBJECT_ID)
        {
            // These key names must match the ones the ISN_REQUEST and OBJECT_ID getters read back,
            // or those casts fail.
            this["ISN_REQUEST"] = ISN_REQUEST;
            this["OBJECT_ID"] = OBJECT_ID;
        }

        public long ISN_REQUEST { get { return (long)this["ISN_REQUEST"]; } }

        public string OBJECT_ID { get { return (string)this["OBJECT_ID"]; } }

        public EVNT_OBSERVED_Ref(string compositePrimaryKey) : base(compositePrimaryKey) 
        { }

        public EVNT_OBSERVED_Entity Entity { get { return this.LoadEntity<EVNT_OBSERVED_Entity>(); } }        
    }

    [Serializable]
    public class EVNT_OBSERVED_Entity : CompositePKEntityBase
    {
        private new enum Fld
        {
            ISN_REQUEST = 2,
            OBJECT_ID,
            EXPIRED,
            DATA
        }

        /// <summary>
        /// Rebuilt from the current key properties on every read, so assigning ISN_REQUEST or
        /// OBJECT_ID changes the ref returned afterwards.
        /// </summary>
        public override EntityBaseRef Ref { get { return new EVNT_OBSERVED_Ref(this.ISN_REQUEST, this.OBJECT_ID); } }

        public SRCH_REQUEST_Ref SRCH_REQUEST_Ref { get { return new SRCH_REQUEST_Ref(this.ISN_REQUEST); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public long ISN_REQUEST
        {
            get { return (long)_values[(int)Fld.ISN_REQUEST]; }
            set { SetVal((int)Fld.ISN_REQUEST, value); }
        }

        public string OBJECT_ID
        {
            get { return (string)_values[(int)Fld.OBJECT_ID]; }
            set { SetVal((int)Fld.OBJECT_ID, value); }
        }

        /// <summary>
        /// Non-nullable, so reading the slot while it holds null throws on unboxing.
        /// </summary>
        public DateTime EXPIRED
        {
            get { return (DateTime)_values[(int)Fld.EXPIRED]; }
            set { SetVal((int)Fld.EXPIRED, value); }
        }

        public string DATA
        {
            get { return (string)_values[(int)Fld.DATA]; }
            set { SetVal((int)Fld.DATA, value); }
        }
    }
}
