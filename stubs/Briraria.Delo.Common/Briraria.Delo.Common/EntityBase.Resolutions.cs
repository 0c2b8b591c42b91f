// Replacement for the framework library Briraria.Delo.Common (not served by any registry): an
// entity finds an item of one of its lists, and names the list of its owner that holds it; a new
// entity starts with the constant defaults of its table's columns, and with the default of each
// value its Fld enum declares not nullable ([DataType(typeof(long), false)]), as the rules that
// test such a value against 0 expect.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>The first item of <paramref name="list"/> that matches, or null.</summary>
        public T Get<T>(IEnumerable<T> list, Func<T, bool> match) where T : EntityBase =>
            list?.FirstOrDefault(match);

        /// <summary>Gives each empty value the constant default of its column in the database, and each
        /// declared not-nullable value slot its type's default (0, false, …), unmarked.</summary>
        internal T WithDeclaredDefaults<T>() where T : EntityBase
        {
            if (WorkContext.Current != null && Meta.Table != null)
            {
                var defaults = EntityHelper.ColumnDefaults(Meta.Table);
                foreach (var slot in Meta.ValueSlots)
                    if ((_values[slot] == null || _unset != null && _unset.Contains(slot)) && defaults.TryGetValue(Meta.Names[slot], out var value))
                    {
                        _values[slot] = EntityMetadata.ConvertTo(value, Meta.Types[slot]);
                        _unset?.Remove(slot);
                    }
            }
            foreach (var slot in Meta.DeclaredValueSlots)
                if (_values[slot] == null)
                    _values[slot] = Activator.CreateInstance(Meta.Types[slot]);
            return (T)this;
        }

        /// <summary>The property of the owner whose list holds this entity (X_List of an X_Entity).</summary>
        public EntityPropertyMeta Parent => new EntityPropertyMeta(Meta.Table + "_List");
    }
}
