// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// description of one property of an entity, by name; its caption is the name of the property
// (no captions are stored with the entities here), used in the messages of the rules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Briraria.Delo.Common
{
    public sealed partial class EntityMetadata
    {
        private int[] _declaredValueSlots;

        /// <summary>Slots whose Fld member declares a value type that is not nullable (DataType(type, false)).</summary>
        internal IReadOnlyList<int> DeclaredValueSlots => _declaredValueSlots ??= FindDeclaredValueSlots();

        private int[] FindDeclaredValueSlots()
        {
            var result = new List<int>();
            for (var t = Type; t != null && t != typeof(object); t = t.BaseType)
            {
                var fld = t.GetNestedType("Fld", BindingFlags.NonPublic | BindingFlags.Public);
                if (fld == null || !fld.IsEnum)
                    continue;
                foreach (var f in fld.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var dt = f.GetCustomAttribute<DataTypeAttribute>();
                    int slot = Convert.ToInt32(f.GetRawConstantValue(), CultureInfo.InvariantCulture);
                    if (dt != null && !dt.Nullable && dt.Type.IsValueType && slot < SlotCount && Types[slot] == dt.Type)
                        result.Add(slot);
                }
            }
            return result.Distinct().ToArray();
        }

        /// <summary>The property of the given name (a slot or a child list).</summary>
        public EntityPropertyMeta this[string name]
        {
            get
            {
                if (TryGetSlot(name, out int slot))
                    return new EntityPropertyMeta(Names[slot]);
                throw new ArgumentException("No property " + name + " in " + Type.Name, nameof(name));
            }
        }
    }

    /// <summary>One property of an entity: its name and caption.</summary>
    public sealed class EntityPropertyMeta
    {
        public EntityPropertyMeta(string name) { Name = name; }

        public string Name { get; }

        public string Caption => Name;
    }
}
