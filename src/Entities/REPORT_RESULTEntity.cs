using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на <see cref="REPORT_RESULT_Entity">сущность результата клиента</see>
    /// </summary>
    [Serializable]
    public class REPORT_RESULT_Ref : EntityLongRef<REPORT_RESULT_Entity>
    {
        /// <summary>
        /// Typed reference to a report result, wrapping its identifier.
        /// </summary>
        public REPORT_RESULT_Ref(long ISN_REPORT_RESULT)
            : base(ISN_REPORT_RESULT)
        {
        }

        public long ISN_REPORT_RESULT
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Результат формирования отчета
    /// </summary>
    [Serializable]
    public class REPORT_RESULT_Entity : EntityBase
    {
        /// <summary>
        /// Идентификаторы полей
        /// </summary>
        private enum Fld
        {
            /// <summary>
            /// Идентификатор результата клиента
            /// </summary>
            ISN_REPORT_RESULT = 2,

            /// <summary>
            /// Ссылка на периодический подписчик
            /// </summary>
            ISN_REPORT_CLAIM,

            /// <summary>
            /// Ссылка на пользователя
            /// </summary>
            ISN_USER,

            /// <summary>
            /// Наименование запроса
            /// </summary>
            REPORT_NAME,

            /// <summary>
            /// Статус формирования отчета
            /// </summary>
            REPORT_STATUS,

            /// <summary>
            /// Дата и время формирования отчета клиента
            /// </summary>
            CREATED_AT,

            /// <summary>
            /// Размер файла/Количество записей
            /// </summary>
            FILE_SIZE,

            /// <summary>
            ///  Признак прочтения - 0 или 1
            /// </summary>
            READ_FLAG
        }

        /// <summary>
        /// Идентификатор результата клиента
        /// </summary>
        public long ISN_REPORT_RESULT
        {
            get { return (long)_values[(int)Fld.ISN_REPORT_RESULT]; }
            set { SetVal((int)Fld.ISN_REPORT_RESULT, value); }
        }

        /// <summary>
        /// Ссылка на периодический подписчик
        /// </summary>
        public long? ISN_REPORT_CLAIM
        {
            // Nullable here, so a result can exist without a subscriber; REPORT_CLAIM_Ref is then
            // null.
            get { return (long?)_values[(int)Fld.ISN_REPORT_CLAIM]; }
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
        /// Наименование запроса
        /// </summary>
        public string REPORT_NAME
        {
            get { return (string)_values[(int)Fld.REPORT_NAME]; }
            set { SetVal((int)Fld.REPORT_NAME, value); }
        }

        /// <summary>
        /// Статус формирования отчета
        /// </summary>
        public string REPORT_STATUS
        {
            // A string here, unlike the int REPORT_STATUS of the subscriber, so values cannot be
            // compared directly between the two.
            get { return (string)_values[(int)Fld.REPORT_STATUS]; }
            set { SetVal((int)Fld.REPORT_STATUS, value); }
        }

        /// <summary>
        /// Дата и время формирования отчета клиента
        /// </summary>
        public DateTime? CREATED_AT
        {
            get { return (DateTime?)_values[(int)Fld.CREATED_AT]; }
            set { SetVal((int)Fld.CREATED_AT, value); }
        }

        /// <summary>
        /// Размер файла/Количество записей
        /// </summary>
        public int? FILE_SIZE
        {
            get { return (int?)_values[(int)Fld.FILE_SIZE]; }
            set { SetVal((int)Fld.FILE_SIZE, value); }
        }

        /// <summary>
        /// Признак прочтения - 0 или 1
        /// </summary>
        public int? READ_FLAG
        {
            // Its comment allows only 0 or 1, but the setter stores any int or null without
            // checking.
            get { return (int?)_values[(int)Fld.READ_FLAG]; }
            set { SetVal((int)Fld.READ_FLAG, value); }
        }

        public override EntityBaseRef Ref
        {
            get
            {
                return new REPORT_RESULT_Ref(ISN_REPORT_RESULT);
            }
        }

        /// <summary>
        /// Ссылка на периодический подписчик
        /// </summary>
        public REPORT_CLAIM_Ref REPORT_CLAIM_Ref
        {
            get
            {
                return ISN_REPORT_CLAIM == null ? null : new REPORT_CLAIM_Ref(ISN_REPORT_CLAIM.Value);
            }
        }

        /// <summary>
        /// Ссылка на пользователя
        /// </summary>
        public USER_CL_Ref USER_Ref
        {
            get
            {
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
                // A result reports no owner even when it points to a subscriber; that link is only
                // available through REPORT_CLAIM_Ref.
                return null;
            }
        }
    }
}
