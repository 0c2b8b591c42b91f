/*
 * Save hook for FORUM_DUE entities: BeforeSave only passes to the base EntityTRIT and adds no
 * rules.
 */
using System.Linq.Expressions;

using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
  public class FORUM_DUE_TRIT : EntityTRIT
  {
    public FORUM_DUE_TRIT(FORUM_DUE_Entity entity, FORUM_DUE_Entity original)
      : base(entity, original)
    { }

    public override void BeforeSave()
    {
      base.BeforeSave();
    }
  }
}
