// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the attributes that entity classes put on themselves and on their Fld slots. EntityMetadata
// reads them when it lays out an entity type.
using System;

namespace Briraria.Delo.Common
{
    /// <summary>Type of a slot and whether it may hold null.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DataTypeAttribute : Attribute
    {
        public DataTypeAttribute(Type type, bool nullable) { Type = type; Nullable = nullable; }
        public Type Type { get; }
        public bool Nullable { get; }
        /// <summary>For a child list: the type of its items.</summary>
        public Type LinkedEntity { get; set; }
        /// <summary>For a child list: the item's column that holds the owner's key.</summary>
        public string LinkProperty { get; set; }
        /// <summary>For a child list: the owner's column whose value the items hold.</summary>
        public string LinkColumn { get; set; }
    }

    /// <summary>Marks the slot layout of an entity whose fields load on demand.</summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class)]
    public sealed class LazyLoadableAttribute : Attribute
    {
        public LazyLoadableAttribute(Type entityType) { EntityType = entityType; }
        public Type EntityType { get; }
    }

    /// <summary>The table of an entity, or that a class is a reference only.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EntityMetaAttribute : Attribute
    {
        public string Table { get; set; }
        public bool RefOnly { get; set; }
    }

    /// <summary>Names the static class that describes the stored table of an entity.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StaticClassAttribute : Attribute
    {
        public StaticClassAttribute(Type staticClass) { StaticClass = staticClass; }
        public Type StaticClass { get; }
    }

    /// <summary>Marks a save-rule property that is kept with the rule.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class StoragePropertyAttribute : Attribute
    {
    }

    public enum SourceTypes
    {
        /// <summary>A column of the entity's table.</summary>
        Direct,
        /// <summary>Not a column: a child list or a computed value.</summary>
        NotStored,
        /// <summary>The column <see cref="EntityPropertyAttribute.SubstituteFieldName"/> also
        /// stands under the property name <see cref="EntityPropertyAttribute.Name"/>.</summary>
        Substitute,
    }

    [Flags]
    public enum EntityPropertyFlags
    {
        None = 0,
        Key = 1,
        Nullable = 2,
        DataLazy = 4,
        Required = 8,
        Index = 16,
        F4SearchKey = 32,
    }

    public enum RefKinds
    {
        None,
        Single,
        List,
    }

    /// <summary>Describes one Fld slot: its name, where its value comes from and its flags.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EntityPropertyAttribute : Attribute
    {
        public string Name { get; set; }
        public SourceTypes SourceType { get; set; }
        public EntityPropertyFlags Flags { get; set; }
        public bool UsingForCompare { get; set; } = true;
        public Type RefType { get; set; }
        public RefKinds RefKinds { get; set; }
        public string SubstituteFieldName { get; set; }
    }
}
