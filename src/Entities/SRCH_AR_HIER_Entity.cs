/*
 * Describes one hierarchy type, identified by the integer HIER_KIND, together with a name and a
 * usage text. The reference class stores HIER_KIND under a named key of its base. The entity
 * rebuilds that reference from its own HIER_KIND slot and has no owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SRCH_AR_HIER_Ref : EntityBaseRef
    {
        /// <summary>
        /// Keyed by an int and derived directly from EntityBaseRef, not from the long-keyed base
        /// used elsewhere here. The value is stored under the name HIER_KIND.
        /// </summary>
        public SRCH_AR_HIER_Ref(int HIER_KIND)
        {
            this["HIER_KIND"] = HIER_KIND;
        }

        public int HIER_KIND
        {
            // Unboxes back to int, so the stored key must be a boxed int; the constructor stores
            // exactly that.
            get { return (int)this["HIER_KIND"]; }
        }
    }

    [Serializable]
    public class SRCH_AR_HIER_Entity : EntityBase
    {
        /// <summary>
        /// For HIER_KIND 2, this yields a reference whose key is 2.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get
            {
                return new SRCH_AR_HIER_Ref(HIER_KIND);
            }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// Код типа иерархии:  
        ///      1- Иерархия отработки задач 
        ///      2- Иерархия отработки карточек ЭП 
        ///      3- Иерархия выдачи документов
        /// </summary>
        public int HIER_KIND
        {
            get { return (int)_values[(int)Fld.HIER_KIND]; }
            set { SetVal((int)Fld.HIER_KIND, value); }
        }

        /// <summary>
        /// Имя типа иерархии 
        /// </summary>
        public string HIER_NAME
        {
            get { return (string)_values[(int)Fld.HIER_NAME]; }
            set { SetVal((int)Fld.HIER_NAME, value); }
        }

        /// <summary>
        /// Текстовое представление способа использования иерархии в соответствии с SRCH_HIER_KIND 
        /// </summary>
        public string HIER_USAGE
        {
            get { return (string)_values[(int)Fld.HIER_USAGE]; }
            set { SetVal((int)Fld.HIER_USAGE, value); }
        }

        /// <summary>
        /// Three slots, 2 to 4, matching the three stored properties.
        /// </summary>
        private enum Fld
        {
            HIER_KIND = 2,
            HIER_NAME = 3,
            HIER_USAGE = 4,
        }
    }
}
