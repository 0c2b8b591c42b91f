using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Разрешенные типы документов</summary>
    [Serializable]
    public class DEP_REESTR_TYPE_Entity : CompositePKEntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            // The key is composite, so both parts are needed. ISN_REESTR_TYPE is a non-nullable
            // long and throws if it is unset.
            get { return new DEP_REESTR_TYPE_Ref(DUE_DEP, ISN_REESTR_TYPE); }
        }

        /// <summary>Ссылка на Подразделение, которое может регистрировать документы определенного типа</summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref {
            // A null DUE_DEP gives a null reference.
            get { return DUE_DEP == null ? null : new DEPARTMENT_Ref(DUE_DEP); }
        }

        /// <summary>Ссылка на Тип документа, с которым может работать вышеуказанное подразделение</summary>
        public REESTRTYPE_CL_Ref REESTRTYPE_CL_Ref {
            // No null check is needed, because a long key always has a value. Reading it with an
            // empty slot still throws.
            get { return new REESTRTYPE_CL_Ref(ISN_REESTR_TYPE); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            get => null;
        }

        /// <summary>
        /// Both key parts occupy positions 2 and 3 in declaration order.
        /// </summary>
        enum Fld {
            DUE_DEP = 2,
            ISN_REESTR_TYPE,
        }

        /// <summary>
        /// Внутренний идентификатор подразделения, которое может регистрировать документы определенного типа.  Ключевое поле DUE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string DUE_DEP {
            get { return (string)(_values[(int)Fld.DUE_DEP]); }
            set { SetVal((int)Fld.DUE_DEP, value); }
        }

        /// <summary>
        /// Код типа документа, с которым может работать подразделение  Ключевое поле ISN_LCLASSIIF таблицы REESTRTYPE_CL
        /// </summary>
        public long ISN_REESTR_TYPE {
            get { return (long)(_values[(int)Fld.ISN_REESTR_TYPE]); }
            set { SetVal((int)Fld.ISN_REESTR_TYPE, value); }
        }
    }
}
