/*
 * Defines an execution-report record and a typed reference to it. Field values sit in the base
 * class's _values array at the positions given by Fld, so getters cast a slot and setters go
 * through SetVal. Some fields have only getters: the reminder counts, the date delta and the
 * creation/update columns. Reference properties build a new ref object from the stored ids on each
 * read, or return null when the id is absent. The linked-document kind and the reminder list are
 * read by field name through the base indexer, not by Fld position.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class REPLY_Ref : EntityLongRef<REPLY_Entity>
    {
        /// <summary>
        /// The report id is passed straight to the base, which keeps it as Value.
        /// </summary>
        public REPLY_Ref(long ISN_REPLY)
            : base(ISN_REPLY)
        {
        }

        public long ISN_REPLY
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Сущность отчета об исполнении
    /// </summary>
    [Serializable]
    public class REPLY_Entity : EntityBase
    {
        /// <summary>
        /// Идентификаторы полей
        /// </summary>
        private enum Fld
        {
            /// <summary>
            /// Later members take consecutive values, so ISN_RESOLUTION is 3, DUE is 4 and UPD_WHO
            /// is 22; inserting or reordering a member shifts every slot that follows it.
            /// </summary>
            ISN_REPLY = 2,
            /// <summary>
            /// Ссылка на исходный документ
            /// </summary>
            ISN_RESOLUTION,
            DUE,
            MAIN_FLAG,
            ORDER_EXEC,
            IS_CABINET,
            /// <summary>
            /// Количество напоминаний
            /// </summary>
            REMINDER_TOTAL,
            REMINDER_UNREAD,
            RECEPT_DATE,
            NOTE,
            PLAN_DATE,
            REPLY_DATE,
            //Вычисляемое поле - разница между плановой и фактической датой
            DELTA_DATE,
            REPLY_TEXT,
            ISN_STATUS_REPLY,
            ISN_LINKED_DOC,
            INTERIM_ACCEPTED,
            INS_DATE,
            UPD_DATE,
            INS_WHO,
            UPD_WHO,
            /// <summary>
            /// Дополнительные входящие документы
            /// </summary>
            REMINDER_List
        }

        public override EntityBaseRef Ref
        {
            get
            {
                // The (long) cast in ISN_REPLY means this needs the id slot to be filled; unboxing
                // an empty slot to long throws.
                return new REPLY_Ref(ISN_REPLY);
            }
        }

        /// <summary>
        /// Ссылка на сущность резолюции
        /// </summary>
        public RESOLUTION_Ref RESOLUTION_Ref
        {
            get
            {
                return new RESOLUTION_Ref(ISN_RESOLUTION);
            }
        }
        /// <summary>
        /// Ссылка на сущность исполнителя отчета
        /// </summary>
        public DEPARTMENT_Ref PERSON_Ref
        {
            get
            {
                // Only null gives no ref; an empty DUE string still produces a DEPARTMENT_Ref.
                return DUE != null
                    ? new DEPARTMENT_Ref(DUE)
                    : null;
            }
        }

        public STATUS_REPLY_CL_Ref STATUS_REPLY_Ref
        {
            get
            {
                // Returns null when no status id is stored, so callers must check before using the
                // ref.
                return ISN_STATUS_REPLY != null ?
                    new STATUS_REPLY_CL_Ref(ISN_STATUS_REPLY.Value)
                    : null;
            }
        }

        
        /// <summary>
        /// Ссылка на вущестующую сущность
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get
            {
                // The owner is the parent resolution, built fresh from ISN_RESOLUTION on each
                // read.
                return RESOLUTION_Ref;
            }
        }

        /// <summary>
        /// Идентификатор отчета
        /// </summary>
        public long ISN_REPLY
        {
            get { return (long)_values[(int)Fld.ISN_REPLY]; }
            set { SetVal((int)Fld.ISN_REPLY, value); }
        }
        /// <summary>
        /// Идентификатор резолюции
        /// </summary>
        public long ISN_RESOLUTION
        {
            get { return (long)_values[(int)Fld.ISN_RESOLUTION]; }
            set { SetVal((int)Fld.ISN_RESOLUTION, value); }
        }
        /// <summary>
        /// Идентификатор подразделения исполнителя отчета
        /// </summary>
        public string DUE
        {
            get { return (string)_values[(int)Fld.DUE]; }
            set { SetVal((int)Fld.DUE, value); }
        }
        /// <summary>
        /// Признак автора отчетов
        /// </summary>
        public int MAIN_FLAG
        {
            get { return (int)_values[(int)Fld.MAIN_FLAG]; }
            set { SetVal((int)Fld.MAIN_FLAG, value); }
        }
        /// <summary>
        /// Порядок доклада
        /// </summary>
        public int? ORDER_EXEC
        {
            get { return (int?)_values[(int)Fld.ORDER_EXEC]; }
            set { SetVal((int)Fld.ORDER_EXEC, value); }
        }
        /// <summary>
        /// Признак отсутствия бумажного документа
        /// </summary>
        public int IS_CABINET
        {
            get { return (int)_values[(int)Fld.IS_CABINET]; }
            set { SetVal((int)Fld.IS_CABINET, value); }
        }
        /// <summary>
        /// Количество напоминаний
        /// </summary>
        public int REMINDER_TOTAL
        {
            // There is no setter, so this count can only come from loaded data; an empty slot
            // makes the int cast throw.
            get { return (int)_values[(int)Fld.REMINDER_TOTAL]; }
        }
        
        public int REMINDER_UNREAD
        {
            get { return (int)_values[(int)Fld.REMINDER_UNREAD]; }
        }
        /// <summary>
        /// Фактическая дата
        /// </summary>
        public DateTime? RECEPT_DATE
        {
            get { return (DateTime?)_values[(int)Fld.RECEPT_DATE]; }
            set { SetVal((int)Fld.RECEPT_DATE, value); }
        }
        /// <summary>
        /// Сообщение для контролера
        /// </summary>
        public string NOTE
        {
            get { return (string)_values[(int)Fld.NOTE]; }
            set { SetVal((int)Fld.NOTE, value); }
        }
        /// <summary>
        /// Планируемая дата исполнения задания
        /// </summary>
        public DateTime? PLAN_DATE
        {
            get { return (DateTime?)_values[(int)Fld.PLAN_DATE]; }
            set { SetVal((int)Fld.PLAN_DATE, value); }
        }
        /// <summary>
        /// Дата закрытия резолюции
        /// </summary>
        public DateTime? REPLY_DATE
        {
            get { return (DateTime?)_values[(int)Fld.REPLY_DATE]; }
            set { SetVal((int)Fld.REPLY_DATE, value); }
        }
        /// <summary>
        /// Вычисляемое поле - разница между плановой и фактической датой
        /// </summary>
        public int? DELTA_DATE
        {
            // Also read-only: the value is whatever was loaded into the slot.
            get { return (int?)_values[(int)Fld.DELTA_DATE]; }
        }
        /// <summary>
        /// Введённый текст доклада
        /// </summary>
        public string REPLY_TEXT
        {
            get { return (string)_values[(int)Fld.REPLY_TEXT]; }
            set { SetVal((int)Fld.REPLY_TEXT, value); }
        }
        /// <summary>
        /// Ссылка на статус доклада
        /// </summary>
        public long? ISN_STATUS_REPLY
        {
            get { return (long?)_values[(int)Fld.ISN_STATUS_REPLY]; }
            set { SetVal((int)Fld.ISN_STATUS_REPLY, value); }
        }
        /// <summary>
        /// Ссылка на связанный документ - свой ри или док
        /// </summary>
        public long? ISN_LINKED_DOC
        {
            get { return (long?)_values[(int)Fld.ISN_LINKED_DOC]; }
            set { SetVal((int)Fld.ISN_LINKED_DOC, value); }
        }
        /// <summary>
        /// Идентификатор настоящего исполнения
        /// </summary>
        public int? INTERIM_ACCEPTED
        {
            get { return (int?)_values[(int)Fld.INTERIM_ACCEPTED]; }
            set { SetVal((int)Fld.INTERIM_ACCEPTED, value); }
        }
                /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime? INS_DATE
        {
            // The creation and update fields below have getters only, so this class never writes
            // them.
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }
        /// <summary>
        /// Дата изменения
        /// </summary>
        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }
        /// <summary>
        /// Ссылка на автора создания
        /// </summary>
        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }
        /// <summary>
        /// Ссылка на автора последнего изменения
        /// </summary>
        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

        public List<REMINDER_Entity> REMINDER_List
        {
            // Read by name through the base indexer; the result is cast to a list of
            // REMINDER_Entity.
            get { return (List<REMINDER_Entity>)this[nameof(Fld.REMINDER_List)]; }
        }

        public EntityBaseRef LINKED_Ref
        {
            get
            {
                // A missing kind, or a stored DIARY kind (which KIND_LINKED_DOC maps to null),
                // yields no linked ref instead of an error.
                if (KIND_LINKED_DOC == null)
                    return null;

                switch (KIND_LINKED_DOC)
                {
                    // RC, OUT and INT all resolve to the same document ref type; only PRJ gets a
                    // project ref. Each case needs ISN_LINKED_DOC to be set, because .Value on a
                    // null long? throws InvalidOperationException.
                    case KIND_DOC.RC:
                    case KIND_DOC.OUT:
                    case KIND_DOC.INT:
                        return new DOC_RC_Ref(ISN_LINKED_DOC!.Value);
                    case KIND_DOC.PRJ:
                        return new PRJ_RC_Ref(ISN_LINKED_DOC!.Value);
                    default:
                        // Any other kind fails loudly, and the message includes the offending
                        // value.
                        throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", KIND_LINKED_DOC);
                }
            }
        }

        /// <summary>
        /// Both shortcuts re-run LINKED_Ref and filter by type: with kind PRJ, LINKED_DOC_Ref is
        /// null and LINKED_PRJ_Ref holds the id. An unsupported kind throws through either one.
        /// </summary>
        public DOC_RC_Ref LINKED_DOC_Ref => LINKED_Ref as DOC_RC_Ref;
        public PRJ_RC_Ref LINKED_PRJ_Ref => LINKED_Ref as PRJ_RC_Ref;
        public KIND_DOC? KIND_LINKED_DOC
        {
            get
            {
                // The stored int is compared with DIARY and turned into null when they match. For
                // example, a stored DIARY kind reads back as null, while a stored PRJ kind reads
                // back as KIND_DOC.PRJ.
                var kindDocInt = ((int?)this["KIND_LINKED_DOC"]) == (int)KIND_DOC.DIARY ? null : (int?)this["KIND_LINKED_DOC"];
                return (KIND_DOC?)kindDocInt;
            }
            // The enum is stored as its int value, or as null. Setting DIARY stores its int, which
            // the getter then reports as null.
            set { SetVal("KIND_LINKED_DOC", value == null ? (int?)null : (int)value); }
        }
    }
}
