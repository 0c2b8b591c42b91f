// Replacement for the framework library Briraria.Delo.Model (not served by any registry): a
// helper finds in its own entity the child that matches a given child (same type and key), e.g.
// the stored twin of a changed visa.
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo.Model
{
    public partial class TypedHelper<T>
    {
        /// <summary>The child of the helper's entity with the key of <paramref name="child"/>, or null.</summary>
        public TChild FindChild<TChild>(EntityBase child) where TChild : EntityBase
        {
            if (Entity == null || child == null)
                return null;
            var key = child.Ref;
            return Entity.Children<TChild>(false, true).FirstOrDefault(c => key.Equals(c.Ref))
                ?? Entity.Children<TChild>(true, false).FirstOrDefault(c => key.Equals(c.Ref));
        }
    }
}
