/*
 * Classifier entry for file categories, identified by ISN_LCLASSIF through FILE_CATEGORY_CL_Ref,
 * with no owner. Its own fields start at slot 8 of _values. CLASSIF_NAME is redirected to NAME, so
 * generic classifier code reads and writes the category name. The insert, update and delete stamps
 * have getters only, and the linked DG_FILE_CATEGORY rows come from a list fetched by name.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using System.Collections.Generic;

    using Delo.Common;

    [Serializable]
    public class FILE_CATEGORY_CL_Ref : EntityLongRef<FILE_CATEGORY_CL_Entity>
    {
        public FILE_CATEGORY_CL_Ref(long ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF { get { return base.Value; } }
    }

    [Serializable]
    public class FILE_CATEGORY_CL_Entity : ClassifEntity
    {
        private new enum Fld
        {
            /// <summary>
            /// NAME is slot 8 and the ordinals run up to DG_FILE_CATEGORY_List at 15; reordering
            /// them moves the slot each getter reads.
            /// </summary>
            NAME = 8,
            INS_DATE,
            INS_WHO,
            UPD_DATE,
            UPD_WHO,
            DEL_DATE,
            DEL_WHO,
            DG_FILE_CATEGORY_List
        }

        public override EntityBaseRef Ref { get { return new FILE_CATEGORY_CL_Ref(ISN_LCLASSIF); } }

        public override EntityBaseRef OwnerRef { get { return null; } }

        public string NAME
        {
            get { return (string)_values[(int)Fld.NAME]; }
            set { SetVal((int)Fld.NAME, value); }
        }

        /// <summary>
        /// These stamps have no setters here, so they hold whatever the loaded values put into
        /// those slots.
        /// </summary>
        public DateTime? INS_DATE { get { return (DateTime?)_values[(int)Fld.INS_DATE]; } }

        public long? INS_WHO { get { return (long?)_values[(int)Fld.INS_WHO]; } }

        public DateTime? UPD_DATE { get { return (DateTime?)_values[(int)Fld.UPD_DATE]; } }

        public long? UPD_WHO { get { return (long?)_values[(int)Fld.UPD_WHO]; } }

        public DateTime? DEL_DATE { get { return (DateTime?)_values[(int)Fld.DEL_DATE]; } }

        public long? DEL_WHO { get { return (long?)_values[(int)Fld.DEL_WHO]; } }

        /// <summary>
        /// Fetched through the name-keyed indexer and cast to the list type, not read from the
        /// ordinal that Fld also assigns to this name.
        /// </summary>
        public List<DG_FILE_CATEGORY_Entity> DG_FILE_CATEGORY_List { get { return (List<DG_FILE_CATEGORY_Entity>)this["DG_FILE_CATEGORY_List"]; } }

        /// <summary>
        /// Reading or writing CLASSIF_NAME reads or writes NAME, which is slot 8.
        /// </summary>
        public override string CLASSIF_NAME
        {
            get { return this.NAME; }
            set { NAME = value; }
        }
    }
}
