/*
 * Read-only view of one event feed row. Each property unboxes a slot of the inherited _values
 * array, chosen by its ordinal in the private Fld enum, and EVNT_FEED_Ref identifies the row by
 * the long ISL_EVENT. The five DATA groups each hold an integer, a string and a date. KIND_EVENT
 * is the one property located by name through the indexer and SetVal rather than by a Fld slot.
 * OBJECT_ISN extracts a number from OBJECT_ID when the id uses the ISN# form.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Delo.Common;

    [Serializable]
    public class EVNT_FEED_Ref : EntityLongRef<EVNT_FEED_Entity>
    {
        /// <summary>
        /// Stores the event number as the base ref's long key; ISL_EVENT reads it back from
        /// base.Value.
        /// </summary>
        public EVNT_FEED_Ref(long ISL_EVENT) : base(ISL_EVENT) { }
        public long ISL_EVENT { get { return base.Value; } }
        
    }

    [Serializable]
    public class EVNT_FEED_Entity : EntityBase
    {
        /// <summary>
        /// Each ordinal is a slot index into _values, starting at 2, so inserting or reordering a
        /// member moves every later getter to a different slot; for example KIND_OBJECT is 3,
        /// DATA_I1 is 8 and DATA_D5 is 22.
        /// </summary>
        private new enum Fld
        {
            ISL_EVENT = 2,
            KIND_OBJECT,
            OBJECT_ID,
            DUE_DOCGROUP,
            FLAGS,
            TIME_STAMP,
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

        public override EntityBaseRef Ref { get { return new EVNT_FEED_Ref(ISL_EVENT); } }

        /// <summary>
        /// The feed row has no owning entity ref.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }


        /// <summary>
        /// The long and int getters unbox directly, so a null slot throws; the nullable and string
        /// getters pass null through.
        /// </summary>
        public long ISL_EVENT { get { return (long)_values[(int)Fld.ISL_EVENT]; } }

        public int KIND_OBJECT { get { return (int)_values[(int)Fld.KIND_OBJECT]; } }

        public string OBJECT_ID { get { return (string)_values[(int)Fld.OBJECT_ID]; } }

        public string DUE_DOCGROUP { get { return (string)_values[(int)Fld.DUE_DOCGROUP]; } }

        public string FLAGS { get { return (string)_values[(int)Fld.FLAGS]; } }

        public DateTime? TIME_STAMP { get { return (DateTime?)_values[(int)Fld.TIME_STAMP]; } }

        public long? DATA_I1 { get { return (long?)_values[(int)Fld.DATA_I1]; } }

        public string DATA_S1 { get { return (string)_values[(int)Fld.DATA_S1]; } }

        public DateTime? DATA_D1 { get { return (DateTime?)_values[(int)Fld.DATA_D1]; } }

        public long? DATA_I2 { get { return (long?)_values[(int)Fld.DATA_I2]; } }

        public string DATA_S2 { get { return (string)_values[(int)Fld.DATA_S2]; } }

        public DateTime? DATA_D2 { get { return (DateTime?)_values[(int)Fld.DATA_D2]; } }

        public long? DATA_I3 { get { return (long?)_values[(int)Fld.DATA_I3]; } }

        public string DATA_S3 { get { return (string)_values[(int)Fld.DATA_S3]; } }

        public DateTime? DATA_D3 { get { return (DateTime?)_values[(int)Fld.DATA_D3]; } }

        public long? DATA_I4 { get { return (long?)_values[(int)Fld.DATA_I4]; } }

        public string DATA_S4 { get { return (string)_values[(int)Fld.DATA_S4]; } }

        public DateTime? DATA_D4 { get { return (DateTime?)_values[(int)Fld.DATA_D4]; } }

        public long? DATA_I5 { get { return (long?)_values[(int)Fld.DATA_I5]; } }

        public string DATA_S5 { get { return (string)_values[(int)Fld.DATA_S5]; } }

        public DateTime? DATA_D5 { get { return (DateTime?)_values[(int)Fld.DATA_D5]; } }

        public EVNT_QUEUE_KIND KIND_EVENT
        {
            // Located by name through the indexer rather than by a Fld slot, so renaming the key
            // string breaks both the getter and the setter.
            get { return (EVNT_QUEUE_KIND)this["KIND_EVENT"]; }
            set { SetVal("KIND_EVENT", value); }
        }

        /// <summary>
        /// Returns null when OBJECT_ID is null, empty or lacks the ISN# prefix. Otherwise it
        /// converts the text after the four-character prefix: "ISN#1234" gives 1234, while "ISN#"
        /// or "ISN#x" makes Convert.ToInt64 throw FormatException.
        /// </summary>
        public long? OBJECT_ISN()
        {
            string s = this.OBJECT_ID;
            if (string.IsNullOrEmpty(s) || !s.StartsWith("ISN#"))
                return (long?)null;

            return Convert.ToInt64(s.Substring(4));
        }

    }
}
