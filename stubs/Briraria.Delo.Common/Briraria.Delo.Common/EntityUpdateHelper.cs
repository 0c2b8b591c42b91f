// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// building and changing entities before a save: new entities, new children in their owner's
// list (with the owner's key), deleted children and the next order number of a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public static class EntityUpdateHelper
    {
        /// <summary>A new, empty entity (state New); a key of one number gets a temporary value, unless it is the key of an owner the entity extends.</summary>
        public static T CreateEmpty<T>() where T : EntityBase
        {
            var e = ((T)Activator.CreateInstance(typeof(T), true)).WithDeclaredDefaults<T>();
            e.InitDefaults();
            var keys = e.Meta.KeyColumns;
            if (keys.Length == 1 && e.Meta.TryGetSlot(keys[0], out int slot) && e[keys[0]] == null
                && (Nullable.GetUnderlyingType(e.Meta.Types[slot]) ?? e.Meta.Types[slot]) is var t && (t == typeof(long) || t == typeof(int) || t == typeof(decimal))
                && !ExtendsOwner(typeof(T), keys[0]))
                e.SetVal(keys[0], Changes.NextTempISN());
            return e;
        }

        /// <summary>Whether rows of the type extend an owner that lists them: their one key column is a column of that owner.</summary>
        private static bool ExtendsOwner(Type type, string key) =>
            EntitiesFactory.EntityTypes.Any(o => o != type && EntityMetadata.Of(o).ListSlots.Values.Contains(type) && EntityMetadata.Of(o).TryGetSlot(key, out _));

        /// <summary>A new child of type T added to its owner's list, with its owner's key set.</summary>
        public static T AppendChild<T>(EntityBase owner) where T : EntityBase
        {
            var child = CreateEmpty<T>();
            var cols = EntityMetadata.Of(typeof(T)).OwnerColumns(owner.GetType());
            var key = EntityMetadata.Of(typeof(T)).OwnerValues(owner);
            if (cols != null && key != null && key.Length == cols.Length)
                for (int i = 0; i < cols.Length; i++)
                    child.SetVal(cols[i], key[i]);
            // A row that extends its owner (its one key column is a column of the owner) shares the owner's value.
            var childKeys = child.Meta.KeyColumns;
            if (childKeys.Length == 1 && owner.Meta.TryGetSlot(childKeys[0], out _) && owner[childKeys[0]] != null)
                child.SetVal(childKeys[0], owner[childKeys[0]]);
            if (EntityMetadata.Of(typeof(T)).OwnerKind(owner.GetType()) is { Values.Length: 1 } kind && child[kind.Column] == null)
                child.SetVal(kind.Column, kind.Values[0]);
            ListOf(owner, typeof(T)).Add(child);
            return child;
        }

        /// <summary>Marks the children with the given references deleted (added ones are dropped).</summary>
        public static void DeleteChildren<TRef>(EntityBase owner, IEnumerable<TRef> refs) where TRef : EntityBaseRef
        {
            var set = refs.Cast<EntityBaseRef>().ToList();
            foreach (var list in owner.ChildLists(true).ToList())
            {
                foreach (EntityBase child in list.Cast<EntityBase>().ToList())
                {
                    if (!set.Any(r => r == child.Ref))
                        continue;
                    if (child._State == EntityStateEnum.New)
                        list.Remove(child);
                    else
                        child._State = EntityStateEnum.Deleted;
                }
            }
        }

        public static void DeleteChildren<TRef>(EntityBase owner, params TRef[] refs) where TRef : EntityBaseRef =>
            DeleteChildren(owner, (IEnumerable<TRef>)refs);

        /// <summary>The next order number of a list: one more than its largest (1 for none).</summary>
        public static TVal GetOrdernum<T, TVal>(IEnumerable<T> list, Func<T, TVal> number) where T : EntityBase
        {
            long max = 0;
            foreach (var e in list.Where(e => e._State != EntityStateEnum.Deleted))
            {
                TVal v;
                try { v = number(e); }
                catch (NullReferenceException) { continue; } // a number not set yet (a just appended child)
                if (v != null)
                    max = Math.Max(max, Convert.ToInt64(v));
            }
            return (TVal)EntityMetadata.ConvertTo(max + 1, typeof(TVal));
        }

        private static IList ListOf(EntityBase owner, Type childType)
        {
            foreach (var kv in owner.Meta.ListSlots)
                if (kv.Value == childType)
                    return (IList)owner[owner.Meta.Names[kv.Key]];
            throw AppTrace.Err("У {0} нет списка {1}.", owner.GetType().Name, childType.Name);
        }
    }

    public static class StringExtensions
    {
        /// <summary>Whether the text is neither null nor empty.</summary>
        public static bool HasValue(this string s) => !string.IsNullOrEmpty(s);
    }
}
