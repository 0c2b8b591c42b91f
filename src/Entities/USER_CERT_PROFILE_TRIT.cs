/*
 * Validates a user certificate profile row before it is saved and checks whether the current user
 * may change it. Deleted rows take the owning user code from the original entity, and other states
 * take it from the current entity. The owning user and whether that user has any profile rows are
 * each loaded once on first use and cached for the life of the instance. BeforeSave checks keys
 * and required values first; then, when the context asks for rights checks, it demands three
 * rights unless users edit their own profiles while the query finds none stored for them.
 */
using Briraria.Delo.Common;
using E = Briraria.Delo.Common.EntityStateEnum;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Трит таблицы "Профили сертификатов пользователей"
    /// </summary>
    class USER_CERT_PROFILE_TRIT : Delo96ApiTRIT
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по текущей и исходной сущности
        /// </summary>
        /// <param name="entity">Текущая сущность</param>
        /// <param name="original">Исходная сущность</param>
        public USER_CERT_PROFILE_TRIT(USER_CERT_PROFILE_Entity entity, USER_CERT_PROFILE_Entity original) : base(entity, original)
        {
        }
        #endregion

        #region Свойства
        
        /// <summary>
        /// Профиль
        /// </summary>
        private USER_CERT_PROFILE_Entity Profile
        {
            // The cast holds because the constructor accepts only USER_CERT_PROFILE_Entity for
            // both the current and original entity.
            get { return (USER_CERT_PROFILE_Entity)Entity; }
        }

        /// <summary>
        /// Предыдущая версия профиля
        /// </summary>
        private USER_CERT_PROFILE_Entity ProfileOrig
        {
            get { return (USER_CERT_PROFILE_Entity)Original; }
        }

        /// <summary>
        /// Внутренний код пользователя
        /// </summary>
        protected long ISN_USER
        {
            // A deleted row takes the user code from the original entity; any other state reads it
            // from the current one, which the save checks keep equal to the original.
            get { return (!Profile.IsState(E.Deleted) ? Profile : ProfileOrig).ISN_USER; }
        }

        /// <summary>
        /// Пользователь
        /// </summary>
        protected USER_CL_Entity User
        {
            get
            {
                // Loaded once on first use and reused afterwards, so later reads return the same
                // entity.
                if (_user == null)
                    _user = new USER_CL_Ref(ISN_USER).Entity;
                return _user;
            }
        }
        private USER_CL_Entity _user;

        /// <summary>
        /// Пуст ли профиль
        /// </summary>
        protected bool IsEmpty
        {
            get
            {
                if (!_isEmpty.HasValue)
                {
                    // Only identifiers are loaded, because only whether any row exists matters
                    // here.
                    var query = new Query<USER_CERT_PROFILE_Entity>(LoadMode.AllIdentifiers);
                    query.SetCriterion(e => e.ISN_USER, ISN_USER);
                    // The result is cached in _isEmpty, so the search runs at most once for this
                    // instance.
                    _isEmpty = !query.Search().Any();
                }
                return _isEmpty.Value;
            }
        }
        private bool? _isEmpty = null;
        #endregion

        /// <summary>
        /// Действие перед сохранением
        /// </summary>
        public override void BeforeSave()
        {
            ValidateChildKeys(null, Profile, "Основные сведения", "ISN_CERT_PROFILE");
            ValidateValueNotChanged(Profile, "ISN_CERT_PROFILE", "Внутренний код");

            // The user code is required in every state, including deletion, before the
            // state-specific checks run.
            ValidateValueRequired(Profile["ISN_USER"], "Внутренний код пользователя");
            if (!Profile.IsState(E.Deleted))
            {
                ValidateValueNotChanged(Profile, "ISN_USER", "Внутренний код пользователя");
                // A certificate ID is required only for rows that are not being deleted.
                ValidateValueRequired(Profile["ID_CERTIFICATE"], "ID сертификата");
            }

            // Права
            if (Context.VerifyRights)
            {
                // Example: context user 10 editing a profile of user 10 with no stored profiles
                // gives IsOther false and IsEmpty true, so no rights are checked; editing user
                // 12's profile runs all three checks.
                bool IsOther = ContextUser.ISN_LCLASSIF != ISN_USER;
                // IsEmpty is evaluated only for own profiles, so the search is skipped when
                // another user's profile is edited.
                if (IsOther || !IsEmpty)
                {
                    if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
                        throw LogicTrace.Err(IsOther ? "Нет абсолютного права \"Системный технолог\" для редактирования профилей сертификатов другого пользователя." : "Нет абсолютного права \"Системный технолог\" для редактирования своих заполненных профилей сертификатов.");
                    if (!ContextUser.Rights.HasTechRight(TechRight.Users))
                        throw LogicTrace.Err(IsOther ? "Нет доступа к ведению справочника \"Пользователи\" для редактирования профилей сертификатов другого пользователя." : "Нет доступа к ведению справочника \"Пользователи\" для редактирования своих заполненных профилей сертификатов.");
                    // This is the only place that reads User, so the owning user is loaded only
                    // when the first two rights are present.
                    if (!ContextUser.Rights.HasTechRightFor(TechRight.Users, User.TECH_DUE_DEP))
                        throw LogicTrace.Err(IsOther ? "Нет доступа к ведению справочника \"Пользователи\" для данного пользователядля редактирования профилей сертификатов другого пользователя." : "Нет доступа к ведению справочника \"Пользователи\" для данного пользователя для для редактирования своих заполненных профилей сертификатов.");
                }
            }
        }
    }
}
