// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// entities proposed for saving in a change set, as the web service operations look them up.
using System.Collections.Generic;

namespace Briraria.Delo.Common
{
    public partial class Changes
    {
        /// <summary>The entities put into the set for saving (their children are reached through them).</summary>
        public IEnumerable<EntityBase> Proposed => _entities;
    }
}
