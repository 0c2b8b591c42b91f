using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Typed key for a message exchange log entry.
    /// </summary>
    [Serializable]
    public class MEDO_DISPATCHER_PROT_Ref : EntityLongRef<MEDO_DISPATCHER_PROT_Entity>
    {
        public MEDO_DISPATCHER_PROT_Ref(long ISN_MEDO_DISPATCHER_PROT) : base(ISN_MEDO_DISPATCHER_PROT)
        {
        }

        public long ISN_MEDO_DISPATCHER_PROT => this.Value;
    }

    /// <summary>
    /// Log of one message passing through the exchange, in either direction, with its sender,
    /// receiver and node.
    /// </summary>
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

        /// <summary>
        /// Null when the entry is tied to no node.
        /// </summary>
        public MEDO_NODE_CL_Ref MEDO_NODE_Ref
        {
            get
            {
                if (this.ISN_MEDO_NODE.HasValue)
                {
                    return new MEDO_NODE_CL_Ref(this.ISN_MEDO_NODE.Value);
                }
                return null;
            }
        }

        /// <summary>
        /// The log has no owner, so entries are not nested under their node.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        public long ISN_MEDO_DISPATCHER_PROT
        {
            get => (long)this._values[2];
            set => this.SetVal(2, value);
        }

        public string ID_MSG
        {
            get => (string)this._values[3];
            set => this.SetVal(3, value);
        }

        public string ID_DOC
        {
            get => (string)this._values[4];
            set => this.SetVal(4, value);
        }

        public int? DOC_TYPE
        {
            get => (int?)this._values[5];
            set => this.SetVal(5, value);
        }

        public string FORMAT
        {
            get => (string)this._values[6];
            set => this.SetVal(6, value);
        }

        /// <summary>
        /// MSG_DIRECTION and RESULT_STATUS are non-nullable ints; reading them before they are set
        /// throws on the cast.
        /// </summary>
        public int MSG_DIRECTION
        {
            get => (int)this._values[7];
            set => this.SetVal(7, value);
        }

        /// <summary>
        /// Nullable int rather than bool, so a third, unset state is possible.
        /// </summary>
        public int? IS_DSP
        {
            get => (int?)this._values[8];
            set => this.SetVal(8, value);
        }

        public int RESULT_STATUS
        {
            get => (int)this._values[9];
            set => this.SetVal(9, value);
        }

        public DateTime? GATE_CONTACT_DATE
        {
            get => (DateTime?)this._values[10];
            set => this.SetVal(10, value);
        }

        public DateTime? NODE_CONTACT_DATE
        {
            get => (DateTime?)this._values[11];
            set => this.SetVal(11, value);
        }

        public string SENDER_GATE_ID
        {
            get => (string)this._values[12];
            set => this.SetVal(12, value);
        }

        public string SENDER_ORGANIZ_ID
        {
            get => (string)this._values[13];
            set => this.SetVal(13, value);
        }

        public string SENDER_ORGANIZ_NAME
        {
            get => (string)this._values[14];
            set => this.SetVal(14, value);
        }

        public string RECEIVER_ORGANIZ_ID
        {
            get => (string)this._values[15];
            set => this.SetVal(15, value);
        }

        public string RECEIVER_ORGANIZ_NAME
        {
            get => (string)this._values[16];
            set => this.SetVal(16, value);
        }

        public string LOCAL_FOLDER
        {
            get => (string)this._values[17];
            set => this.SetVal(17, value);
        }

        public string PROT_COMMENT
        {
            get => (string)this._values[18];
            set => this.SetVal(18, value);
        }

        public long? ISN_MEDO_NODE
        {
            get => (long?)this._values[19];
            set => this.SetVal(19, value);
        }

        /// <summary>
        /// Must match the slot indexes used by the properties; slots 2 to 19 with no gaps.
        /// </summary>
        private enum Fld
        {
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
