/*
 * Extends WorkContext with private fields that hold a user entity and a view context entity.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
    class WorkContextDelo : WorkContext
    {
        #region Пользователь

        private USER_CL_Entity _User;

        #endregion

        #region ViewContext

        private Update.Context_Entity _ViewContext;

        #endregion
    }
}
