/*
 * Save hook for forum messages: beyond base handling, after a message is created or deleted, its
 * FORUM_THEME reference is registered as changed with EntityHelper.
 */
using System.Linq.Expressions;

using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
  public class FORUM_MSG_TRIT : EntityTRIT
  {
    public FORUM_MSG_TRIT(FORUM_MSG_Entity entity, FORUM_MSG_Entity original)
      : base(entity, original)
    { }

    private FORUM_MSG_Entity Discussion { get { return (FORUM_MSG_Entity)Entity; } }

    public override void BeforeSave()
    {
      base.BeforeSave();
    }

    public override void AfterSave()
    {
      base.AfterSave();

      if (Discussion.IsState(EntityStateEnum.Created, EntityStateEnum.Deleted))
        EntityHelper.RegisterChanged(Discussion.FORUM_THEME_Ref);
    }
  }
}
