using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Информация о замещениях</summary>
    [Serializable]
    public class DEPARTMENT_REPL_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            get { return new DEPARTMENT_REPL_Ref(ISN_DEPARTMENT_REPL); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            get => null;
        }

        /// <summary>
        /// Positions start at 2 and follow declaration order.
        /// </summary>
        enum Fld {
            ISN_DEPARTMENT_REPL = 2,
            DUE_DEP,
            DUE_REPL,
            START_DATE,
            END_DATE,
        }

        /// <summary>
        /// Идентификатор замещения. Ключевое поле ISN_DEPARTMENT_REPL таблицы DEPARTMENT_REPL
        /// </summary>
        public long ISN_DEPARTMENT_REPL {
            // The key is non-nullable, so it must be set before Ref is read.
            get { return (long)(_values[(int)Fld.ISN_DEPARTMENT_REPL]); }
            set { SetVal((int)Fld.ISN_DEPARTMENT_REPL, value); }
        }

        /// <summary>
        /// Подразделение, которое будет заменяться.  Ключевое поле DUE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string DUE_DEP {
            get { return (string)(_values[(int)Fld.DUE_DEP]); }
            set { SetVal((int)Fld.DUE_DEP, value); }
        }

        /// <summary>
        /// Подразделение, которое будет замещать.  Ключевое поле DUE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string DUE_REPL {
            get { return (string)(_values[(int)Fld.DUE_REPL]); }
            set { SetVal((int)Fld.DUE_REPL, value); }
        }

        /// <summary>
        /// Дата начала замещения
        /// </summary>
        public DateTime? START_DATE {
            get { return (DateTime?)(_values[(int)Fld.START_DATE]); }
            set { SetVal((int)Fld.START_DATE, value); }
        }

        /// <summary>
        /// Дата окончания замещения
        /// </summary>
        public DateTime? END_DATE {
            get { return (DateTime?)(_values[(int)Fld.END_DATE]); }
            set { SetVal((int)Fld.END_DATE, value); }
        }

        /// <summary>
        /// Ссылка на Подразделение, которое будет заменяться
        /// </summary>
        public DEPARTMENT_Ref DEP_Ref {
            // This always builds a reference, even when DUE_DEP is null, because there is no null
            // check here.
            get { return new DEPARTMENT_Ref(DUE_DEP); }
        }

        /// <summary>
        /// Ссылка на Должностное лицо, которое будет замещать
        /// </summary>
        public DEPARTMENT_Ref REPL_Ref {
            // This also always builds a reference from DUE_REPL without a null check.
            get { return new DEPARTMENT_Ref(DUE_REPL); }
        }
    }
}
