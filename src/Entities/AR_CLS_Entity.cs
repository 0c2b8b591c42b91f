/*
 * Describes a classifier entry keyed by ISN_LCLASSIF, with weight, name, protection and deletion
 * flags and a default expression, all held in the inherited _values array by Fld index. Its
 * AR_CLS_FIELD_List is read by name through the indexer instead of through _values, and it has no
 * setter.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность AR_CLS
    /// </summary>
    [Serializable]
    public class AR_CLS_Ref : EntityLongRef<AR_CLS_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_LCLASSIF"></param>
        public AR_CLS_Ref(Int64 ISN_LCLASSIF)
            : base(ISN_LCLASSIF)
        {
        }
        /// <summary>
        /// UID
        /// </summary>
        public Int64 ISN_LCLASSIF { get { return Value; } }
    }
    /// <summary>
    /// Derives from EntityBase rather than ClassifEntity, so it declares its own ISN_LCLASSIF and
    /// NOTE.
    /// </summary>
    [Serializable]
    public class AR_CLS_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность AR_CLS
        /// </summary>
        public override EntityBaseRef Ref => new AR_CLS_Ref(ISN_LCLASSIF);
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;

        /// <summary>
        /// Indices run from 2 for ISN_LCLASSIF to 9 for AR_CLS_FIELD_List.
        /// </summary>
        private enum Fld
        {
            ISN_LCLASSIF = 2,
            WEIGHT,
            CLASSIF_NAME,
            PROTECTED,
            DELETED,
            NOTE,
            CLS_EXPRESSION_DEFAULT,
            AR_CLS_FIELD_List,
        }

        #region Properties

        public Int64 ISN_LCLASSIF { get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; } set { SetVal((int)Fld.ISN_LCLASSIF, value); } }
        public Int64? WEIGHT { get { return (Int64?)_values[(int)Fld.WEIGHT]; } set { SetVal((int)Fld.WEIGHT, value); } }
        public String CLASSIF_NAME { get { return (String)_values[(int)Fld.CLASSIF_NAME]; } set { SetVal((int)Fld.CLASSIF_NAME, value); } }
        /// <summary>
        /// PROTECTED and DELETED are non-nullable Int32 values, while WEIGHT may be null.
        /// </summary>
        public Int32 PROTECTED { get { return (Int32)_values[(int)Fld.PROTECTED]; } set { SetVal((int)Fld.PROTECTED, value); } }
        public Int32 DELETED { get { return (Int32)_values[(int)Fld.DELETED]; } set { SetVal((int)Fld.DELETED, value); } }
        public String NOTE { get { return (String)_values[(int)Fld.NOTE]; } set { SetVal((int)Fld.NOTE, value); } }
        public String CLS_EXPRESSION_DEFAULT { get { return (String)_values[(int)Fld.CLS_EXPRESSION_DEFAULT]; } set { SetVal((int)Fld.CLS_EXPRESSION_DEFAULT, value); } }
        /// <summary>
        /// If the named entry holds null, the cast yields null, so a caller iterating the list must
        /// check for that first.
        /// </summary>
        public List<AR_CLS_FIELD_Entity> AR_CLS_FIELD_List { get { return (List<AR_CLS_FIELD_Entity>)this["AR_CLS_FIELD_List"]; } }
        #endregion
    }
}
