/*
 * Save hook for FORUM_THEME entities: BeforeSave only passes to the base EntityTRIT and adds no
 * checks of its own.
 */
using System.Linq.Expressions;

using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
  public class FORUM_THEME_TRIT : EntityTRIT
  {
    public FORUM_THEME_TRIT(FORUM_THEME_Entity entity, FORUM_THEME_Entity original)
      : base(entity, original)
    { }

    public override void BeforeSave()
    {
      base.BeforeSave();
    }
  }
}
