// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// description of one property of an entity, by name; its caption is the name of the property
// (no captions are stored with the entities here), used in the messages of the rules.
using System;

namespace Briraria.Delo.Common
{
    public sealed partial class EntityMetadata
    {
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
