using System;
using System.Xml.Serialization;
using Briraria.Delo96.Api;
using Briraria.Delo96.Api.Update;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo.Common
{
    /// <summary>
    /// Расширение функциональности RequestContextBase
    /// </summary>
    public static class RequestContextBaseExtender
    {
        /// <summary>
        /// Выдаем контекст представления данных (параметры домашней карточки)
        /// </summary>
        public static Context_Entity ViewContext(this RequestContextBase ctx)
        {
            // The cast gives null for other context types and the next line would then fail, so
            // these helpers expect a WorkContext.
            WorkContext wContext = ctx as WorkContext;

            var doc_rcContext = wContext.Get<DOC_RCSaveContext>();
            // The home card parameters are built on the first read and stored in the save context,
            // so later calls return the same object.
            if (doc_rcContext.Params == null)
            {
                doc_rcContext.Params = new Context_Entity();
                doc_rcContext.Params.SetHomeCard();
            }
            return doc_rcContext.Params;
        }

        /// <summary>
        /// Получить "текущего" пользователя (из WorkContext)
        /// </summary>
        public static USER_CL_Entity User(this RequestContextBase ctx)
        {
            WorkContext wContext = ctx as WorkContext;
            if (wContext.UserID != null)
            {
                // UserID is converted to a long; with no user id the result is null.
                return EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(Convert.ToInt64(wContext.UserID)));
            }
            return null;
        }

        /// <summary>
        /// Системные параметры
        /// </summary>
        public static SYS_PARMS_Entity SYS_PARAMS(this RequestContextBase ctx)
        {
            WorkContext wContext = ctx as WorkContext;
            return wContext.Get<SysContext>().SYS_PARMS;
        }

        /// <summary>
        /// Признак использования пользовательских параметров
        /// </summary>
        public static void UseUserParams(this RequestContextBase ctx, bool value)
        {
            // The key starts with a space; the setter and getter must use exactly the same string.
            ctx.SetParam(" UseUserParams", value);
        }

        /// <summary>
        /// Признак использования пользовательских параметров
        /// </summary>
        public static bool UseUserParams(this RequestContextBase ctx)
        {
            return ctx.GetParam<bool>(" UseUserParams");
        }


        /// <summary>
        /// Признак необходимости в проверке обязательных полей 
        /// </summary>
        public static void ValidateMandatoryRules(this RequestContextBase ctx, bool value)
        {
            // The key starts with a space; the setter and getter must use exactly the same string.
            ctx.SetParam(" ValidateMandatoryRules", value);
        }

        /// <summary>
        /// Признак необходимости в проверке обязательных полей
        /// </summary>
        public static bool ValidateMandatoryRules(this RequestContextBase ctx)
        {
            return ctx.GetParam<bool>(" ValidateMandatoryRules");
        }
    }
}
