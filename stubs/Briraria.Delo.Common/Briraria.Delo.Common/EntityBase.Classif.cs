// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the members of an entity that the classifier rules call.
namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>A new child of type T added to this entity's list, with this entity's key set.</summary>
        public T AppendChild<T>() where T : EntityBase => EntityUpdateHelper.AppendChild<T>(this);

        /// <summary>Whether the other entity is this one: the same object or the same reference.</summary>
        public bool SameAs(EntityBase other) =>
            other != null && (ReferenceEquals(this, other) || (GetType() == other.GetType() && Changes.SafeRef(this) != null && Changes.SafeRef(this) == Changes.SafeRef(other)));
    }
}
