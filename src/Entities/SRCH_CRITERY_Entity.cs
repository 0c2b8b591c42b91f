/*
 * Describes one search criterion, keyed by ISN_CRITERY, that also implements ICriteryDesc. It
 * stores the UOD and UOD_PROP strings, two labels, a name and a kind code in _values slots 2 to 8.
 * The criterion has no owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SRCH_CRITERY_Ref : EntityLongRef<SRCH_CRITERY_Entity>
    {
        public SRCH_CRITERY_Ref(long ISN_CRITERY) : base(ISN_CRITERY)
        {
        }

        public long ISN_CRITERY
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SRCH_CRITERY_Entity : EntityBase, ICriteryDesc
    {
        /// <summary>
        /// The reference key is the criterion id, the same value that
        /// SRCH_CATEGORY_Entity.ISN_CRITERY holds.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new SRCH_CRITERY_Ref(ISN_CRITERY); }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }
        /// <summary>
        /// Признак/условие поиска
        /// </summary>
        public long ISN_CRITERY
        {
            // Non-nullable long, so the slot must be filled before this getter or Ref is read;
            // otherwise the unboxing throws.
            get { return (long)_values[(int)Fld.ISN_CRITERY]; }
            set { SetVal((int)Fld.ISN_CRITERY, value); }
        }

        /// <summary>
        /// ЕОД. Ссылка на строку контекста
        /// </summary>
        public string UOD
        {
            get { return (string)_values[(int)Fld.UOD]; }
            set { SetVal((int)Fld.UOD, value); }
        }

        /// <summary>
        /// Свойство ЕОД
        /// </summary>
        public string UOD_PROP
        {
            get { return (string)_values[(int)Fld.UOD_PROP]; }
            set { SetVal((int)Fld.UOD_PROP, value); }
        }

        /// <summary>
        /// Подпись для дерева атрибутов
        /// </summary>
        public string TREE_LABEL
        {
            // TREE_LABEL and FORM_LABEL are two separate texts, and either may be null.
            get { return (string)_values[(int)Fld.TREE_LABEL]; }
            set { SetVal((int)Fld.TREE_LABEL, value); }
        }

        /// <summary>
        /// Подпись поля для формы
        /// </summary>
        public string FORM_LABEL
        {
            get { return (string)_values[(int)Fld.FORM_LABEL]; }
            set { SetVal((int)Fld.FORM_LABEL, value); }
        }

        /// <summary>
        /// Наименование критерия 
        /// </summary>
        public string CRITERY_NAME
        {
            get { return (string)_values[(int)Fld.CRITERY_NAME]; }
            set { SetVal((int)Fld.CRITERY_NAME, value); }
        }

        /// <summary>
        /// Тип критерия 
        /// 1 - Дата
        /// 2 - Число
        /// 3 - Ссылка
        /// </summary>
        public int KIND
        {
            // The listed codes are not checked here: any int can be stored, and an empty slot
            // throws on read.
            get { return (int)_values[(int)Fld.KIND]; }
            set { SetVal((int)Fld.KIND, value); }
        }

        /// <summary>
        /// Seven slots, 2 to 8, one for each stored property.
        /// </summary>
        private enum Fld
        {
            ISN_CRITERY = 2,
            UOD = 3,
            UOD_PROP = 4,
            TREE_LABEL = 5,
            FORM_LABEL = 6,
            CRITERY_NAME = 7,
            KIND = 8,
        }
    }
}
