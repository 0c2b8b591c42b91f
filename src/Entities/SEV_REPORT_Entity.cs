/*
 * Records one report event tied to a document: which event, when, for which organization, and
 * optionally a resolution and a citizen. Values sit in _values slots named by Fld, except INFO,
 * which goes through the name indexer. The reference properties turn stored ids into reference
 * objects on demand. Where the underlying id is nullable and absent, they return null instead. The
 * report itself has no owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_REPORT_Ref : EntityLongRef<SEV_REPORT_Entity>
    {
        public SEV_REPORT_Ref(long ISN_REPORT) : base(ISN_REPORT)
        {
        }

        public long ISN_REPORT
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SEV_REPORT_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new SEV_REPORT_Ref(ISN_REPORT); }
        }
        /// <summary>
        /// Always builds a reference from ISN_REPORT_EVENT, which is a non-nullable long.
        /// </summary>
        public SEV_REPORT_EVENT_Ref REPORT_EVENT_Ref
        {
            get
            {
                return new SEV_REPORT_EVENT_Ref(ISN_REPORT_EVENT);
            }
        }

        /// <summary>
        /// A null DUE_ORGANIZ yields null, and any other value is wrapped unchanged.
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref
        {
            get
            {
                if (DUE_ORGANIZ == null)
                    return null;
                return new ORGANIZ_CL_Ref(DUE_ORGANIZ);
            }
        }
        /// <summary>
        /// DOC_Ref and PRJ_Ref both wrap the same ISN_DOC. Nothing here chooses between them, so
        /// the caller must pick the one that fits the document.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get { return new DOC_RC_Ref(ISN_DOC); }
        }
        public PRJ_RC_Ref PRJ_Ref
        {
            get { return new PRJ_RC_Ref(ISN_DOC); }
        }

        /// <summary>
        /// A null ISN_RESOLUTION gives null, while a value of 42 gives RESOLUTION_Ref(42).
        /// </summary>
        public RESOLUTION_Ref RESOLUTION_Ref
        {
            get
            {
                if (!ISN_RESOLUTION.HasValue)
                    return null;
                return new RESOLUTION_Ref(ISN_RESOLUTION.Value);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        public long ISN_REPORT
        {
            get { return (long)_values[(int)Fld.ISN_REPORT]; }
            set { SetVal((int)Fld.ISN_REPORT, value); }
        }

        public long ISN_DOC
        {
            get { return (long)_values[(int)Fld.ISN_DOC]; }
            set { SetVal((int)Fld.ISN_DOC, value); }
        }

        /// <summary>
        /// Unboxes the slot to the KIND_DOC enum. The stored value must be that enum or its
        /// underlying integer type, otherwise the cast throws.
        /// </summary>
        public KIND_DOC KIND_DOC
        {
            get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; }
            set { SetVal((int)Fld.KIND_DOC, value); }
        }

        public string DUE_ORGANIZ
        {
            get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        public long ISN_REPORT_EVENT
        {
            get { return (long)_values[(int)Fld.ISN_REPORT_EVENT]; }
            set { SetVal((int)Fld.ISN_REPORT_EVENT, value); }
        }

        /// <summary>
        /// Non-nullable, so an empty slot throws on read rather than returning a default date.
        /// </summary>
        public DateTime EVENT_DATE
        {
            get { return (DateTime)_values[(int)Fld.EVENT_DATE]; }
            set { SetVal((int)Fld.EVENT_DATE, value); }
        }

        public long? ISN_RESOLUTION
        {
            get { return (long?)_values[(int)Fld.ISN_RESOLUTION]; }
            set { SetVal((int)Fld.ISN_RESOLUTION, value); }
        }

        public string RETURN_ID
        {
            get { return (string)_values[(int)Fld.RETURN_ID]; }
            set { SetVal((int)Fld.RETURN_ID, value); }
        }

        public long? ISN_CITIZEN
        {
            get { return (long?) _values[(int) Fld.ISN_CITIZEN]; }
            set { SetVal((int) Fld.ISN_CITIZEN, value); }
        }

        /// <summary>
        /// Uses the same guard as RESOLUTION_Ref: an absent citizen id yields null instead of a
        /// reference.
        /// </summary>
        public CITIZEN_Ref CITIZEN_Ref
        {
            get
            {
                if (!ISN_CITIZEN.HasValue)
                    return null;
                return new CITIZEN_Ref(ISN_CITIZEN.Value);
            }
        }

        /// <summary>
        /// Has no Fld entry; it is read and written by column name through the indexer.
        /// </summary>
        public string INFO 
        {
            get { return (string)this["INFO"]; }
            set { SetVal( "INFO", value); }
        }

        /// <summary>
        /// The numbers are explicit, so each property is bound to its own index. Two members
        /// sharing a number would make two properties share one stored value.
        /// </summary>
        private enum Fld
        {
            ISN_REPORT = 2,
            ISN_DOC = 3,
            KIND_DOC = 4,
            DUE_ORGANIZ = 5,
            ISN_REPORT_EVENT = 6,
            EVENT_DATE = 7,
            ISN_RESOLUTION = 8,
            RETURN_ID = 9,
            ISN_CITIZEN = 10,
        }
   }
}
