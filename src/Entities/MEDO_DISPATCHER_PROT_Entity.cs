/*
 * Defines the reference and entity for a dispatcher protocol record, a flat row of message
 * attributes held in slots 2 to 19 of the base value array. Getters unbox by Fld index and setters
 * call SetVal. The only derived reference is MEDO_NODE_Ref, built from the optional ISN_MEDO_NODE,
 * and OwnerRef is null. Identifiers for the message, the document and the organizations are held
 * as strings, while direction and result status are required ints.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class MEDO_DISPATCHER_PROT_Ref : EntityLongRef<MEDO_DISPATCHER_PROT_Entity>
    {
        public MEDO_DISPATCHER_PROT_Ref(long ISN_MEDO_DISPATCHER_PROT) : base(ISN_MEDO_DISPATCHER_PROT)
        {
        }

        public long ISN_MEDO_DISPATCHER_PROT => this.Value;
    }

    [Serializable]
    public class MEDO_DISPATCHER_PROT_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new MEDO_DISPATCHER_PROT_Ref(this.ISN_MEDO_DISPATCHER_PROT);
            }
        }

        public MEDO_NODE_CL_Ref MEDO_NODE_Ref
        {
            get
            {
                // ISN_MEDO_NODE is nullable, so a record with no node gives null here rather than
                // a reference to key 0.
                if (this.ISN_MEDO_NODE.HasValue)
                {
                    return new MEDO_NODE_CL_Ref(this.ISN_MEDO_NODE.Value);
                }
                return null;
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                // Null even when a node is set; the node link is exposed only through
                // MEDO_NODE_Ref.
                return null;
            }
        }

        public long ISN_MEDO_DISPATCHER_PROT
        {
            get => (long)this._values[(int)Fld.ISN_MEDO_DISPATCHER_PROT];
            set => this.SetVal((int)Fld.ISN_MEDO_DISPATCHER_PROT, value);
        }

        /// <summary>
        /// ID_MSG and ID_DOC are held as text, not as numeric keys.
        /// </summary>
        public string ID_MSG
        {
            get => (string)this._values[(int)Fld.ID_MSG];
            set => this.SetVal((int)Fld.ID_MSG, value);
        }

        public string ID_DOC
        {
            get => (string)this._values[(int)Fld.ID_DOC];
            set => this.SetVal((int)Fld.ID_DOC, value);
        }

        public int? DOC_TYPE
        {
            get => (int?)this._values[(int)Fld.DOC_TYPE];
            set => this.SetVal((int)Fld.DOC_TYPE, value);
        }

        public string FORMAT
        {
            get => (string)this._values[(int)Fld.FORMAT];
            set => this.SetVal((int)Fld.FORMAT, value);
        }

        /// <summary>
        /// Non-nullable: the cast throws if the slot is null, unlike DOC_TYPE and IS_DSP, which
        /// read back as null.
        /// </summary>
        public int MSG_DIRECTION
        {
            get => (int)this._values[(int)Fld.MSG_DIRECTION];
            set => this.SetVal((int)Fld.MSG_DIRECTION, value);
        }

        public int? IS_DSP
        {
            get => (int?)this._values[(int)Fld.IS_DSP];
            set => this.SetVal((int)Fld.IS_DSP, value);
        }

        /// <summary>
        /// Also a plain int, with the same requirement that the slot hold a boxed int.
        /// </summary>
        public int RESULT_STATUS
        {
            get => (int)this._values[(int)Fld.RESULT_STATUS];
            set => this.SetVal((int)Fld.RESULT_STATUS, value);
        }

        /// <summary>
        /// The two contact dates are independent nullable values, so either can be set without the
        /// other.
        /// </summary>
        public DateTime? GATE_CONTACT_DATE
        {
            get => (DateTime?)this._values[(int)Fld.GATE_CONTACT_DATE];
            set => this.SetVal((int)Fld.GATE_CONTACT_DATE, value);
        }

        public DateTime? NODE_CONTACT_DATE
        {
            get => (DateTime?)this._values[(int)Fld.NODE_CONTACT_DATE];
            set => this.SetVal((int)Fld.NODE_CONTACT_DATE, value);
        }

        /// <summary>
        /// The sender side has a gate id, an organization id and an organization name, while the
        /// receiver side carries only the organization pair.
        /// </summary>
        public string SENDER_GATE_ID
        {
            get => (string)this._values[(int)Fld.SENDER_GATE_ID];
            set => this.SetVal((int)Fld.SENDER_GATE_ID, value);
        }

        public string SENDER_ORGANIZ_ID
        {
            get => (string)this._values[(int)Fld.SENDER_ORGANIZ_ID];
            set => this.SetVal((int)Fld.SENDER_ORGANIZ_ID, value);
        }

        public string SENDER_ORGANIZ_NAME
        {
            get => (string)this._values[(int)Fld.SENDER_ORGANIZ_NAME];
            set => this.SetVal((int)Fld.SENDER_ORGANIZ_NAME, value);
        }

        public string RECEIVER_ORGANIZ_ID
        {
            get => (string)this._values[(int)Fld.RECEIVER_ORGANIZ_ID];
            set => this.SetVal((int)Fld.RECEIVER_ORGANIZ_ID, value);
        }

        public string RECEIVER_ORGANIZ_NAME
        {
            get => (string)this._values[(int)Fld.RECEIVER_ORGANIZ_NAME];
            set => this.SetVal((int)Fld.RECEIVER_ORGANIZ_NAME, value);
        }

        public string LOCAL_FOLDER
        {
            get => (string)this._values[(int)Fld.LOCAL_FOLDER];
            set => this.SetVal((int)Fld.LOCAL_FOLDER, value);
        }

        public string PROT_COMMENT
        {
            get => (string)this._values[(int)Fld.PROT_COMMENT];
            set => this.SetVal((int)Fld.PROT_COMMENT, value);
        }

        /// <summary>
        /// This is the key read by MEDO_NODE_Ref; setting it to null makes that property return
        /// null.
        /// </summary>
        public long? ISN_MEDO_NODE
        {
            get => (long?)this._values[(int)Fld.ISN_MEDO_NODE];
            set => this.SetVal((int)Fld.ISN_MEDO_NODE, value);
        }

        private enum Fld
        {
            /// <summary>
            /// Slots run from 2 to 19 without gaps, and each member's number is the index used by
            /// both its getter and its setter.
            /// </summary>
            ISN_MEDO_DISPATCHER_PROT = 2,
            ID_MSG = 3,
            ID_DOC = 4,
            DOC_TYPE = 5,
            FORMAT = 6,
            MSG_DIRECTION = 7,
            IS_DSP = 8,
            RESULT_STATUS = 9,
            GATE_CONTACT_DATE = 10,
            NODE_CONTACT_DATE = 11,
            SENDER_GATE_ID = 12,
            SENDER_ORGANIZ_ID = 13,
            SENDER_ORGANIZ_NAME = 14,
            RECEIVER_ORGANIZ_ID = 15,
            RECEIVER_ORGANIZ_NAME = 16,
            LOCAL_FOLDER = 17,
            PROT_COMMENT = 18,
            ISN_MEDO_NODE = 19,
        }
    }
}
