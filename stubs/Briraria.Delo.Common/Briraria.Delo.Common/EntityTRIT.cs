// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the save rules of an entity (its TRIT). The default save writes the entity and its changed
// children: through the dictionary command X_Entity$Added|Modified|Deleted when one is declared,
// else with a parameterised INSERT, UPDATE or DELETE of the entity's stored columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Briraria.Delo.DB;

namespace Briraria.Delo.Common
{
    public interface IEntityTRIT
    {
        EntityBase Entity { get; }
        EntityBase Original { get; }
    }

    public partial class EntityTRIT : TransactionItem, IEntityTRIT
    {
        public EntityTRIT(EntityBase entity, EntityBase original)
        {
            Entity = entity;
            Original = original;
        }

        /// <summary>The TRIT of an entity: its X_TRIT found by name, else this default one.</summary>
        public static EntityTRIT Create(EntityBase entity, EntityBase original)
        {
            var type = EntitiesFactory.GetTritType(entity.GetType());
            if (type == null)
                return new EntityTRIT(entity, original);
            return (EntityTRIT)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { entity, original }, null);
        }

        public EntityBase Entity { get; }

        public EntityBase Original { get; }

        /// <summary>Every item of the save (TIL): the TRITs and the rules.</summary>
        public TransactionItemList TIL => List;

        public override string OrderKey => GetType().Name + ":" + Changes.SafeRef(Entity);

        public SequenceMap GetSequenceMap() => TIL.SequenceMap;

        /// <summary>Registers a value as a temporary key.</summary>
        protected void RegisterTempId(object value) => GetSequenceMap().RegisterTemp(value);

        /// <summary>The rule of type T given for an entity, or a new one with no settings.</summary>
        public T GetRule<T>(EntityBase entity) where T : SaveRule, new()
        {
            var r = Changes.SafeRef(entity);
            var rule = TIL?.OfType<T>().FirstOrDefault(x => x.ObjectRef != null && x.ObjectRef == r);
            return rule ?? new T { ObjectRef = r };
        }

        /// <summary>An answer worked out before in this save under this key.</summary>
        public bool Known<T>(string key, out T value)
        {
            if (TIL != null && TIL.Answers.TryGetValue(key, out var v))
            {
                value = (T)v;
                return true;
            }
            value = default;
            return false;
        }

        /// <summary>Keeps an answer for the rest of this save and gives it back.</summary>
        public T RegisterAnswer<T>(string key, T value)
        {
            if (TIL != null)
                TIL.Answers[key] = value;
            return value;
        }

        /// <summary>The original state of an entity of this save (or the stored one).</summary>
        public T GetOriginal<T>(EntityBaseRef reference) where T : EntityBase => TIL.Changes.Original<T>(reference);

        /// <summary>The sequence that gives keys to new entities of this TRIT.</summary>
        protected virtual string SequenceName => SequenceOf(Entity.Meta.Table);

        /// <summary>Sequences the code names for a table other than SEQ_&lt;table&gt;.</summary>
        private static readonly Dictionary<string, string> _codeSequences = new(StringComparer.OrdinalIgnoreCase)
        {
            ["DOC_RC"] = "SEQ_DOCPRJ_RC", ["PRJ_RC"] = "SEQ_DOCPRJ_RC", ["REPLY"] = "SEQ_RESOLUTION",
            ["REPEAT_RES"] = "SEQ_RESOLUTION", ["BUF_RULE"] = "SEQ_BUF", ["PRJ_FORUM"] = "SEQ_FORUM",
        };

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> _sequences = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The sequence that gives the keys of a table: the one the code names for it, else the
        /// one its key column defaults to, else SEQ_&lt;table&gt; when the schema has it, else SEQ_CLASSIF.</summary>
        internal static string SequenceOf(string table)
        {
            if (_codeSequences.TryGetValue(table, out var named))
                return named;
            return _sequences.GetOrAdd(table, t =>
            {
                string found = null;
                WorkContext.Current.Head.Query(
                    "SELECT substring(column_default from 'nextval\\(''([^'']+)''') FROM information_schema.columns " +
                    "WHERE table_schema = current_schema() AND table_name = lower(@t) AND column_default LIKE 'nextval(%' " +
                    "UNION ALL SELECT relname::text FROM pg_class WHERE relkind = 'S' AND relname = lower(@s)",
                    new Dictionary<string, object> { ["t"] = t, ["s"] = "SEQ_" + t },
                    (r, n) => { if (r.Read() && !r.IsDBNull(0)) found = r.GetString(0); });
                return found ?? "SEQ_CLASSIF";
            });
        }

