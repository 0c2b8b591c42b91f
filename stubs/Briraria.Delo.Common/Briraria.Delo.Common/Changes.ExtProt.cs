// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// what the audit protocol reads of a change set.
using System;
using System.Collections.Generic;

namespace Briraria.Delo.Common
{
    public partial class Changes
    {
        /// <summary>The entities proposed for saving (those put into the set).</summary>
        public IEnumerable<EntityBase> Proposed => _entities;
    }
}
