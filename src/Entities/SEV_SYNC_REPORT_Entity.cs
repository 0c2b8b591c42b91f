/*
 * Records a per-participant synchronization report keyed by ISN_SEV_SYNC_REPORT, holding the
 * participant id and an optional file sync date. The participant id is also exposed as a
 * SEV_PARTICIPANT_Ref, and the report has no owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_SYNC_REPORT_Ref : EntityLongRef<SEV_SYNC_REPORT_Entity>
    {
        public SEV_SYNC_REPORT_Ref(long ISN_SEV_SYNC_REPORT) : base(ISN_SEV_SYNC_REPORT)
        {
        }

        public long ISN_SEV_SYNC_REPORT
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SEV_SYNC_REPORT_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new SEV_SYNC_REPORT_Ref(ISN_SEV_SYNC_REPORT); }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        public long ISN_SEV_SYNC_REPORT
        {
            get { return (long)_values[(int)Fld.ISN_SEV_SYNC_REPORT]; }
            set { SetVal((int)Fld.ISN_SEV_SYNC_REPORT, value); }
        }

        public long ISN_PARTICIPANT
        {
            get { return (long)_values[(int)Fld.ISN_PARTICIPANT]; }
            set { SetVal((int)Fld.ISN_PARTICIPANT, value); }
        }

        /// <summary>
        /// Nullable, so a null slot reads back as null rather than throwing.
        /// </summary>
        public DateTime? FILE_SYNC_DATE
        {
            get { return (DateTime?)_values[(int)Fld.FILE_SYNC_DATE]; }
            set { SetVal((int)Fld.FILE_SYNC_DATE, value); }
        }
        /// <summary>
        /// Always returns a reference because ISN_PARTICIPANT is a non-nullable long. For example,
        /// ISN_PARTICIPANT 15 yields SEV_PARTICIPANT_Ref(15).
        /// </summary>
        public SEV_PARTICIPANT_Ref PARTICIPANT_Ref
        {
            get
            {
                return new SEV_PARTICIPANT_Ref(ISN_PARTICIPANT);
            }
        }

        /// <summary>
        /// Three slots, 2 to 4, one for each stored property.
        /// </summary>
        private enum Fld
        {
            ISN_SEV_SYNC_REPORT = 2,
            ISN_PARTICIPANT = 3,
            FILE_SYNC_DATE = 4,
        }
    }
}
