// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// what the audit protocol reads of a change set, and the records a committed save writes.
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.ExtProt;

namespace Briraria.Delo.Common
{
    public partial class Changes
    {
        /// <summary>The entities proposed for saving (those put into the set).</summary>
        public IEnumerable<EntityBase> Proposed => _entities;

        /// <summary>The audit records of a committed save, made by the registered builders while the
        /// states still tell what was saved; null when no protocol is kept or no entity of the set
        /// is recorded by itself.</summary>
        private ExtProtBuffer ExtProtOfSave(RequestContextBase context)
        {
            if (context.ExtProt == null || !_entities.Any(e => ExtProtBuffer.NeedProtRender(e) == true))
                return null;
            var buffer = new ExtProtBuffer();
            buffer.Add(this);
            return buffer;
        }
    }
}
