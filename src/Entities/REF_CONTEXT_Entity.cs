using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на эквивалент(ы) учетного документа (входящего письма, РК, текущего документа ...)
    /// </summary>
    [Serializable]
    public class REF_CONTEXT_Ref : EntityLongRef<REF_CONTEXT_Entity>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public REF_CONTEXT_Ref(Int64 ISN_REF_CONTEXT)
            : base(ISN_REF_CONTEXT)
        {
        }

        /// <summary>
        /// Идентификатор записи.
        /// </summary>
        public Int64 ISN_REF_CONTEXT { get { return this.Value; } }
    }

    /// <summary>
    /// Ссылка на эквивалент(ы) учетного документа (входящего письма, РК, текущего документа ...)
    /// </summary>
    [Serializable]
    public class REF_CONTEXT_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на текущий экземпляр объекта.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            // The reference is built from ISN_REF_CONTEXT, so that value must be set before Ref is
            // used.
            get
            {
                return new REF_CONTEXT_Ref(this.ISN_REF_CONTEXT);
            }
        }

        /// <summary>
        /// Верхний уровень, для не вложенных объектов возвращает <see cref="Entity.Ref" />, в остальных случаях - вышестоящий объект.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef { get { return null; } }

        /// <summary>
        /// Общая ссылка на документ, без указания вида.
        /// </summary>
        protected EntityBaseRef RcRef
        {
            get
            {
                // DocRC, EMail and BufEIO all map to a DOC_RC reference on the same ISN_REF_DOC;
                // only PRJ maps to a project reference, and any other kind throws.
                switch (this.KIND_DOC)
                {
                    case KIND_DOC.DocRC:
                    case KIND_DOC.EMail:
                    case KIND_DOC.BufEIO:
                        // Because these three kinds share one reference type, DOC_Ref cannot tell
                        // them apart; read KIND_DOC to do that.
                        return new DOC_RC_Ref(this.ISN_REF_DOC);
                    case KIND_DOC.PRJ:
                        return new PRJ_RC_Ref(this.ISN_REF_DOC);
                    default:
                        throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", this.KIND_DOC);
                }
            }
        }

        /// <summary>
        /// Возвращает ссылку учетного документа.
        /// </summary>
        public DOC_RC_Ref DOC_Ref { get { return this.RcRef as DOC_RC_Ref; } }

        /// <summary>
        /// Возвращает ссылку на тек. документ.
        /// </summary>
        public PRJ_RC_Ref PRJ_Ref { get { return this.RcRef as PRJ_RC_Ref; } }

        /// <summary>
        /// Идентификатор записи.
        /// </summary>
        public Int64 ISN_REF_CONTEXT { get { return (Int64)this["ISN_REF_CONTEXT"]; } set { SetVal("ISN_REF_CONTEXT", value); } }
        /// <summary>
        /// Идентификатор документа.
        /// </summary>
        public Int64 ISN_REF_DOC { get { return (Int64)this["ISN_REF_DOC"]; } set { SetVal("ISN_REF_DOC", value); } }
        /// <summary>
        /// Вид документа.
        /// </summary>
        public KIND_DOC KIND_DOC { get { return (KIND_DOC)(Int32)this["KIND_DOC"]; } set { SetVal("KIND_DOC", value); } }
    }
}
