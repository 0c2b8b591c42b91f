/*
 * Editable queue entry that pairs a subscription number with an event number. It carries the same
 * object, department-group, flag and five DATA integer/string/date columns as the event feed, but
 * has no TIME_STAMP. Every property reads its value from a Fld-indexed slot of _values and writes
 * it through SetVal. The exception is KIND_EVENT, which is addressed by name. EVNT_QUEUE_ITEM_Ref
 * either keeps both numbers by name or takes a composite key string parsed by its base, and it
 * loads the entity on request.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class EVNT_QUEUE_ITEM_Ref : CompositePKEntityBaseRef
    {
        public EVNT_QUEUE_ITEM_Ref(long ISN_SUBSCRIPTION, long ISN_EVENT)
        {
            // The key names must stay identical to the ones the ISN_SUBSCRIPTION and ISN_EVENT
            // getters cast back.
            this["ISN_SUBSCRIPTION"] = ISN_SUBSCRIPTION;
            this["ISN_EVENT"] = ISN_EVENT;
        }

        public long ISN_SUBSCRIPTION { get { return (long)this["ISN_SUBSCRIPTION"]; } }


        public long ISN_EVENT { get { return (long)this["ISN_EVENT"]; } }

        public EVNT_QUEUE_ITEM_Ref(string compositePrimaryKey) : base(compositePrimaryKey) 
        { }

        /// <summary>
        /// Loads the entity addressed by this key through the base's LoadEntity.
        /// </summary>
        public EVNT_QUEUE_ITEM_Entity Entity { get { return this.LoadEntity<EVNT_QUEUE_ITEM_Entity>(); } }        
    }

    [Serializable]
    public class EVNT_QUEUE_ITEM_Entity : EntityBase
    {
        /// <summary>
        /// Slots start at 2 as in EVNT_FEED_Entity, but the two-part key and the missing TIME_STAMP
        /// shift the leading fields: KIND_OBJECT is slot 4 here and 3 in the feed, while DATA_I1
        /// through DATA_D5 occupy slots 8 to 22 in both.
        /// </summary>
        private new enum Fld
        {
            ISN_SUBSCRIPTION = 2,
            ISN_EVENT,
            KIND_OBJECT,
            OBJECT_ID,
            DUE_DOCGROUP,
            FLAGS,
            DATA_I1,
            DATA_S1,
            DATA_D1,
            DATA_I2,
            DATA_S2,
            DATA_D2,
            DATA_I3,
            DATA_S3,
            DATA_D3,
            DATA_I4,
            DATA_S4,
            DATA_D4,
            DATA_I5,
            DATA_S5,
            DATA_D5
        }

        /// <summary>
        /// Rebuilt from the current key values on every read.
        /// </summary>
        public override EntityBaseRef Ref { get { return new EVNT_QUEUE_ITEM_Ref(this.ISN_SUBSCRIPTION, this.ISN_EVENT); } }

        /// <summary>
        /// The queue entry has no owning entity ref.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        public long ISN_SUBSCRIPTION
        {
            get { return (long)_values[(int)Fld.ISN_SUBSCRIPTION]; }
            set { SetVal((int)Fld.ISN_SUBSCRIPTION, value); }
        }

        public long ISN_EVENT
        {
            get { return (long)_values[(int)Fld.ISN_EVENT]; }
            set { SetVal((int)Fld.ISN_EVENT, value); }
        }

        /// <summary>
        /// The int and long getters unbox directly, so reading them before a value is set throws;
        /// the DATA getters and setters accept null.
        /// </summary>
        public int KIND_OBJECT
        {
            get { return (int)_values[(int)Fld.KIND_OBJECT]; }
            set { SetVal((int)Fld.KIND_OBJECT, value); }
        }

        public string OBJECT_ID
        {
            get { return (string)_values[(int)Fld.OBJECT_ID]; }
            set { SetVal((int)Fld.OBJECT_ID, value); }
        }

        public string DUE_DOCGROUP
        {
            get { return (string)_values[(int)Fld.DUE_DOCGROUP]; }
            set { SetVal((int)Fld.DUE_DOCGROUP, value); }
        }

        public string FLAGS
        {
            get { return (string)_values[(int)Fld.FLAGS]; }
            set { SetVal((int)Fld.FLAGS, value); }
        }

        /// <summary>
        /// DATA_I, DATA_S and DATA_D with the same suffix form one triple, numbered 1 to 5, and
        /// each setter stores through SetVal at its own slot.
        /// </summary>
        public long? DATA_I1
        {
            get { return (long?)_values[(int)Fld.DATA_I1]; }
            set { SetVal((int)Fld.DATA_I1, value); }
        }

        public string DATA_S1
        {
            get { return (string)_values[(int)Fld.DATA_S1]; }
            set { SetVal((int)Fld.DATA_S1, value); }
        }

        public DateTime? DATA_D1
        {
            get { return (DateTime?)_values[(int)Fld.DATA_D1]; }
            set { SetVal((int)Fld.DATA_D1, value); }
        }

        public long? DATA_I2
        {
            get { return (long?)_values[(int)Fld.DATA_I2]; }
            set { SetVal((int)Fld.DATA_I2, value); }
        }

        public string DATA_S2
        {
            get { return (string)_values[(int)Fld.DATA_S2]; }
            set { SetVal((int)Fld.DATA_S2, value); }
        }

        public DateTime? DATA_D2
        {
            get { return (DateTime?)_values[(int)Fld.DATA_D2]; }
            set { SetVal((int)Fld.DATA_D2, value); }
        }

        public long? DATA_I3
        {
            get { return (long?)_values[(int)Fld.DATA_I3]; }
            set { SetVal((int)Fld.DATA_I3, value); }
        }

        public string DATA_S3
        {
            get { return (string)_values[(int)Fld.DATA_S3]; }
            set { SetVal((int)Fld.DATA_S3, value); }
        }

        public DateTime? DATA_D3
        {
            get { return (DateTime?)_values[(int)Fld.DATA_D3]; }
            set { SetVal((int)Fld.DATA_D3, value); }
        }

        public long? DATA_I4
        {
            get { return (long?)_values[(int)Fld.DATA_I4]; }
            set { SetVal((int)Fld.DATA_I4, value); }
        }

        public string DATA_S4
        {
            get { return (string)_values[(int)Fld.DATA_S4]; }
            set { SetVal((int)Fld.DATA_S4, value); }
        }

        public DateTime? DATA_D4
        {
            get { return (DateTime?)_values[(int)Fld.DATA_D4]; }
            set { SetVal((int)Fld.DATA_D4, value); }
        }

        public long? DATA_I5
        {
            get { return (long?)_values[(int)Fld.DATA_I5]; }
            set { SetVal((int)Fld.DATA_I5, value); }
        }

        public string DATA_S5
        {
            get { return (string)_values[(int)Fld.DATA_S5]; }
            set { SetVal((int)Fld.DATA_S5, value); }
        }

        public DateTime? DATA_D5
        {
            get { return (DateTime?)_values[(int)Fld.DATA_D5]; }
            set { SetVal((int)Fld.DATA_D5, value); }
        }

        public EVNT_QUEUE_KIND KIND_EVENT
        {
            get { return (EVNT_QUEUE_KIND)this["KIND_EVENT"]; }
            // Stored under the name "KIND_EVENT" rather than at a Fld index, so it sits outside
            // the slot layout above.
            set { SetVal("KIND_EVENT", value); }
        }
    }
}