        /// <summary>The next value of this TRIT's sequence.</summary>
        public virtual long GetSeq() => WorkContext.Current.Head.GetSeq(SequenceName);

        /// <summary>The entities this TRIT writes: its entity and every changed child, children of a
        /// deleted entity first, children of an added one after it.</summary>
        protected virtual IEnumerable<EntityBase> EntitiesForSave(EntityBase entity)
        {
            var result = new List<EntityBase>();
            Collect(entity, false, result);
            return result;
        }

        /// <summary>The entities this TRIT writes (EntitiesForSave of its entity) as they stand now, with
        /// what the rules have changed during the save.</summary>
        internal IReadOnlyList<EntityBase> EntitiesToSave => EntitiesForSave(Entity).ToList();

        private static void Collect(EntityBase e, bool parentDeleted, List<EntityBase> result)
        {
            if (parentDeleted && e._State != EntityStateEnum.New)
                e._State = EntityStateEnum.Deleted;
            bool deleted = e._State == EntityStateEnum.Deleted;
            if (!deleted && e._State != EntityStateEnum.Unmodified)
                result.Add(e);
            foreach (IList list in e.ChildLists(deleted).ToList())
                foreach (EntityBase child in list.Cast<EntityBase>().ToList())
                    Collect(child, deleted, result);
            if (deleted && !(parentDeleted && e._State == EntityStateEnum.New))
                result.Add(e);
        }

        /// <summary>Gives the entity's temporary key its value from the sequence of its table; the parts
        /// of a key of several columns take the keys given to the entities of the save they name; a row
        /// of the entity's list that extends it (its empty key column is a column of the entity) takes the entity's value.</summary>
        public virtual void FixPrimaryKey(EntityBase entity, SequenceMap map)
        {
            if (entity._State != EntityStateEnum.New)
                return;
            var keys = entity.Meta.KeyColumns;
            foreach (var col in keys)
            {
                var v = entity[col];
                if (v is string due)
                    FixDueSegments(due, map);
                else if (keys.Length == 1 && map.IsTemp(v))
                    entity.SetVal(col, map.GetOrFix(v, () => ReferenceEquals(entity, Entity) ? GetSeq() : WorkContext.Current.Head.GetSeq(SequenceOf(entity.Meta.Table))));
                else if (keys.Length == 1 && v == null && Entity.Meta.ListSlots.Values.Contains(entity.GetType()) && Entity.Meta.TryGetSlot(col, out _))
                    entity.SetVal(col, Entity[col]);
                else if (map.TryGetFixed(v, out var f))
                    entity.SetVal(col, f);
            }
        }

        /// <summary>Replaces the temporary keys of the entities of the save that the entity holds in its
        /// key and reference columns (and the temporary DUE codes it holds).</summary>
        public virtual void FixForeignKeys(EntityBase entity, SequenceMap map)
        {
            foreach (var name in entity.FieldNames.ToList())
            {
                var v = entity[name];
                if (v != null && !(v is IList) && (v is string || entity.Meta.IsReferenceColumn(name)) && map.TryGetFixed(v, out var f))
                    entity.SetVal(name, f);
            }
        }

        public override void Save()
        {
            foreach (var e in EntitiesToSave)
                ExecuteSaveCommand(e);
        }

        /// <summary>Writes one entity: the dictionary's X_Entity$State command, else the default SQL.</summary>
        protected virtual void ExecuteSaveCommand(EntityBase ent)
        {
            string state = ent._State == EntityStateEnum.New ? "Added" : ent._State == EntityStateEnum.Deleted ? "Deleted" : "Modified";
            string name = ent.GetType().Name + "$" + state;
            StampAudit(ent);
            if (CmdDescManager.Find(name) != null)
                WorkContext.Current.Head.Execute(name, CommandArgsFromEntity(ent));
            else
                EntityHelper.DefaultSave(ent);
            EntityHelper.RegisterChanged(Changes.SafeRef(ent));
        }

