// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// makes entities of one type from the rows of a command, as if loaded from their table.
using System;
using System.Collections.Generic;
using System.Data.Common;
using Briraria.Delo.Common;

namespace Briraria.Delo.Entities
{
    public class DfaFillHelper
    {
        private readonly List<EntityBase> _result;
        private readonly Type _type;

        public DfaFillHelper(List<EntityBase> result, Type entityType, string cmdName = null)
        {
            _result = result;
            _type = entityType;
        }

        public void TakeResult(DbDataReader reader, string[] names)
        {
            while (reader.Read())
                _result.Add(EntityHelper.FromRow(_type, reader, names));
        }
    }
}
