using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на <see cref="REPORT_CLAIM_Entity">сущность периодического подписчика</see>
    /// </summary>
    [Serializable]
    public class REPORT_CLAIM_Ref : EntityLongRef<REPORT_CLAIM_Entity>
    {
        /// <summary>
        /// Typed reference to a subscriber record, wrapping its identifier.
        /// </summary>
        public REPORT_CLAIM_Ref(long ISN_REPORT_CLAIM)
            : base(ISN_REPORT_CLAIM)
        {
        }

        public long ISN_REPORT_CLAIM
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Сущность - периодический подписчик
    /// </summary>
    [Serializable]
    public class REPORT_CLAIM_Entity : EntityBase
    {
        /// <summary>
        /// Идентификаторы полей
        /// </summary>
        private enum Fld
        {
            /// <summary>
            /// Идентификатор периодического подписчика
            /// </summary>
            ISN_REPORT_CLAIM = 2,

            /// <summary>
            /// Ссылка на пользователя
            /// </summary>
            ISN_USER,

            /// <summary>
            /// Имя запроса на вьюшку
            /// </summary>
            REPORT_NAME,

            /// <summary>
            /// Статус запросов подписчика - NULL/OK
            /// </summary>
            REPORT_STATUS,

            /// <summary>
            /// Дата первого запуска выполнения
            /// </summary>
            START_DATETIME,

            /// <summary>
            /// Частота запуска запросов:
            /// 1 - 1 раз в день, 
            /// 2 - 1 раз в неделю, 
            /// 3 - 1 раз в месяц, 4 - 1 раз в год
            /// </summary>
            FREQUENCY,

            /// <summary>
            /// Дата выполнения отчета
            /// </summary>
            TERMINATION_DATE,
            /// <summary>
            /// Перечень дней недели/месяца - ссылается на списки типажа WEEK_MONTH_DAYS
            /// отчёт выполняется в дни с этими номерами из списка
            /// </summary>
            WEEK_MONTH_DAYS,

            /// <summary>
            /// Перечень дат месяца
            /// </summary>
            MONTH_DATES,

            /// <summary>
            /// Ссылка на сохраненное выполенение запроса
            /// </summary>
            ISN_REQUEST,

            /// <summary>
            /// Дата последнего выполнения
            /// </summary>
            LAST_EXEC_DATETIME
        }

        /// <summary>
        /// Идентификатор периодического подписчика
        /// </summary>
        public long ISN_REPORT_CLAIM
        {
            // Unboxing cast: the identifier slot must be filled before Ref or this getter is used.
            get { return (long)_values[(int)Fld.ISN_REPORT_CLAIM]; }
            set { SetVal((int)Fld.ISN_REPORT_CLAIM, value); }
        }
        /// <summary>
        /// Ссылка на пользователя
        /// </summary>
        public long? ISN_USER
        {
            get { return (long?)_values[(int)Fld.ISN_USER]; }
            set { SetVal((int)Fld.ISN_USER, value); }
        }
        /// <summary>
        /// Имя запроса на вьюшку
        /// </summary>
        public string REPORT_NAME
        {
            get { return (string)_values[(int)Fld.REPORT_NAME]; }
            set { SetVal((int)Fld.REPORT_NAME, value); }
        }
        /// <summary>
        /// Статус запросов подписчика - NULL/OK
        /// </summary>
        public int REPORT_STATUS
        {
            // Although its comment says NULL/OK, the property is a non-nullable int, so a null
            // slot throws on read.
            get { return (int)_values[(int)Fld.REPORT_STATUS]; }
            set { SetVal((int)Fld.REPORT_STATUS, value); }
        }

        /// <summary>
        /// Дата первого запуска выполнения
        /// </summary>
        public DateTime START_DATETIME
        {
            // Non-nullable DateTime, so a subscriber with no start time throws on read.
            get { return (DateTime)_values[(int)Fld.START_DATETIME]; }
            set { SetVal((int)Fld.START_DATETIME, value); }
        }
        /// <summary>
        /// Частота запуска запросов:
        /// 1 - 1 раз в день, 
        /// 2 - 1 раз в неделю, 
        /// 3 - 1 раз в месяц, 
        /// 4 - 1 раз в год
        /// </summary>
        public int? FREQUENCY
        {
            get { return (int?)_values[(int)Fld.FREQUENCY]; }
            set { SetVal((int)Fld.FREQUENCY, value); }
        }
        /// <summary>
        /// Дата выполнения отчета
        /// </summary>
        public DateTime? TERMINATION_DATE
        {
            get { return (DateTime?)_values[(int)Fld.TERMINATION_DATE]; }
            set { SetVal((int)Fld.TERMINATION_DATE, value); }
        }
        /// <summary>
        /// ссылка на неск. списков типажа WEEK_MONTH_DAYS
        /// отчёт выполняется в дни с этими номерами из списка
        /// </summary>
        public string WEEK_MONTH_DAYS
        {
            // WEEK_MONTH_DAYS and MONTH_DATES are kept as raw strings; this class does not parse
            // them.
            get { return (string)_values[(int)Fld.WEEK_MONTH_DAYS]; }
            set { SetVal((int)Fld.WEEK_MONTH_DAYS, value); }
        }
        /// <summary>
        /// Перечень дат месяца
        /// </summary>
        public string MONTH_DATES
        {
            get { return (string)_values[(int)Fld.MONTH_DATES]; }
            set { SetVal((int)Fld.MONTH_DATES, value); }
        }
        /// <summary>
        /// Ссылка на сохраненное выполенение запроса
        /// </summary>
        public long ISN_REQUEST
        {
            // Non-nullable, so SRCH_REQUEST_Ref below always builds a reference and throws if the
            // slot is empty.
            get { return (long)_values[(int)Fld.ISN_REQUEST]; }
            set { SetVal((int)Fld.ISN_REQUEST, value); }
        }
        /// <summary>
        /// Дата последнего выполнения
        /// </summary>
        public DateTime? LAST_EXEC_DATETIME
        {
            get { return (DateTime?)_values[(int)Fld.LAST_EXEC_DATETIME]; }
            set { SetVal((int)Fld.LAST_EXEC_DATETIME, value); }
        }

        public override EntityBaseRef Ref
        {
            get
            {
                return new REPORT_CLAIM_Ref(ISN_REPORT_CLAIM);
            }
        }
        /// <summary>
        /// Ссылка на сохраненное выполнение запроса
        /// </summary>
        public SRCH_REQUEST_Ref SRCH_REQUEST_Ref
        {
            get
            {
                return new SRCH_REQUEST_Ref(this.ISN_REQUEST);
            }
        }
        /// <summary>
        /// Ссылка на пользователя
        /// </summary>
        public USER_CL_Ref USER_Ref
        {
            get
            {
                // Null when no user is linked.
                return ISN_USER == null ? null : new USER_CL_Ref(ISN_USER.Value);
            }
        }
        /// <summary>
        /// Ссылка на вущестующую сущность
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get
            {
                // A subscriber has no owner record, so it is top-level.
                return null;
            }
        }
    }
}
