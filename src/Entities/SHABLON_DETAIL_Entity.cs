/*
 * Describes one SHABLON_DETAIL row, keyed by ISN_SHABLON_DETAIL, that points to a document group
 * by DUE and optionally to a link classifier entry. Each pointer becomes a reference only when its
 * id is present. The document-group reference also serves as the row's owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SHABLON_DETAIL_Ref : EntityLongRef<SHABLON_DETAIL_Entity>
    {
        public SHABLON_DETAIL_Ref(long ISN_SHABLON_DETAIL) : base(ISN_SHABLON_DETAIL)
        {
        }

        public long ISN_SHABLON_DETAIL
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SHABLON_DETAIL_Entity : EntityBase
    {
       public override EntityBaseRef Ref
        {
            get { return new SHABLON_DETAIL_Ref(ISN_SHABLON_DETAIL); }
        }
        /// <summary>
        /// A null DUE yields null, so the owner below is null as well.
        /// </summary>
        public DOCGROUP_CL_Ref DOCGROUP_Ref
        {
            get
            {
                if (DUE == null)
                    return null;
                return new DOCGROUP_CL_Ref(DUE);
            }
        }

        /// <summary>
        /// ISN_LCLASSIF is nullable: null yields null, while 12 yields LINK_CL_Ref(12).
        /// </summary>
        public LINK_CL_Ref LINK_CL_Ref
        {
            get
            {
                if (ISN_LCLASSIF == null)
                    return null;
                return new LINK_CL_Ref(ISN_LCLASSIF.Value);
            }
        }

        /// <summary>
        /// The owner is DOCGROUP_Ref, so a row whose DUE is null reports no owner at all.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get { return DOCGROUP_Ref; }
        }

       public long ISN_SHABLON_DETAIL
       {
           get { return (long)_values[(int)Fld.ISN_SHABLON_DETAIL]; }
           set { SetVal((int)Fld.ISN_SHABLON_DETAIL, value); }
       }

       /// <summary>
       /// Nullable, which lets LINK_CL_Ref return null for rows with no link. The string columns
       /// below may also read as null.
       /// </summary>
       public long? ISN_LCLASSIF
       {
           get { return (long?)_values[(int)Fld.ISN_LCLASSIF]; }
           set { SetVal((int)Fld.ISN_LCLASSIF, value); }
       }

       public string DUE
       {
           get { return (string)_values[(int)Fld.DUE]; }
           set { SetVal((int)Fld.DUE, value); }
       }

       public string ELEMENT
       {
           get { return (string)_values[(int)Fld.ELEMENT]; }
           set { SetVal((int)Fld.ELEMENT, value); }
       }

       public string CONSTR_TYPE
       {
           get { return (string)_values[(int)Fld.CONSTR_TYPE]; }
           set { SetVal((int)Fld.CONSTR_TYPE, value); }
       }

       private enum Fld
       {
           ISN_SHABLON_DETAIL = 2,
           ISN_LCLASSIF = 3,
           DUE = 4,
           ELEMENT = 5,
           CONSTR_TYPE = 6,
       }
   }
}
