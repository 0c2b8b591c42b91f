using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Представляет ссылку на запись из справочника операций протоколирования.
    /// </summary>
    [Serializable]
    public class PROT_NAME_Ref : EntityBaseRef
    {
        #region Конструкторы

        /// <summary>
        /// All four fields together form the key of a reference-book entry; no argument is checked,
        /// so null parts are stored as they are.
        /// </summary>
        public PROT_NAME_Ref(string TABLE_ID, string OPER_ID, string SUBOPER_ID, string OPER_DESCRIBE)
        {
            this["TABLE_ID"] = TABLE_ID;
            this["OPER_ID"] = OPER_ID;
            this["SUBOPER_ID"] = SUBOPER_ID;
            this["OPER_DESCRIBE"] = OPER_DESCRIBE;
        }

        #endregion

        #region Свойства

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

        #endregion
    }

    /// <summary>
    /// Представляет запись из справочника операций протоколирования.
    /// </summary>
    [Serializable]
    public class PROT_NAME_Entity : EntityBase
    {
        #region Свойства

        /// <summary>
        /// Ссылка на текущий экземпляр объекта.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                // The reference is rebuilt from the current field values, so changing any of the
                // four key fields changes which entry Ref points to.
                return new PROT_NAME_Ref(this.TABLE_ID, this.OPER_ID, this.SUBOPER_ID, this.OPER_DESCRIBE);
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
        /// Описание операции (системное).
        /// </summary>
        public string OPER_DESCRIBE { get { return (String)this["OPER_DESCRIBE"]; } set { SetVal("OPER_DESCRIBE", value); } }

        /// <summary>
        /// Описание операции (пользовательское).
        /// </summary>
        public string DESCRIBTION { get { return (String)this["DESCRIBTION"]; } set { SetVal("DESCRIBTION", value); } }

        /// <summary>
        /// Примечания.
        /// </summary>
        public string NOTE { get { return (String)this["NOTE"]; } set { SetVal("NOTE", value); } }

        /// <summary>
        /// Тип просмотра.
        /// </summary>
        public Int32? VIEW_PARM_POSITION { get { return (Int32?)this["VIEW_PARM_POSITION"]; } set { SetVal("VIEW_PARM_POSITION", value); } }

        #endregion
    }
}
