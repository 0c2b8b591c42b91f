using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Сущность - список повторений к резолюции
    /// </summary>
    [Serializable]
    public class REPEAT_RES_Entity : EntityBase
    {
        /// <summary>
        /// Slot numbers start at 2 and index the inherited _values array, so renumbering or
        /// reordering a member moves every property after it onto a different slot.
        /// </summary>
        private enum Fld
        {
            ISN_REPEAT_RES = 2,
            /// <summary>
            /// Идентификатор родительской резолюции
            /// </summary>
            ISN_RESOLUTION = 3,
            /// <summary>
            /// Ссылка на активную резолюцию для делегирования полномочий
            /// </summary>
            ISN_ACTIVE_RESOLUTION = 4,
            /// <summary>
            /// Периодичность: 
            /// 1 - Однократное выполнение
            /// 2 - в определённый день недели
            /// 3 - N раз в [неделю/месяц/год]
            /// 4 - к определённой дате календаря
            /// </summary>
            INTERVAL_TYPE = 5,
            /// <summary>
            /// Если INTERVAL_TYPE = 3, 
            /// 1 - неделя, 
            /// 2 - месяц, 
            /// 3 - год
            /// </summary>
            INTERVAL_SUBTYPE = 6,
            /// <summary>
            /// Расчётная дата
            /// </summary>
            BASE_DATE = 7,
            /// <summary>
            /// Дата повторения
            /// </summary>
            REPEAT_DATE = 8,
            /// <summary>
            /// Учитывается только рабочие дни
            /// </summary>
            IS_WORKDAY = 9,
            /// <summary>
            /// Число дней после представления документа на рассмотрение
            /// </summary>
            DAY_NUMBER = 10,
            WEEK_NUMBER = 11,
            MONTH_NUMBER = 12,
            WEEK_DAYS = 13,
            /// <summary>
            /// Плановый срок исполнения
            /// </summary>
            EXPIRE_DATE = 14,
            /// <summary>
            /// Кол-во ранее назначенных повторений
            /// </summary>
            REPEAT_COUNT = 15,
            /// <summary>
            /// Немедленное плановое повторение
            /// Периодичность
            /// 1 - в определённый день недели
            /// 2 - N раз в [неделю/месяц/год]
            /// 3 - к определённой дате календаря
            /// </summary>
            PLAN_INTERVAL_SUBTYPE = 16,
            /// <summary>
            /// Учитывается только рабочие дни
            /// </summary>
            PLAN_IS_WORKDAY = 17,
            /// <summary>
            /// Число дней после представления документа на рассмотрение
            /// </summary>
            PLAN_DAY_NUMBER = 18,
            PLAN_WEEK_NUMBER = 19,
            PLAN_MONTH_NUMBER = 20,
            PLAN_WEEK_DAYS = 21,
            /// <summary>
            /// Расчётная дата
            /// </summary>
            REPEAT_PLAN_DATE = 22
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public long ISN_REPEAT_RES
        {
            // The cast to long is unboxing, so an unset or null slot throws here rather than
            // returning zero.
            get { return (long)_values[(int)Fld.ISN_REPEAT_RES]; }
            set { SetVal((int)Fld.ISN_REPEAT_RES, value); }
        }
        /// <summary>
        /// Идентификатор родительской резолюции
        /// </summary>
        public long ISN_RESOLUTION
        {
            get { return (long)_values[(int)Fld.ISN_RESOLUTION]; }
            set { SetVal((int)Fld.ISN_RESOLUTION, value); }
        }
        /// <summary>
        /// Ссылка на активную резолюцию для делегирования полномочий
        /// </summary>
        public long? ISN_ACTIVE_RESOLUTION
        {
            // The nullable cast lets an empty slot come back as null instead of throwing.
            get { return (long?)_values[(int)Fld.ISN_ACTIVE_RESOLUTION]; }
            set { SetVal((int)Fld.ISN_ACTIVE_RESOLUTION, value); }
        }

        /// <summary>
        /// Yields null whenever ISN_ACTIVE_RESOLUTION is empty, so callers must check before using
        /// the reference.
        /// </summary>
        public RESOLUTION_Ref ACTIVE_RESOLUTION_Ref
        {
            get { return ISN_ACTIVE_RESOLUTION != null ? new RESOLUTION_Ref(ISN_ACTIVE_RESOLUTION.Value) : null; }
        }
        /// <summary>
        /// Периодичность
        /// 1 - Однократное выполнение
        /// 2 - в определённый день недели
        /// 3 - N раз в [неделю/месяц/год]
        /// 4 - к определённой дате календаря
        /// </summary>
        public int INTERVAL_TYPE
        {
            // Non-nullable int cast: the slot must hold a boxed int, and a null throws.
            get { return (int)_values[(int)Fld.INTERVAL_TYPE]; }
            set { SetVal((int)Fld.INTERVAL_TYPE, value); }
        }
        /// <summary>
        /// Если INTERVAL_TYPE = 3, 
        /// 1 - неделя, 
        /// 2 - месяц, 
        /// 3 - год
        /// </summary>
        public int INTERVAL_SUBTYPE
        {
            // Also read as a non-nullable int although the enum text gives it meaning only when
            // INTERVAL_TYPE is 3, so the slot must still hold a value for other types.
            get { return (int)_values[(int)Fld.INTERVAL_SUBTYPE]; }
            set { SetVal((int)Fld.INTERVAL_SUBTYPE, value); }
        }
        /// <summary>
        /// Расчётная дата
        /// </summary>
        public DateTime? BASE_DATE
        {
            get { return (DateTime?)_values[(int)Fld.BASE_DATE]; }
            set { SetVal((int)Fld.BASE_DATE, value); }
        }
        /// <summary>
        /// Дата повторения
        /// </summary>
        public DateTime? REPEAT_DATE
        {
            get { return (DateTime?)_values[(int)Fld.REPEAT_DATE]; }
            set { SetVal((int)Fld.REPEAT_DATE, value); }
        }
        /// <summary>
        /// Учитывается только рабочие дни
        /// </summary>
        public int? IS_WORKDAY
        {
            get { return (int?)_values[(int)Fld.IS_WORKDAY]; }
            set { SetVal((int)Fld.IS_WORKDAY, value); }
        }
        /// <summary>
        /// Число дней после представления документа на рассмотрение
        /// </summary>
        public int? DAY_NUMBER
        {
            get { return (int?)_values[(int)Fld.DAY_NUMBER]; }
            set { SetVal((int)Fld.DAY_NUMBER, value); }
        }

        /// <summary>
        /// WEEK_NUMBER, MONTH_NUMBER and WEEK_DAYS sit in slots 11 to 13 in the same order as their
        /// PLAN_ counterparts in slots 19 to 21.
        /// </summary>
        public int? WEEK_NUMBER
        {
            get { return (int?)_values[(int)Fld.WEEK_NUMBER]; }
            set { SetVal((int)Fld.WEEK_NUMBER, value); }
        }

        public int? MONTH_NUMBER
        {
            get { return (int?)_values[(int)Fld.MONTH_NUMBER]; }
            set { SetVal((int)Fld.MONTH_NUMBER, value); }
        }

        /// <summary>
        /// Kept as a raw string; this class does not parse or validate its format.
        /// </summary>
        public string WEEK_DAYS
        {
            get { return (string)_values[(int)Fld.WEEK_DAYS]; }
            set { SetVal((int)Fld.WEEK_DAYS, value); }
        }
        /// <summary>
        /// Плановый срок исполнения
        /// </summary>
        public DateTime? EXPIRE_DATE
        {
            get { return (DateTime?)_values[(int)Fld.EXPIRE_DATE]; }
            set { SetVal((int)Fld.EXPIRE_DATE, value); }
        }
        /// <summary>
        /// Кол-во ранее назначенных повторений
        /// </summary>
        public int? REPEAT_COUNT
        {
            get { return (int?)_values[(int)Fld.REPEAT_COUNT]; }
            set { SetVal((int)Fld.REPEAT_COUNT, value); }
        }

        /// <summary>
        /// Немедленное плановое повторение
        /// Если INTERVAL_TYPE = 3,
        /// 1 - неделя, 
        /// 2 - месяц, 
        /// 3 - год
        /// </summary>
        public int? PLAN_INTERVAL_SUBTYPE
        {
            // Its comment lists week, month and year, while the Fld comment for slot 16 lists
            // three interval kinds; the code stores only an int in either case.
            get { return (int?)_values[(int)Fld.PLAN_INTERVAL_SUBTYPE]; }
            set { SetVal((int)Fld.PLAN_INTERVAL_SUBTYPE, value); }
        }
        /// <summary>
        /// Учитывается только рабочие дни
        /// </summary>
        public int? PLAN_IS_WORKDAY
        {
            get { return (int?)_values[(int)Fld.PLAN_IS_WORKDAY]; }
            set { SetVal((int)Fld.PLAN_IS_WORKDAY, value); }
        }
        /// <summary>
        /// Число дней после представления документа на рассмотрение
        /// </summary>
        public int? PLAN_DAY_NUMBER
        {
            get { return (int?)_values[(int)Fld.PLAN_DAY_NUMBER]; }
            set { SetVal((int)Fld.PLAN_DAY_NUMBER, value); }
        }

        public int? PLAN_WEEK_NUMBER
        {
            get { return (int?)_values[(int)Fld.PLAN_WEEK_NUMBER]; }
            set { SetVal((int)Fld.PLAN_WEEK_NUMBER, value); }
        }

        public int? PLAN_MONTH_NUMBER
        {
            get { return (int?)_values[(int)Fld.PLAN_MONTH_NUMBER]; }
            set { SetVal((int)Fld.PLAN_MONTH_NUMBER, value); }
        }

        /// <summary>
        /// Like WEEK_DAYS, stored and returned as an unparsed string.
        /// </summary>
        public string PLAN_WEEK_DAYS
        {
            get { return (string)_values[(int)Fld.PLAN_WEEK_DAYS]; }
            set { SetVal((int)Fld.PLAN_WEEK_DAYS, value); }
        }
        /// <summary>
        /// Расчётная дата
        /// </summary>
        public DateTime? REPEAT_PLAN_DATE
        {
            get { return (DateTime?)_values[(int)Fld.REPEAT_PLAN_DATE]; }
            set { SetVal((int)Fld.REPEAT_PLAN_DATE, value); }
        }

        /// <summary>
        /// The reference wraps ISN_REPEAT_RES, so reading Ref before the identifier slot is filled
        /// throws on the long unboxing.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get
            {
                return new REPEAT_RES_Ref(ISN_REPEAT_RES);
            }
        }
        /// <summary>
        /// Ссылка на вущестующую сущность
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            // The owner is always the parent resolution, never the active resolution used for
            // delegation.
            get
            {
                return RESOLUTION_Ref;
            }
        }
        public RESOLUTION_Ref RESOLUTION_Ref
        {
            get
            {
                // Built from the non-nullable ISN_RESOLUTION, so this reference is never null but
                // throws if that slot is empty.
                return new RESOLUTION_Ref(this.ISN_RESOLUTION);
            }
        }
    }
}
