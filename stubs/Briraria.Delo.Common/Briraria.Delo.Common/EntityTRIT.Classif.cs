// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the members of the save rules (TRIT) that the classifier rules call.
using System;
using System.Linq;

namespace Briraria.Delo.Common
{
    public partial class EntityTRIT
    {
        /// <summary>Gives the temporary ISNs a DUE key is built on ("0.-5.") their sequence values,
        /// so that the DUE can be rebuilt from them.</summary>
        private void FixDueSegments(string due, SequenceMap map)
        {
            if (!due.EndsWith(".") || !map.IsTemp(due))
                return;
            foreach (var part in due.Split('.', StringSplitOptions.RemoveEmptyEntries))
                if (part.StartsWith("-") && long.TryParse(part, out long temp))
                    map.GetOrFix(temp, () => GetSeq());
        }

        /// <summary>Sets a field that has no value; with <paramref name="force"/> also one whose value
        /// this save does not give (a stored one), so that a value given is kept.</summary>
        public static void SetDefaultVal(EntityBase entity, string field, object value, bool force)
        {
            if (entity != null && (entity[field] == null || force && !entity.IsDirty(field)))
                entity.SetVal(field, value);
        }

        /// <summary>Sets a field of an entity of type T that has no value (with <paramref name="force"/>: also one this save does not give).</summary>
        public static void SetDefaultVal<T>(T entity, string field, object value, bool force = false) where T : EntityBase =>
            SetDefaultVal((EntityBase)entity, field, value, force);

        /// <summary>Runs <paramref name="set"/> on an entity whose field has no value; with
        /// <paramref name="force"/> runs it in any case.</summary>
        public static void SetDefaultVal<T>(T entity, string field, Action<T> set, bool force) where T : EntityBase
        {
            if (entity != null && (force || entity[field] == null))
                set(entity);
        }

        /// <summary>Checks a child's key column <paramref name="isnCol"/> (set) and its columns
        /// <paramref name="parentCols"/> that refer to the parent (equal to the parent's key, in order;
        /// an added child that has none takes the parent's).</summary>
        public void ValidateChildKeys<T>(EntityBase parent, T child, string section, string isnCol = null, params string[] parentCols) where T : EntityBase
        {
            if (child == null || child._State == EntityStateEnum.Deleted)
                return;
            if (isnCol != null)
                ValidateValueRequired(child[isnCol], "Внутренний код", section);
            if (parent == null || parentCols == null)
                return;
            var parentKey = Changes.SafeRef(parent)?.KeyValues ?? Array.Empty<object>();
            for (int i = 0; i < parentCols.Length; i++)
            {
                object expected = i < parentKey.Length ? parentKey[i]
                    : parent.FieldNames.Contains(parentCols[i], StringComparer.OrdinalIgnoreCase) ? parent[parentCols[i]] : null;
                if (child[parentCols[i]] == null && child._State == EntityStateEnum.New)
                    child.SetVal(parentCols[i], expected);
                if (!ValuesEqual(child[parentCols[i]], expected))
                    throw LogicTrace.Err("Неверное значение поля \"" + parentCols[i] + "\"" + VRekvizite(section) + ": запись принадлежит другому объекту.");
            }
        }

        /// <summary>Refuses a value for which <paramref name="isValid"/> is false.</summary>
        public static void ValidateValue(object value, string name, string section, Func<object, bool> isValid)
        {
            if (isValid != null && !isValid(value))
                throw LogicTrace.Err("Неверное значение поля \"" + name + "\"" + VRekvizite(section) + ".");
        }

        /// <summary>Refuses a date that holds a time of day.</summary>
        public static void ValidateDateHasNoTimeInfo(DateTime? value, string name, string section = null)
        {
            if (value.HasValue && value.Value.TimeOfDay != TimeSpan.Zero)
                throw LogicTrace.Err("Поле \"" + name + "\"" + VRekvizite(section) + " не должно содержать времени.");
        }
    }
}
