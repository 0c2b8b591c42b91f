/*
 * Stores one subscription record for a document. It holds the document's numeric id, the owning
 * organization, the participant, and a set of external identifiers, numbers, a date and text
 * fields. Every property except KIND_DOC lives in _values at the Fld index of the same name;
 * KIND_DOC is read and written by column name. The record is addressed by ISN_SUBSCRIBE and has no
 * owner. No property here turns the stored participant or document ids into references.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_SUBSCRIBE_Ref : EntityLongRef<SEV_SUBSCRIBE_Entity>
    {
        public SEV_SUBSCRIBE_Ref(long ISN_SUBSCRIBE) : base(ISN_SUBSCRIBE)
        {
        }

        public long ISN_SUBSCRIBE
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SEV_SUBSCRIBE_Entity : EntityBase
    {
        /// <summary>
        /// A new reference is built from ISN_SUBSCRIBE on each read, so it always carries the
        /// current key value.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new SEV_SUBSCRIBE_Ref(ISN_SUBSCRIBE); }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        public long ISN_SUBSCRIBE
        {
            get { return (long)_values[(int)Fld.ISN_SUBSCRIBE]; }
            set { SetVal((int)Fld.ISN_SUBSCRIBE, value); }
        }

        public long ISN_DOC
        {
            get { return (long)_values[(int)Fld.ISN_DOC]; }
            set { SetVal((int)Fld.ISN_DOC, value); }
        }

        public string DUE_OWNER_ORGANIZ
        {
            get { return (string)_values[(int)Fld.DUE_OWNER_ORGANIZ]; }
            set { SetVal((int)Fld.DUE_OWNER_ORGANIZ, value); }
        }

        /// <summary>
        /// A plain long id with no reference wrapper here. An empty slot throws on read because of
        /// the unboxing.
        /// </summary>
        public long PARTICIPANT_ISN
        {
            get { return (long)_values[(int)Fld.PARTICIPANT_ISN]; }
            set { SetVal((int)Fld.PARTICIPANT_ISN, value); }
        }

        public string RETURN_ID
        {
            get { return (string)_values[(int)Fld.RETURN_ID]; }
            set { SetVal((int)Fld.RETURN_ID, value); }
        }

        /// <summary>
        /// EDMS_NAME, EDMS_VERSION and EDMS_UID are plain strings; a null slot reads back as null
        /// without error.
        /// </summary>
        public string EDMS_NAME
        {
            get { return (string)_values[(int)Fld.EDMS_NAME]; }
            set { SetVal((int)Fld.EDMS_NAME, value); }
        }

        public string EDMS_VERSION
        {
            get { return (string)_values[(int)Fld.EDMS_VERSION]; }
            set { SetVal((int)Fld.EDMS_VERSION, value); }
        }

        public string EDMS_UID
        {
            get { return (string)_values[(int)Fld.EDMS_UID]; }
            set { SetVal((int)Fld.EDMS_UID, value); }
        }

        /// <summary>
        /// DOC_UID and DOC_VERSION_UID are text ids held apart from the numeric ISN_DOC. This class
        /// does not tie them to each other.
        /// </summary>
        public string DOC_UID
        {
            get { return (string)_values[(int)Fld.DOC_UID]; }
            set { SetVal((int)Fld.DOC_UID, value); }
        }

        public string DOC_VERSION_UID
        {
            get { return (string)_values[(int)Fld.DOC_VERSION_UID]; }
            set { SetVal((int)Fld.DOC_VERSION_UID, value); }
        }

        public string DOC_NUMBER
        {
            get { return (string)_values[(int)Fld.DOC_NUMBER]; }
            set { SetVal((int)Fld.DOC_NUMBER, value); }
        }

        /// <summary>
        /// Nullable, so an empty slot reads as null instead of throwing as the non-nullable getters
        /// do.
        /// </summary>
        public DateTime? DOC_DATE
        {
            get { return (DateTime?)_values[(int)Fld.DOC_DATE]; }
            set { SetVal((int)Fld.DOC_DATE, value); }
        }

        public string DOC_GROUP
        {
            get { return (string)_values[(int)Fld.DOC_GROUP]; }
            set { SetVal((int)Fld.DOC_GROUP, value); }
        }

        public string DOC_GROUP_UID
        {
            get { return (string)_values[(int)Fld.DOC_GROUP_UID]; }
            set { SetVal((int)Fld.DOC_GROUP_UID, value); }
        }

        /// <summary>
        /// SUBSCRIPTIONS, HASH, TASKS_UIDS and VISA_SIGN_UIDS are each held as a single string.
        /// This class does not parse any structure inside them.
        /// </summary>
        public string SUBSCRIPTIONS
        {
            get { return (string)_values[(int)Fld.SUBSCRIPTIONS]; }
            set { SetVal((int)Fld.SUBSCRIPTIONS, value); }
        }

        public string HASH
        {
            get { return (string)_values[(int)Fld.HASH]; }
            set { SetVal((int)Fld.HASH, value); }
        }

        public string TASKS_UIDS
        {
            get { return (string)_values[(int)Fld.TASKS_UIDS]; }
            set { SetVal((int)Fld.TASKS_UIDS, value); }
        }

        public string VISA_SIGN_UIDS
        {
            get { return (string)_values[(int)Fld.VISA_SIGN_UIDS]; }
            set { SetVal((int)Fld.VISA_SIGN_UIDS, value); }
        }

        /// <summary>
        /// Typed as int here, whereas SEV_REPORT_Entity types its KIND_DOC as the KIND_DOC enum.
        /// The cast throws if the named value is not a boxed int.
        /// </summary>
        public int KIND_DOC
        {
            get { return (int)this["KIND_DOC"]; }
            set { SetVal("KIND_DOC", value); }
        }

        /// <summary>
        /// Explicit numbers 2 to 19 tie each property to its own slot; 19 is the highest index this
        /// class reads.
        /// </summary>
        private enum Fld
        {
            ISN_SUBSCRIBE = 2,
            ISN_DOC = 3,
            DUE_OWNER_ORGANIZ = 4,
            PARTICIPANT_ISN = 5,
            RETURN_ID = 6,
            EDMS_NAME = 7,
            EDMS_VERSION = 8,
            EDMS_UID = 9,
            DOC_UID = 10,
            DOC_VERSION_UID = 11,
            DOC_NUMBER = 12,
            DOC_DATE = 13,
            DOC_GROUP = 14,
            DOC_GROUP_UID = 15,
            SUBSCRIPTIONS = 16,
            HASH = 17,
            TASKS_UIDS = 18,
            VISA_SIGN_UIDS = 19,
        }
    }
}