        /// <summary>Sets who and when created or changed the entity, where it has those columns.</summary>
        private void StampAudit(EntityBase ent)
        {
            var user = WorkContext.Current?.UserID;
            var columns = EntityHelper.TableColumns(ent.Meta.Table);
            var now = DbDateTime.Now;
            if (ent._State == EntityStateEnum.New)
            {
                if (columns.Contains("INS_DATE") && ent["INS_DATE"] == null) ent.SetVal("INS_DATE", now);
                if (columns.Contains("INS_WHO") && ent["INS_WHO"] == null && user != null) ent.SetVal("INS_WHO", user);
            }
            if (ent._State != EntityStateEnum.Deleted)
            {
                if (columns.Contains("UPD_DATE")) ent.SetVal("UPD_DATE", now);
                if (columns.Contains("UPD_WHO") && user != null) ent.SetVal("UPD_WHO", user);
            }
        }

        /// <summary>The arguments of a save command: every value of the entity by its name.</summary>
        public static CmdArguments CommandArgsFromEntity(EntityBase entity)
        {
            var args = new CmdArguments();
            foreach (var name in entity.FieldNames)
            {
                var v = entity[name];
                if (!(v is IList))
                    args[name] = v;
            }
            return args;
        }

        #region Changes

        /// <summary>Whether any of the fields changed: a field of an added entity counts as changed
        /// when it holds a value.</summary>
        public bool IsFieldModified(EntityBase entity, params string[] fields)
        {
            if (entity == null)
                return false;
            if (entity._State == EntityStateEnum.New)
                return fields.Any(f => entity[f] != null);
            return fields.Any(entity.IsDirty);
        }

        /// <summary>Whether any of the fields differs from the original (no original: changed).</summary>
        public bool IsFieldModified(EntityBase entity, EntityBase original, params string[] fields)
        {
            if (entity == null)
                return false;
            if (original == null)
                return true;
            return fields.Any(f => !ValuesEqual(entity[f], original[f]));
        }

