/*
 * Models a node in a category tree on top of ClassifEntity. The node key ISN_NODE doubles as the
 * classifier key ISN_LCLASSIF, ISN_HIGH_NODE gives the parent reference, and ISN_AR_DESCRIPT gives
 * an optional link to AR_DESCRIPT. Values live in the inherited _values array by Fld index.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность AR_CATEGORY
    /// </summary>
    [Serializable]
    public class AR_CATEGORY_Ref : EntityLongRef<AR_CATEGORY_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_NODE"></param>
        public AR_CATEGORY_Ref(Int64 ISN_NODE)
            : base(ISN_NODE)
        {
        }
        /// <summary>
        /// UID классификатора (записи в таблице-классификаторе)
        /// </summary>
        public Int64 ISN_NODE { get { return Value; } }
    }
    /// <summary>
    /// Ref and ParentRef both use AR_CATEGORY_Ref, so a node and its parent are referenced in the
    /// same way.
    /// </summary>
    [Serializable]
    public class AR_CATEGORY_Entity : ClassifEntity
    {
        /// <summary>
        /// Ссылка на сущность AR_CATEGORY
        /// </summary>
        public override EntityBaseRef Ref => new AR_CATEGORY_Ref(ISN_NODE);
        /// <summary>
        /// Ссылка на сущность AR_DESCRIPT
        /// </summary>
        public AR_DESCRIPT_Ref AR_DESCRIPT_Ref => ISN_AR_DESCRIPT.HasValue ? new AR_DESCRIPT_Ref(ISN_AR_DESCRIPT.Value) : null;

        /// <summary>
        /// Numbering starts at 8, so ISN_NODE is 8, DUE is 12 and ISN_AR_DESCRIPT is 14.
        /// </summary>
        private enum Fld
        {
            ISN_NODE = 8,
            ISN_HIGH_NODE,
            LAYER,
            IS_NODE,
            DUE,
            KIND,
            ISN_AR_DESCRIPT,
        }

        #region Properties

        public Int64 ISN_NODE { get { return (Int64)_values[(int)Fld.ISN_NODE]; } set { SetVal((int)Fld.ISN_NODE, value); } }
        public Int64? ISN_HIGH_NODE { get { return (Int64?)_values[(int)Fld.ISN_HIGH_NODE]; } set { SetVal((int)Fld.ISN_HIGH_NODE, value); } }
        public Int32? LAYER { get { return (Int32?)_values[(int)Fld.LAYER]; } set { SetVal((int)Fld.LAYER, value); } }
        public Int32? IS_NODE { get { return (Int32?)_values[(int)Fld.IS_NODE]; } set { SetVal((int)Fld.IS_NODE, value); } }
        public String DUE { get { return (String)_values[(int)Fld.DUE]; } set { SetVal((int)Fld.DUE, value); } }
        public Int32? KIND { get { return (Int32?)_values[(int)Fld.KIND]; } set { SetVal((int)Fld.KIND, value); } }
        public Int64? ISN_AR_DESCRIPT { get { return (Int64?)_values[(int)Fld.ISN_AR_DESCRIPT]; } set { SetVal((int)Fld.ISN_AR_DESCRIPT, value); } }
        /// <summary>
        /// Иерархическая связь. Владелец Composition
        /// </summary>
        public EntityBaseRef ParentRef => ISN_HIGH_NODE.HasValue ? new AR_CATEGORY_Ref(ISN_HIGH_NODE.Value) : null;
        /// <summary>
        /// Both names read and write one slot: setting ISN_LCLASSIF to 5 makes ISN_NODE 5.
        /// </summary>
        public override Int64 ISN_LCLASSIF { get { return ISN_NODE; } set { ISN_NODE = value; } }
        /// <summary>
        /// NOTE always reads as null, and any value assigned to it is discarded.
        /// </summary>
        public override String NOTE { get { return null; } set { } }
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;

        /// <summary>
        /// Returns true only when IS_NODE equals 1. A null IS_NODE compares as not equal, so it
        /// returns false, as does any other value.
        /// </summary>
        public bool IsLeaf()
        {
            return IS_NODE == 1;
        }
        #endregion
    }
}
