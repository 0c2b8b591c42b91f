/*
 * Creates and deletes OBJ_TEMPLATE records for the current user, recording each change in the
 * helper's Changes set. A new record gets a temporary ISN, the user's ISN_LCLASSIF as owner and
 * category "w_item".
 */
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers;

public class OBJ_TEMPLATE_Helper : TypedHelper<OBJ_TEMPLATE_Entity>
{
    public static IEntityHelper CreateHelper(OBJ_TEMPLATE_Entity entity, RequestContextBase context)
    {
        return new OBJ_TEMPLATE_Helper() { Context = context, Entity = entity };
    }

    public OBJ_TEMPLATE_Entity ObjTemplate
    {
        get { return Entity; }
        set { Entity = value; }
    }

    public override bool BeforeSave()
    {
        return true;
    }

    /// <summary>
    /// Replaces the helper's current Entity with the new record, so later helper calls act on it.
    /// </summary>
    public OBJ_TEMPLATE_Entity Create()
    {
        Entity = EntityUpdateHelper.CreateEmpty<OBJ_TEMPLATE_Entity>();
        Entity.ISN_OBJ_TEMPLATE = Changes.CreateTempISN();
        Entity.ISN_USER = User.ISN_LCLASSIF;
        Entity.CATEGORY = "w_item";
        Changes.Put(Entity);
        return Entity;
    }

    /// <summary>
    /// Only sets the state to Deleted and puts the record into Changes; it is not removed from any
    /// collection here.
    /// </summary>
    public void Delete<T>(T r) where T : OBJ_TEMPLATE_Entity
    {
        r._State = EntityStateEnum.Deleted;
        Changes.Put(r);
    }
}
