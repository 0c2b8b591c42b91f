/*
 * Holds one node of a category tree. It stores the node's own id, a parent id, level, node flag,
 * ordering weight, a pointed-to object, classifier info and an optional criterion. Values live in
 * _values at the Fld index of each property, and the node is addressed by ISN_NODE with no owner.
 * The tree shape comes only from ISN_HIGH_NODE, which this class stores as an id but does not
 * resolve to a reference.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SRCH_CATEGORY_Ref : EntityLongRef<SRCH_CATEGORY_Entity>
    {
        public SRCH_CATEGORY_Ref(long ISN_NODE) : base(ISN_NODE)
        {
        }

        public long ISN_NODE
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SRCH_CATEGORY_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new SRCH_CATEGORY_Ref(ISN_NODE);
            }
        }

        /// <summary>
        /// Exposes the criterion as a reference only when ISN_CRITERY has a value. For example, 5
        /// gives SRCH_CRITERY_Ref(5), and null gives null.
        /// </summary>
        public SRCH_CRITERY_Ref SRCH_CRITERY_Ref
        {
            get
            {
                if (!ISN_CRITERY.HasValue)
                    return null;
                return new SRCH_CRITERY_Ref(ISN_CRITERY.Value);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }
        /// <summary>
        /// Порядковый№ узла в иерархии
        /// </summary>
        public long ISN_NODE
        {
            get { return (long)_values[(int)Fld.ISN_NODE]; }
            set { SetVal((int)Fld.ISN_NODE, value); }
        }

        /// <summary>
        ///  Предок ( для вершины дерева – пусто)
        /// </summary>
        public long? ISN_HIGH_NODE
        {
            // Nullable, so an empty slot reads as null and never throws.
            get { return (long?)_values[(int)Fld.ISN_HIGH_NODE]; }
            set { SetVal((int)Fld.ISN_HIGH_NODE, value); }
        }

        /// <summary>
        /// Уровень иерархии 
        /// </summary>
        public int? LAYER
        {
            // LAYER, IS_NODE, WEIGHT and KIND are nullable, so each may read as null and callers
            // must handle that case.
            get { return (int?)_values[(int)Fld.LAYER]; }
            set { SetVal((int)Fld.LAYER, value); }
        }

        /// <summary>
        /// Это узел:  1 – да, 0 - нет
        /// </summary>
        public int? IS_NODE
        {
            // Stored as an int rather than a bool, and values other than 0 and 1 are not rejected
            // here.
            get { return (int?)_values[(int)Fld.IS_NODE]; }
            set { SetVal((int)Fld.IS_NODE, value); }
        }

        /// <summary>
        /// Порядок листовых узлов в иерархии 
        /// </summary>
        public long? WEIGHT
        {
            get { return (long?)_values[(int)Fld.WEIGHT]; }
            set { SetVal((int)Fld.WEIGHT, value); }
        }

        /// <summary>
        /// Ссылка на объект 
        /// </summary>
        public string DUE
        {
            get { return (string)_values[(int)Fld.DUE]; }
            set { SetVal((int)Fld.DUE, value); }
        }

        /// <summary>
        /// Код справочника 
        /// </summary>
        public int? KIND
        {
            get { return (int?)_values[(int)Fld.KIND]; }
            set { SetVal((int)Fld.KIND, value); }
        }

        /// <summary>
        /// Значение атрибута NAME для классификатора 
        /// </summary>
        public string CLASSIF_NAME
        {
            get { return (string)_values[(int)Fld.CLASSIF_NAME]; }
            set { SetVal((int)Fld.CLASSIF_NAME, value); }
        }

        /// <summary>
        /// Из последней позиции запроса 
        /// </summary>
        public long? ISN_CRITERY
        {
            get { return (long?)_values[(int)Fld.ISN_CRITERY]; }
            set { SetVal((int)Fld.ISN_CRITERY, value); }
        }

        /// <summary>
        /// Защита узла ( категории) для обязательного поиска
        /// </summary>
        public int PROTECTED
        {
            // Read-only through this class, since there is no setter. The unboxing to int throws
            // if the slot is empty.
            get { return (int)_values[(int)Fld.PROTECTED]; }
        }

        /// <summary>
        /// Не идентифицированный справочник
        /// </summary>
        public int DELETED
        {
            // Unlike PROTECTED, this one is writable, but it is equally non-nullable, so an empty
            // slot throws on read.
            get { return (int)_values[(int)Fld.DELETED]; }
            set { SetVal((int)Fld.DELETED, value); }
        }

        /// <summary>
        /// Explicit numbers 2 to 12 tie each property to its slot, and PROTECTED keeps slot 11
        /// although it cannot be set here.
        /// </summary>
        private enum Fld
        {
            ISN_NODE = 2,
            ISN_HIGH_NODE = 3,
            LAYER = 4,
            IS_NODE = 5,
            WEIGHT = 6,
            DUE = 7,
            KIND = 8,
            CLASSIF_NAME = 9,
            ISN_CRITERY = 10,
            PROTECTED = 11,
            DELETED = 12,
        }
    }
}
