using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public abstract class TypedHelper<T> : Briraria.Delo.Model.TypedHelper<T>
        where T : EntityBase
    {
        #region ViewContext

        private Context_Entity _ViewContext;

        /// <summary>
        /// Контекст пользовательского представления. Если задан контекст запроса, берется из него,
        /// иначе хранится в самом хелпере.
        /// </summary>
        public Context_Entity ViewContext
        {
            // When a request context exists, it always supplies the view context and the stored
            // field is ignored.
            get
            {
                if (Context == null)
                    return _ViewContext;
                else
                    return Context.ViewContext();
            }
            set
            {
                // Inside a context, only the value the context already holds may be assigned; any
                // other value throws.
                if (Context != null)
                {
                    if (Context.ViewContext() != value)
                        throw AppTrace.Err("Нельзя сменить ViewContext для хелпера в контексте");
                }
                _ViewContext = value;
            }
        }

        #endregion

        #region User

        USER_CL_Entity _User;
        /// <summary>
        /// Пользователь в контексте которого выполняются действия
        /// </summary>
        public USER_CL_Entity User
        {
            get
            {
                // With a RequestContextBase, the user comes from it; otherwise the stored user,
                // and if there is none, the current user context.
                return Context is RequestContextBase ? Context.User() : (_User ?? UserContext.Current.USER_CL);
            }
            set
            {
                if (Context != null)
                {
                    if (Context.User() != value)
                        throw AppTrace.Err("Нельзя сменить User для хелпера в контексте");
                }
                _User = value;
            }
        }

        #endregion



        #region Создание ISN

        /// <summary>
        /// Использовать временный или постоянный ISN
        /// </summary>
        public bool UseTempIsn { get; set; }

        /// <summary>
        /// Создает ISN в соответствии с UseTempISN
        /// </summary>
        /// <returns></returns>
        protected long CreateISN(string sequence)
        {
            // With UseTempIsn, the sequence name is ignored and a temporary ISN comes from
            // Changes.
            if (UseTempIsn)
            {
                return Changes.CreateTempISN();
            }
            return Changes.CreateISN(sequence);
        }

        #endregion

        #region Changes

        private Changes _Changes;

        /// <summary>
        /// Обеспечивает сохранение в транзакции и правильную связь Temp->Normal в рамках запроса.
        /// По умолчанию должен браться из контекста.
        /// </summary>
        public Changes Changes
        {
            get
            {
                // Taken from the context once and then kept, so later changes to Context.Changes
                // are not seen here. A value assigned through the setter takes priority.
                if (_Changes == null && Context != null)
                {
                    _Changes = Context.Changes;
                }
                return _Changes;
            }
            set
            {
                _Changes = value;
            }
        }

        #endregion

        #region Конструкторы

        public TypedHelper() : base() { }
        public TypedHelper(RequestContextBase context, T entity = null)
        {
            Context = context;
            Entity = entity;
        }

        #endregion
    }
}
