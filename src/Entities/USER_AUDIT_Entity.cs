/*
 * Records one user audit event: the user it concerns, the user who acted, date, description,
 * attached files and an event kind. The numbered fields use positions in `_values`. `EVENT_KIND`
 * is kept by name through the name-based `SetVal` and the indexer, as is the file list.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>USER_AUDIT User audit.</summary>
    [Serializable]
    public class USER_AUDIT_Ref : EntityLongRef<USER_AUDIT_Entity>
    {
        /// <summary>USER_AUDIT User audit.</summary>
        public USER_AUDIT_Ref(long ISN_EVENT)
            : base(ISN_EVENT)
        {
        }

        public long ISN_EVENT
        {
            get { return Value; }
        }
    }

    /// <summary>USER_AUDIT User audit.</summary>
    [Serializable]
    public class USER_AUDIT_Entity : EntityBase
    {
        /// <summary>
        /// Positions in `_values`; `EVENT_KIND` has no entry here and is handled by name.
        /// </summary>
        private enum Fld
        {
            ISN_EVENT = 2,
            ISN_USER = 3,
            ISN_WHO = 4,
            EVENT_DATE = 5,
            DESCRIPTION = 6,
            REF_FILE_List = 7,
        }

        /// <summary>
        /// A public constant that nothing in this class reads.
        /// </summary>
        public const int USER_AUDIT_OBJECT_KIND = 587;

        /// <summary>USER_AUDIT User audit.</summary>
        public override EntityBaseRef Ref
        {
            get { return new USER_AUDIT_Ref(ISN_EVENT); }
        }

        /// <summary>
        /// The user the event is about, from `ISN_USER`.
        /// </summary>
        public USER_CL_Ref USER_Ref
        {
            get { return new USER_CL_Ref(ISN_USER); }
        }

        public USER_CL_Ref WHO_Ref
        {
            // The acting user, from `ISN_WHO`; it can differ from `USER_Ref`.
            get { return new USER_CL_Ref(ISN_WHO); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        ///  Sys 11
        public Int64 ISN_EVENT
        {
            get { return (Int64)_values[(int)Fld.ISN_EVENT]; }
            set { SetVal((int)Fld.ISN_EVENT, value); }
        }

        ///  User_A_02 
        public Int64 ISN_USER
        {
            get { return (Int64)_values[(int)Fld.ISN_USER]; }
            set { SetVal((int)Fld.ISN_USER, value); }
        }

        public Int64 ISN_WHO
        {
            get { return (Int64)_values[(int)Fld.ISN_WHO]; }
            set { SetVal((int)Fld.ISN_WHO, value); }
        }

        ///  User_A_01 
        public DateTime EVENT_DATE
        {
            get { return (DateTime)_values[(int)Fld.EVENT_DATE]; }
            set { SetVal((int)Fld.EVENT_DATE, value); }
        }

        ///  User_A_02 
        public string DESCRIPTION
        {
            get { return (string)_values[(int)Fld.DESCRIPTION]; }
            set { SetVal((int)Fld.DESCRIPTION, value); }
        }

        public List<REF_FILE_Entity> REF_FILE_List
        {
            // Read through the indexer by the name "REF_FILE_List".
            get { return (List<REF_FILE_Entity>)this[Fld.REF_FILE_List.ToString()]; }
        }
        /// <summary> тип события</summary>
        public UserAuditEventKindEnum EVENT_KIND
        {
            set
            {
                // Written by name, not position, and read back below through the same name.
                SetVal("EVENT_KIND", value);
            }
            get { return (UserAuditEventKindEnum)this["EVENT_KIND"]; }
        }

    }
}
