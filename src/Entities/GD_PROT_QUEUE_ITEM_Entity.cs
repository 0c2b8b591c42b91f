/*
 * Represents one queue record whose column values sit in the base class's _values array and are
 * read and written through typed properties. Each property maps to a fixed slot through the
 * private Fld enum, and every setter goes through the base SetVal. EVENT is the exception: it is
 * reached by name rather than by slot. The record's identity is its ISN_EVENT, wrapped in the
 * companion Ref type, and the entity reports no owner.
 */
namespace Briraria.Delo96.Api.Entities
{
    [System.Serializable]
    public class GD_PROT_QUEUE_ITEM_Ref : Briraria.Delo.Common.EntityLongRef<GD_PROT_QUEUE_ITEM_Entity>
    {
        public GD_PROT_QUEUE_ITEM_Ref(long ISN_EVENT) : base(ISN_EVENT)
        {
        }

        public long ISN_EVENT
        {
            get
            {
                return Value;
            }
        }
    }

    [System.Serializable]
    public class GD_PROT_QUEUE_ITEM_Entity : Briraria.Delo.Common.EntityBase
    {
        /// <summary>
        /// Builds a new reference from the current ISN_EVENT on every read, so a key changed after
        /// an earlier call shows up in the next result.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                return new GD_PROT_QUEUE_ITEM_Ref(ISN_EVENT);
            }
        }

        /// <summary>
        /// Returning null means this entity has no owning record reference.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        public long ISN_EVENT
        {
            get
            {
                // Unboxes the slot straight to long, so the slot must already hold a boxed long
                // when this getter runs.
                return (long)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.ISN_EVENT];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.ISN_EVENT, value);
            }
        }

        public string OBJECT_ID
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.OBJECT_ID];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.OBJECT_ID, value);
            }
        }

        public string SURNAME
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.SURNAME];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.SURNAME, value);
            }
        }

        public string SYSTEM
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.SYSTEM];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.SYSTEM, value);
            }
        }

        public string OBJECT_TYPE
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.OBJECT_TYPE];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.OBJECT_TYPE, value);
            }
        }

        public string RESULT_TYPE
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.RESULT_TYPE];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.RESULT_TYPE, value);
            }
        }

        public string RESULT
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.RESULT];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.RESULT, value);
            }
        }

        public string OPERATION
        {
            get
            {
                return (string)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.OPERATION];
            }
            set
            {
                base.SetVal((int)GD_PROT_QUEUE_ITEM_Entity.Fld.OPERATION, value);
            }
        }

        /// <summary>
        /// Has no setter, so this class never writes this slot.
        /// </summary>
        public System.Nullable<System.DateTime> INS_DATE
        {
            get
            {
                return (System.Nullable<System.DateTime>)_values[(int)GD_PROT_QUEUE_ITEM_Entity.Fld.INS_DATE];
            }
        }

        /// <summary>
        /// EVENT has no Fld entry. It is read through the string indexer and written with the
        /// name-based SetVal overload, unlike the slot-indexed properties above.
        /// </summary>
        public string EVENT
        {
            get
            {
                return (string)this["EVENT"];
            }
            set
            {
                SetVal("EVENT", value);
            }
        }

        public GD_PROT_QUEUE_ITEM_Entity() : base()
        {
        }

        /// <summary>
        /// Slot positions in _values start at 2, so slots 0 and 1 are never reached through these
        /// properties. Changing a number changes which value a property reads and writes.
        /// </summary>
        private enum Fld : int
        {
            ISN_EVENT = 2,

            OBJECT_ID = 3,

            SURNAME = 4,

            SYSTEM = 5,

            OBJECT_TYPE = 6,

            RESULT_TYPE = 7,

            RESULT = 8,

            OPERATION = 9,

            INS_DATE = 10,
        }
    }
}
