// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the members of the save rules (TRIT) that the users' rules call.
using System;
using System.Linq;

namespace Briraria.Delo.Common
{
    public partial class EntityTRIT
    {
        /// <summary>Adjusts a saved entity before it goes back to the caller (after the save, before
        /// its state is accepted). The default changes nothing.</summary>
        public virtual void FixOutput(EntityBase entity, SequenceMap map)
        {
        }

        /// <summary>Checks a child's key and its two references to a parent of a two-part key: the
        /// child's fields must equal the parent's key values in order (an empty one takes the
        /// parent's value).</summary>
        public void ValidateChildKeys(EntityBase parent, EntityBase child, string section, string keyField, string parentField, string parentField2)
        {
            if (child == null || child._State == EntityStateEnum.Deleted)
                return;
            if (keyField != null)
                ValidateValueRequired(child[keyField], "Внутренний код", section);
            if (parent == null)
                return;
            var keys = Changes.SafeRef(parent)?.KeyValues.ToArray() ?? Array.Empty<object>();
            var fields = new[] { parentField, parentField2 };
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i] == null)
                    continue;
                if (child[fields[i]] == null && i < keys.Length)
                    child.SetVal(fields[i], keys[i]);
                if (i >= keys.Length || !ValuesEqual(child[fields[i]], keys[i]))
                    throw LogicTrace.Err("Неверное значение поля \"" + fields[i] + "\"" + VRekvizite(section) + ": запись принадлежит другому объекту.");
            }
        }

        /// <summary>Refuses a change of the field against the given original.</summary>
        public void ValidateValueNotChanged(EntityBase entity, EntityBase original, string field, string name, string section = null)
        {
            if (entity == null || original == null || entity._State != EntityStateEnum.Modified)
                return;
            if (!ValuesEqual(entity[field], original[field]))
                throw LogicTrace.Err("Нельзя изменять значение поля \"" + name + "\"" + VRekvizite(section) + ".");
        }

        /// <summary>Whether the entity or one of its loaded children was added, changed or deleted.</summary>
        public bool HasChanged(EntityBase entity) =>
            entity != null && (entity._State != EntityStateEnum.Unmodified || entity.Children(true).Any(c => c._State != EntityStateEnum.Unmodified));
    }
}
