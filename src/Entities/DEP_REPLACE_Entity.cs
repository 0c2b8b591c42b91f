using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Замещения подразделений</summary>
    [Serializable]
    public class DEP_REPLACE_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            // DUE is both the key of this record and the department it replaces, so at most one
            // replacement record exists per department.
            get { return new DEP_REPLACE_Ref(DUE); }
        }

        /// <summary>Ссылка на Подразделения</summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref {
            // This reuses DUE as a department key, so it points to the department that is being
            // replaced.
            get { return DUE == null ? null : new DEPARTMENT_Ref(DUE); }
        }

        /// <summary>Ссылка на Подразделение, кем замещается</summary>
        public DEPARTMENT_Ref REPLACE_Ref {
            // A null DUE_REPLACE gives a null reference.
            get { return DUE_REPLACE == null ? null : new DEPARTMENT_Ref(DUE_REPLACE); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            get => null;
        }

        /// <summary>
        /// Positions start at 2 and follow declaration order.
        /// </summary>
        enum Fld {
            DUE = 2,
            START_DATE,
            END_DATE,
            REASON,
            DUE_REPLACE,
            HISTORY,
        }

        /// <summary>
        /// Внутренний идентификатор строки.  Ключевое поле DUE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string DUE {
            get { return (string)(_values[(int)Fld.DUE]); }
            set { SetVal((int)Fld.DUE, value); }
        }

        /// <summary>
        /// Дата начала действия замещения
        /// </summary>
        public DateTime? START_DATE {
            get { return (DateTime?)(_values[(int)Fld.START_DATE]); }
            set { SetVal((int)Fld.START_DATE, value); }
        }

        /// <summary>
        /// Дата окончания действия замещения
        /// </summary>
        public DateTime? END_DATE {
            get { return (DateTime?)(_values[(int)Fld.END_DATE]); }
            set { SetVal((int)Fld.END_DATE, value); }
        }

        /// <summary>
        /// Основание для замещения
        /// First: 254
        /// </summary>
        public string REASON {
            get { return (string)(_values[(int)Fld.REASON]); }
            set { SetVal((int)Fld.REASON, value); }
        }

        /// <summary>
        /// Код подразделения или должностного лица, кем замещается указанное Подразделение.  Ключевое поле DUE REPLACE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string DUE_REPLACE {
            get { return (string)(_values[(int)Fld.DUE_REPLACE]); }
            set { SetVal((int)Fld.DUE_REPLACE, value); }
        }

        /// <summary>
        /// История замещения
        /// First: 1000
        /// </summary>
        public string HISTORY {
            get { return (string)(_values[(int)Fld.HISTORY]); }
            set { SetVal((int)Fld.HISTORY, value); }
        }
    }
}
