using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Представляет ссылку на запись полного протокола, включая зашифрованные в 128 бит колонки.
    /// Использование <see cref="PROT_Ref.Value"/> приведет к исключению.
    /// </summary>
    [Serializable]
    public class PROT_Ref : EntityBaseRef
    {
        /// <summary>
        /// The key is a Guid made up on the client, not a database value, so this reference can
        /// only identify an entity in memory.
        /// </summary>
        internal PROT_Ref(Guid fakeProtId)
        {
            this["_ID"] = fakeProtId;
        }
    }

    /// <summary>
    /// Представляет полную запись протокола (в т.ч. и новую).
    /// Единственный вариант вставки/модификации, поскольку в LOGS хранятся зашифрованные колонки, к которым
    /// нельзя обратиться напрямую, минуя SP.
    /// </summary>
    [Serializable]
    public class PROT_Entity : EntityBase
    {
        #region Свойства

        /// <summary>
        /// Ссылка на текущий экземпляр объекта.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            // The key is created lazily and only for entities in the Added state; any other state
            // without a stored _ID throws.
            get
            {
                object id = null;

                if (!this.TryGetValue("_ID", out id) || id == null)
                {
                    if (this._State == Delo.Common.EntityStateEnum.Added)
                    {
                        // The Guid is stored with SetVal, so later calls on the same entity return
                        // a reference with the same key.
                        id = Guid.NewGuid();
                        SetVal("_ID", id);
                    }
                    else
                    {
                        throw new InvalidOperationException("PROT_Entity.Ref поддерживается только для добавляемых записей.");
                    }
                }

                return new PROT_Ref((Guid)id);
            }
        }

        /// <summary>
        /// Верхний уровень, для не вложенных объектов возвращает <see cref="Entity.Ref" />, в остальных случаях - вышестоящий объект.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// Идентификатор таблицы.
        /// </summary>
        public string TABLE_ID { get { return (String)this["TABLE_ID"]; } set { SetVal("TABLE_ID", value); } }

        /// <summary>
        /// Код операции.
        /// </summary>
        public string OPER_ID { get { return (String)this["OPER_ID"]; } set { SetVal("OPER_ID", value); } }

        /// <summary>
        /// Код подоперации.
        /// </summary>
        public string SUBOPER_ID { get { return (String)this["SUBOPER_ID"]; } set { SetVal("SUBOPER_ID", value); } }

        /// <summary>
        /// Описание операции.
        /// </summary>
        public string OPER_DESCRIBE { get { return (String)this["OPER_DESCRIBE"]; } set { SetVal("OPER_DESCRIBE", value); } }

        /// <summary>
        /// Идентификатор строки базы данных таблицы.
        /// </summary>
        public Int64 REF_ISN { get { return (Int64)this["REF_ISN"]; } }

        /// <summary>
        /// Дата и время осуществления операции.
        /// </summary>
        public DateTime? TIME_STAMP { get { return (DateTime?)this["TIME_STAMP"]; } set { SetVal("TIME_STAMP", value); } }

        /// <summary>
        /// Кем выполнена операция.
        /// </summary>
        public Int64 USER_ISN { get { return (Int64)this["USER_ISN"]; } set { SetVal("USER_ISN", value); } }

        /// <summary>
        /// Комментарий.
        /// </summary>
        public string OPER_COMMENT { get { return (String)this["OPER_COMMENT"]; } set { SetVal("OPER_COMMENT", value); } }

        /// <summary>
        /// ISN записи из PROT_INFO, где хранится дополнительная информация по событию
        /// </summary>
        public Int64? ISN_PROT_INFO { get { return (Int64?)this["ISN_PROT_INFO"]; } }

        #endregion
    }
}