        /// <summary>Whether a field other than the given ones changed.</summary>
        public bool IsModifiedExceptFields(EntityBase entity, params string[] except)
        {
            if (entity == null)
                return false;
            if (entity._State == EntityStateEnum.New)
                return true;
            return entity._DirtyFields.Any(f => !except.Contains(f, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>Whether a field other than the given ones differs from the original.</summary>
        public bool IsModifiedExceptFields(EntityBase entity, EntityBase original, params string[] except)
        {
            if (entity == null)
                return false;
            if (original == null)
                return true;
            return entity.FieldNames.Where(f => !except.Contains(f, StringComparer.OrdinalIgnoreCase))
                .Any(f => !ValuesEqual(entity[f], original[f]));
        }

        /// <summary>Whether the entity or one of its loaded children was added, changed or deleted.</summary>
        public bool HasChanges =>
            Entity._State != EntityStateEnum.Unmodified || Entity.Children(true).Any(c => c._State != EntityStateEnum.Unmodified);

        /// <summary>Whether an entity of the list was added, changed or deleted.</summary>
        public bool HasChanged<T>(IEnumerable<T> list) where T : EntityBase =>
            list != null && list.Any(e => e._State != EntityStateEnum.Unmodified);

        internal static bool ValuesEqual(object a, object b)
        {
            if (a is IList || b is IList)
                return true;
            if (a == null || b == null)
                return a == null && b == null;
            return EntityMetadata.KeyText(a) == EntityMetadata.KeyText(b);
        }

        #endregion

        #region Checks

        /// <summary>The words that name the section (реквизит) of a field in a message.</summary>
        public static string VRekvizite(string section) =>
            string.IsNullOrEmpty(section) ? string.Empty : $" в реквизите \"{section}\"";

        /// <summary>Refuses an empty value: null, an empty text, a list without rows (deleted ones aside), or one of <paramref name="emptyValues"/>.</summary>
        public static void ValidateValueRequired(object value, string name, string section = null, params object[] emptyValues)
        {
            bool empty = value == null || (value is string s && s.Length == 0)
                || (value is IEnumerable<EntityBase> rows ? !rows.Any(r => r._State != EntityStateEnum.Deleted)
                    : emptyValues != null && emptyValues.Any(e => ValuesEqual(e, value)));
            if (empty)
                throw LogicTrace.Err("Не заполнено поле \"" + name + "\"" + VRekvizite(section) + ".");
        }

        /// <summary>Refuses an empty value, as above, where <paramref name="required"/> holds.</summary>
        public static void ValidateValueRequired(object value, string name, string section, bool required, params object[] emptyValues)
        {
            if (required)
                ValidateValueRequired(value, name, section, emptyValues);
        }

        /// <summary>Refuses a value that is not one of <paramref name="allowed"/> (null passes).</summary>
        public static void ValidateValueEnum(object value, string name, string section, params object[] allowed)
        {
            if (value == null)
                return;
            if (allowed == null || !allowed.Any(a => ValuesEqual(a, value)))
                throw LogicTrace.Err("Неверное значение поля \"" + name + "\"" + VRekvizite(section) + ".");
        }

        /// <summary>Refuses a value that is set.</summary>
        public static void ValidateValueIsEmpty(object value, string name, string section = null)
        {
            if (value != null && !(value is string s && s.Length == 0))
                throw LogicTrace.Err("Поле \"" + name + "\"" + VRekvizite(section) + " должно быть пустым.");
        }

        /// <summary>Refuses a change of the field of an existing entity.</summary>
        public void ValidateValueNotChanged(EntityBase entity, string field, string name, string section = null)
        {
            if (entity == null || entity._State != EntityStateEnum.Modified)
                return;
            var original = entity == Entity ? Original : null;
            bool changed = original != null ? !ValuesEqual(entity[field], original[field]) : entity.IsDirty(field);
            if (changed)
                throw LogicTrace.Err("Нельзя изменять значение поля \"" + name + "\"" + VRekvizite(section) + ".");
        }

        /// <summary>Checks a child's key (set) and its reference to the parent (equal to the parent's key;
        /// an added child that has none takes the parent's).</summary>
        public void ValidateChildKeys(EntityBase parent, EntityBase child, string section, string keyField, string parentField = null)
        {
            if (child == null || child._State == EntityStateEnum.Deleted)
                return;
            if (keyField != null)
                ValidateValueRequired(child[keyField], "Внутренний код", section);
            if (parent != null && parentField != null)
            {
                var parentKey = Changes.SafeRef(parent)?.KeyValues.FirstOrDefault();
                if (child[parentField] == null && child._State == EntityStateEnum.New)
                    child.SetVal(parentField, parentKey);
                if (!ValuesEqual(child[parentField], parentKey))
                    throw LogicTrace.Err("Неверное значение поля \"" + parentField + "\"" + VRekvizite(section) + ": запись принадлежит другому объекту.");
            }
        }

        #endregion

        #region Defaults and order numbers

        /// <summary>Sets a field that has no value.</summary>
        public static void SetDefaultVal(EntityBase entity, string field, object value)
        {
            if (entity != null && entity[field] == null)
                entity.SetVal(field, value);
        }

        /// <summary>Runs <paramref name="set"/> on an entity whose field has no value.</summary>
        public static void SetDefaultVal<T>(T entity, string field, Action<T> set) where T : EntityBase
        {
            if (entity != null && entity[field] == null)
                set(entity);
        }

        /// <summary>Gives the entities of the list without an order number the number 1.</summary>
        public static void AdjustOrdernumNull<T>(IEnumerable<T> list, string field) where T : EntityBase
        {
            foreach (var e in list.Where(e => e._State != EntityStateEnum.Deleted && e[field] == null))
                e.SetVal(field, 1);
        }

        /// <summary>Numbers the entities of the list 1, 2, … in the order of their numbers.</summary>
        public static void AdjustOrdernum1<T>(IEnumerable<T> list, string field) where T : EntityBase => AdjustOrdernum(list, field, 1);

        /// <summary>Numbers the entities of the list from <paramref name="first"/> in the order of their numbers.</summary>
        public static void AdjustOrdernum<T>(IEnumerable<T> list, string field, int first = 1) where T : EntityBase
        {
            int n = first;
            foreach (var e in list.Where(e => e._State != EntityStateEnum.Deleted)
                         .Select((e, i) => (e, i)).OrderBy(p => Convert.ToInt64(p.e[field] ?? long.MaxValue)).ThenBy(p => p.i).Select(p => p.e).ToList())
            {
                if (Convert.ToInt64(e[field] ?? 0L) != n)
                    e.SetVal(field, n);
                n++;
            }
        }

        public static DateTime? TruncateTimeToSeconds(DateTime? value) => DbDateTime.TruncateToSec(value);

        #endregion
    }
}
