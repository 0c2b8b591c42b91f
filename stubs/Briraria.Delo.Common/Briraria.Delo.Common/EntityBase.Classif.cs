// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the members of an entity that the classifier rules call.
using System;
using System.Linq;

namespace Briraria.Delo.Common
{
    public abstract partial class EntityBase
    {
        /// <summary>A new child of type T added to this entity's list, with this entity's key set;
        /// inside a save its own numeric key gets a temporary ISN of that save.</summary>
        public T AppendChild<T>() where T : EntityBase
        {
            var child = EntityUpdateHelper.AppendChild<T>(this);
            var changes = WorkContext.Current?.Changes;
            if (changes != null)
            {
                var meta = child.Meta;
                var ownerCols = meta.OwnerColumns(GetType()) ?? Array.Empty<string>();
                foreach (var col in meta.KeyColumns.Except(ownerCols))
                {
                    int slot = Array.IndexOf(meta.Names, col);
                    var type = slot < 0 ? null : Nullable.GetUnderlyingType(meta.Types[slot]) ?? meta.Types[slot];
                    if (type == typeof(long) && Convert.ToInt64(child[col] ?? 0L) == 0)
                        child.SetVal(col, changes.CreateTempISN());
                }
            }
            return child;
        }

        /// <summary>Whether the other entity is this one: the same object or the same reference.</summary>
        public bool SameAs(EntityBase other) =>
            other != null && (ReferenceEquals(this, other) || (GetType() == other.GetType() && Changes.SafeRef(this) != null && Changes.SafeRef(this) == Changes.SafeRef(other)));
    }
}
