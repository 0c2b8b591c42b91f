/*
 * Base for this API's TRIT classes; it lazily reads the context user, that user's rights and the
 * CB_FUNCTIONS system option once per instance and keeps them for later calls.
 */
using Briraria.Delo.Common;
using EntityUtils = Briraria.Delo.Common.EntityHelper;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities;
public class Delo96ApiTRIT : EntityTRIT
{
    public Delo96ApiTRIT(EntityBase entity, EntityBase original) : base(entity, original)
    {
    }

    #region = HELPERS =

    /// <summary>
    /// Cached on first use, so repeated rights checks within one save query the context only once.
    /// </summary>
    private USER_CL_Entity _contextUser;
    protected USER_CL_Entity ContextUser
    {
        get
        {
            if (_contextUser == null)
                _contextUser = Context.User();
            return _contextUser;
        }
    }

    private USER_Rights_Helper _contextUserRights;
    protected USER_Rights_Helper ContextUserRights
    {
        get
        {
            if (_contextUserRights == null)
                _contextUserRights = this.ContextUser.Rights;
            return _contextUserRights;
        }
    }

    /// <summary>
    /// Nullable so that a false option value is also cached; null means the option has not been
    /// read yet.
    /// </summary>
    private Boolean? _cbFunctions;
    protected Boolean CBFunctions
    {
        get
        {
            if (_cbFunctions == null)
                _cbFunctions = Context.SYS_PARAMS().IsOptionAvailable("CB_FUNCTIONS");
            return _cbFunctions.Value;
        }
    }
    #endregion

    /// <summary>
    /// Holds the values 0 and 1, for checks on two-valued flag fields.
    /// </summary>
    protected static readonly Object[] FLAG01 = { 0, 1 };

}
