/*
 * Pairs an entity with its original and hands both to Delo96ApiTRIT, adding nothing else.
 */
using System.Linq.Expressions;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    internal class GD_PROT_QUEUE_ITEM_TRIT : Delo96ApiTRIT
    {
        public GD_PROT_QUEUE_ITEM_TRIT(GD_PROT_QUEUE_ITEM_Entity entity, GD_PROT_QUEUE_ITEM_Entity original) : base(entity, original)
        {
        }
    }
}
