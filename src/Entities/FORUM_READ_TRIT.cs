/*
 * Save hook for FORUM_READ entities: BeforeSave only passes to the base EntityTRIT and adds no
 * rules.
 */
using System.Linq.Expressions;

using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
  public class FORUM_READ_TRIT : EntityTRIT
  {
    public FORUM_READ_TRIT(FORUM_READ_Entity entity, FORUM_READ_Entity original)
      : base(entity, original)
    { }

    public override void BeforeSave()
    {
      base.BeforeSave();
    }
  }
}
