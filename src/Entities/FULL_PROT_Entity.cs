using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Представляет запись полного протокола, включая зашифрованные в 128 бит колонки.
    /// </summary>
    [Serializable]
    public class FULL_PROT_Entity : Briraria.Delo.Common.EntityBase
    {
        #region Свойства

        /// <summary>
        /// Объект, в контексте которого сделана запись протокола, при условии, что это <see cref="REF_ISN" /> - это ключевое поле таблиц внешних ссылок для записей из таблиц REFDOC, RESOLUTION, PRJ, REPLY.
        /// Для вход.писем, учетных документов и текущих.документов свойство возвращает внешнюю ссылку, связанную с записью лога. Остальные же ссылки на одноименный объект имеют выше приведенные типы.
        /// </summary>
        public Briraria.Delo.Common.EntityBaseRef ObjectRef
        {
            // Returns null when REF_ISN is empty; otherwise the single-letter TABLE_ID code
            // decides which reference type wraps the same key value.
            get
            {
                if (!this.REF_ISN.HasValue)
                {
                    return null;
                }
                // Uses the indexer rather than the TABLE_ID property, so a null TABLE_ID with a
                // REF_ISN present throws from ToString() before any case is tried.
                switch (this["TABLE_ID"].ToString())
                {
                    case "D":
                        return new DOC_RC_Ref(REF_ISN.Value);
                    case "R":
                        return new RESOLUTION_Ref(REF_ISN.Value);
                    case "P":
                        return new PRJ_RC_Ref(REF_ISN.Value);
                    case "Y":
                        return new REPLY_Ref(REF_ISN.Value);
                    case "M":
                        return new BUF_MESSAGE_Ref(REF_ISN.Value);
                    // An unrecognised code is an error rather than null, so every typed reference
                    // property below also throws for such a row instead of returning null.
                    default:
                        throw Briraria.Delo.Common.AppTrace.Err("Не поддерживаемое значение поля TABLE_ID = {0}", this["TABLE_ID"].ToString());
                }
            }
        }

        /// <summary>
        /// Возвращает ссылку на объект если это учетный документ или вход.письмо.
        /// </summary>
        public DOC_RC_Ref DOC_Ref { get { return this.ObjectRef as DOC_RC_Ref; } }

        /// <summary>
        /// Возвращает ссылку на объект если это поручение.
        /// </summary>
        public RESOLUTION_Ref RESOLUTION_Ref { get { return this.ObjectRef as RESOLUTION_Ref; } }

        /// <summary>
        /// Возвращает ссылку на объект если это текущий.документ.
        /// </summary>
        public PRJ_RC_Ref PRJ_Ref { get { return this.ObjectRef as PRJ_RC_Ref; } }

        /// <summary>
        /// Возвращает ссылку на объект если это проект ответа на обращение.
        /// </summary>
        public REPLY_Ref REPLY_Ref { get { return this.ObjectRef as REPLY_Ref; } }

        /// <summary>
        /// Возвращает ссылку на объект если это сообщение принятое из БУФ.ОБМЕНА
        /// </summary>
        public BUF_MESSAGE_Ref BUF_MESSAGE_Ref { get { return this.ObjectRef as BUF_MESSAGE_Ref; } }

        /// <summary>
        /// Ссылка на текущий экземпляр объекта.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            // The reference is built from seven column values instead of a single key, so two log
            // rows match only when all of those values are equal.
            get
            {
                return new FULL_PROT_Ref(this.TABLE_ID, this.OPER_ID, this.SUBOPER_ID, this.OPER_DESCRIBE, this.TIME_STAMP, this.USER_ISN, this.OPER_COMMENT);
            }
        }

        /// <summary>
        /// Верхний уровень, для не вложенных объектов возвращает <see cref="Entity.Ref" />, в остальных случаях - вышестоящий объект.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            // OwnerRef rebuilds the same composite reference as Ref, so a log record is its own
            // top-level owner.
            get
            {
                return new FULL_PROT_Ref(this.TABLE_ID, this.OPER_ID, this.SUBOPER_ID, this.OPER_DESCRIBE, this.TIME_STAMP, this.USER_ISN, this.OPER_COMMENT);
            }
        }

        /// <summary>
        /// Идентификатор таблицы.
        /// </summary>
        public string TABLE_ID { get { return (String)this["TABLE_ID"]; } }

        /// <summary>
        /// Код операции.
        /// </summary>
        public string OPER_ID { get { return (String)this["OPER_ID"]; } }

        /// <summary>
        /// Код подоперации.
        /// </summary>
        public string SUBOPER_ID { get { return (String)this["SUBOPER_ID"]; } }

        /// <summary>
        /// Описание операции.
        /// </summary>
        public string OPER_DESCRIBE { get { return (String)this["OPER_DESCRIBE"]; } }

        /// <summary>
        /// Идентификатор строки базы данных таблицы.
        /// </summary>
        public long? REF_ISN { get { return (Int64?)this["REF_ISN"]; } }

        /// <summary>
        /// Дата и время осуществления операции.
        /// </summary>
        public DateTime? TIME_STAMP { get { return (DateTime?)this["TIME_STAMP"]; } }

        /// <summary>
        /// Кем выполнена операция.
        /// </summary>
        public long USER_ISN { get { return (Int64)this["USER_ISN"]; } }

        /// <summary>
        /// Должностное лицо.
        /// </summary>
        public string SURNAME_PATRON { get { return (String)this["SURNAME_PATRON"]; } }

        /// <summary>
        /// Комментарий.
        /// </summary>
        public string OPER_COMMENT { get { return (String)this["OPER_COMMENT"]; } }

        /// <summary>
        /// ISN записи из PROT_INFO, где хранится дополнительная информация по событию
        /// </summary>
        public Int64? ISN_PROT_INFO { get { return (Int64?)this["ISN_PROT_INFO"]; } }

        /// <summary>
        /// Описание события
        /// </summary>
        public string DESCRIBTION { get { return (String)this["DESCRIBTION"]; } }

        /// <summary>
        /// Null when the row has no linked PROT_INFO record; the key is read again on each call.
        /// </summary>
        public PROT_INFO_Ref PROT_INFO_Ref
        {
            get
            {
                if (!ISN_PROT_INFO.HasValue) { return null; }
                return new PROT_INFO_Ref(ISN_PROT_INFO.Value);
            }
        }

        #endregion
    }
}
