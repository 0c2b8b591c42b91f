/*
 * Holds one row of temporary record data keyed by `ISN_TEMP_RC`, with an operation key, expiration
 * date and creation stamps. Scalar values live in the base `_values` array at the `Fld` positions.
 * `REF_FILE_List` is read by name through the base indexer. `TEMP_RC_Ref` wraps the key for
 * lookups.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class TEMP_RC_Ref : EntityLongRef<TEMP_RC_Entity>
    {
        public TEMP_RC_Ref(long ISN_TEMP_RC)
            : base(ISN_TEMP_RC)
        {
        }

        public long ISN_TEMP_RC
        {
            get { return Value; }
        }
    }

    /// <summary>TEMP_RC</summary>
    [Serializable]
    public class TEMP_RC_Entity : EntityBase
    {
        /// <summary>
        /// Positions in `_values`; the list entry is used only as a name for the indexer.
        /// </summary>
        private enum Fld
        {
            ISN_TEMP_RC = 2,
            ISL_SID = 3,
            OPERATION_KEY = 4,
            EXPIRATION_DATE = 5,
            INS_WHO = 6,
            INS_DATE = 7,
            REF_FILE_List = 8,
        }

        /// <summary>
        /// A public constant; nothing in this class reads it.
        /// </summary>
        public const int TEMP_RC_OBJECT_KIND = 701;

        public override EntityBaseRef Ref
        {
            get { return new TEMP_RC_Ref(ISN_TEMP_RC); }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        ///  ISN_TEMP_RC NOT NULL NUMBER
        public Int64 ISN_TEMP_RC
        {
            // Unboxing to `Int64` fails if the slot is null or holds another numeric type.
            get { return (Int64)_values[(int)Fld.ISN_TEMP_RC]; }
            set { SetVal((int)Fld.ISN_TEMP_RC, value); }
        }

        ///  ISL_SID NULL NUMBER
        public Int64? ISL_SID
        {
            // A null slot unboxes to a null `Int64?`, so an unset value reads as null.
            get { return (Int64?)_values[(int)Fld.ISL_SID]; }
            set { SetVal((int)Fld.ISL_SID, value); }
        }

        ///  OPERATION_KEY NULL CHAR 92
        public String OPERATION_KEY
        {
            get { return (String)_values[(int)Fld.OPERATION_KEY]; }
            set { SetVal((int)Fld.OPERATION_KEY, value); }
        }

        ///  EXPIRATION_DATE NULL DATE 7
        public DateTime? EXPIRATION_DATE
        {
            get { return (DateTime?)_values[(int)Fld.EXPIRATION_DATE]; }
            set { SetVal((int)Fld.EXPIRATION_DATE, value); }
        }

        ///  INS_WHO NULL NUMBER
        public Int64? INS_WHO
        {
            // There is no setter, so this and `INS_DATE` are only filled by whatever loads
            // `_values`.
            get { return (Int64?)_values[(int)Fld.INS_WHO]; }
        }

        ///  INS_DATE NULL DATE 7
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public List<REF_FILE_Entity> REF_FILE_List
        {
            // Read by the name "REF_FILE_List" through the base indexer.
            get { return (List<REF_FILE_Entity>)this[Fld.REF_FILE_List.ToString()]; }
        }
    }
}
