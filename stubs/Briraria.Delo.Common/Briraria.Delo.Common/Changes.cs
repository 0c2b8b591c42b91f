// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// a change set and its save. Changes keeps the entities put into it (with their changed
// children) and the save rules that go with them; Save runs, in one transaction, the save rule
// (TRIT) of each entity: BeforeSave, keys (temporary ISNs become sequence values), Save,
// AfterSave; then commits, writes the audit records, runs AfterCommit and the post-change
// actions. Any failure rolls the whole set back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    /// <summary>A step of a save: a TRIT or a save rule.</summary>
    public abstract class TransactionItem
    {
        internal TransactionItemList List { get; set; }

        /// <summary>The context of the request that saves.</summary>
        public RequestContextBase Context => WorkContext.Current;

        /// <summary>Items run in the order of this key.</summary>
        public virtual string OrderKey => GetType().Name;

        public virtual void BeforeSave() { }

        public virtual void Save() { }

        public virtual void AfterSave() { }

        /// <summary>What to do once the transaction has committed (null: nothing).</summary>
        public virtual EventHandler AfterCommit => null;
    }

    /// <summary>A rule given with a change set for one object (ObjectRef): how its save goes.</summary>
    [Serializable]
    public class SaveRule : TransactionItem
    {
        public EntityBaseRef ObjectRef { get; set; }
    }

    /// <summary>The items of a save (TIL): the TRITs, the rules and the key map.</summary>
    public class TransactionItemList : IEnumerable<TransactionItem>
    {
        private readonly List<TransactionItem> _items = new();

        public TransactionItemList(Changes changes) { Changes = changes; }

        public Changes Changes { get; }

        public SequenceMap SequenceMap => Changes.SequenceMap;

        /// <summary>Answers the items worked out, shared by every item of the save.</summary>
        internal Dictionary<string, object> Answers { get; } = new();

        internal void Add(TransactionItem item)
        {
            item.List = this;
            _items.Add(item);
        }

        /// <summary>The entity of the save with this reference (at any level), or null.</summary>
        public T GetEntity<T>(EntityBaseRef reference) where T : EntityBase =>
            reference == null ? null : Changes.GetMerged<T>(reference);

        public IEnumerator<TransactionItem> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Changes
    {
        private readonly List<EntityBase> _entities = new();
        private readonly List<SaveRule> _rules = new();
        private readonly Dictionary<EntityBaseRef, EntityBase> _originals = new();
        private static long _lastTemp = -1000000; // temporary keys stay clear of the small negative codes a field holds (USERTYPE -1, owner -99); one counter for every set and every new entity

        public SequenceMap SequenceMap { get; } = new SequenceMap();

        /// <summary>The entities put for saving.</summary>
        public IReadOnlyList<EntityBase> Entities => _entities;

        public IReadOnlyList<SaveRule> Rules => _rules;

        /// <summary>Puts an entity (with its changed children) into the set; an entity of the
        /// same reference already in the set is replaced.</summary>
        public void Put(EntityBase entity)
        {
            if (entity == null)
                return;
            int i = _entities.FindIndex(e => ReferenceEquals(e, entity) || (e.GetType() == entity.GetType() && SafeRef(e) != null && SafeRef(e) == SafeRef(entity)));
            if (i >= 0)
                _entities[i] = entity;
            else
                _entities.Add(entity);
        }

        public void Put(SaveRule rule)
        {
            if (rule != null)
                _rules.Add(rule);
        }

        public void Remove(EntityBase entity) => _entities.RemoveAll(e => ReferenceEquals(e, entity));

        /// <summary>Keeps the state of an entity before the caller changes it, as its original.</summary>
        public void StartEdit(EntityBase entity)
        {
            var r = SafeRef(entity);
            if (r != null && !_originals.ContainsKey(r))
                _originals[r] = (EntityBase)entity.Clone();
        }

        /// <summary>The original (stored) state of an entity of the set: the one kept by
        /// StartEdit, else the one in the database.</summary>
        public T Original<T>(EntityBaseRef reference) where T : EntityBase
        {
            if (reference == null)
                return null;
            if (_originals.TryGetValue(reference, out var o))
                return o as T;
            if (SequenceMap.IsTemp(reference.KeyValues.FirstOrDefault()) && GetMerged<EntityBase>(reference)?._State is null or EntityStateEnum.New)
                return null;
            var loaded = EntityHelper.LoadForEdit<EntityBase>(reference);
            _originals[reference] = loaded;
            return loaded as T;
        }

        public EntityBase Original(EntityBaseRef reference) => Original<EntityBase>(reference);

        /// <summary>The entity of the set with this reference, at any level, or null.</summary>
        public T GetMerged<T>(EntityBaseRef reference) where T : EntityBase
        {
            foreach (var e in _entities)
            {
                if (SafeRef(e) == reference && e is T t)
                    return t;
                foreach (var c in e.Children<EntityBase>(true))
                    if (SafeRef(c) == reference && c is T tc)
                        return tc;
            }
            return null;
        }

        /// <summary>A new temporary (negative) ISN; the save replaces it with a sequence value.</summary>
        public long CreateTempISN() => NextTempISN();

        internal static long NextTempISN() => System.Threading.Interlocked.Decrement(ref _lastTemp);

        /// <summary>A new ISN from a database sequence.</summary>
        public long CreateISN(string sequence) => WorkContext.Current.Head.GetSeq(sequence);

        internal static EntityBaseRef SafeRef(EntityBase e)
        {
            try
            {
                // An added entity whose key is not set yet has no reference.
                if (e._State == EntityStateEnum.New && e.Meta.KeyColumns.Any(k => e[k] == null))
                    return null;
                return e.Ref;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Saves the set in one transaction.</summary>
        public void Save()
        {
            var context = WorkContext.Current ?? throw AppTrace.Err("Нет рабочего контекста для сохранения.");
            var head = context.Head;
            var til = new TransactionItemList(this);
            var trits = new List<EntityTRIT>();
            foreach (var e in _entities)
            {
                var trit = EntityTRIT.Create(e, e._State == EntityStateEnum.New ? null : Original<EntityBase>(SafeRef(e)));
                trits.Add(trit);
            }
            foreach (var item in trits.Cast<TransactionItem>().Concat(_rules).OrderBy(i => i is SaveRule ? 0 : 1).ThenBy(i => i.OrderKey, StringComparer.OrdinalIgnoreCase))
                til.Add(item);

            var previous = context.Changes;
            context.Changes = this;
            context.ChangedRefs.Clear();
            bool own = !head.InDbTran;
            head.BeginDbTran();
            List<EntityBase> saved;
            try
            {
                foreach (var item in til.ToList())
                    item.BeforeSave();
                // A child the save adds to the set is saved by a TRIT of its own, made ready like the others.
                void AddTrit(EntityBase child, EntityBase original)
                {
                    var childTrit = EntityTRIT.Create(child, original);
                    trits.Add(childTrit);
                    til.Add(childTrit);
                    childTrit.BeforeSave();
                }
                // Changed children that the owner's TRIT leaves out (USER_CL's folders) are saved by their own
                // TRIT; not those marked deleted only with their deleted owner.
                var leftOut = trits.SelectMany(t => t.Entity.Children<EntityBase>(true))
                    .Where(c => c._State != EntityStateEnum.Unmodified && EntitiesFactory.GetTritType(c.GetType()) != null).ToList();
                foreach (var child in leftOut)
                    if (!trits.Any(x => x.EntitiesToSave.Any(s => ReferenceEquals(s, child))))
                        AddTrit(child, child._State == EntityStateEnum.New ? null : Original<EntityBase>(SafeRef(child)));
                // A stored child taken out of a loaded list of an entity of the set, at any level (its
                // original's list holds it), and found in no list of the set is deleted.
                var inSet = trits.SelectMany(t => t.Entity.Children<EntityBase>(true).Append(t.Entity)).ToHashSet();
                void DeleteTakenOut(EntityBase entity, EntityBase original)
                {
                    foreach (var child in entity.LoadedListNames.SelectMany(n => ((IList)original[n]).Cast<EntityBase>()).Where(c => c._State != EntityStateEnum.New).ToList())
                    {
                        if (inSet.TryGetValue(child, out var kept))
                        {
                            if (kept._State != EntityStateEnum.Deleted)
                                DeleteTakenOut(kept, child);
                            continue;
                        }
                        child._State = EntityStateEnum.Deleted;
                        AddTrit(child, child);
                    }
                }
                foreach (var t in trits.Where(t => t.Original != null).ToList())
                    DeleteTakenOut(t.Entity, t.Original);
                var all = trits.SelectMany(t => t.EntitiesToSave.Select(e => (t, e))).ToList();
                // Each TRIT gives its entities their keys right before it writes them (a key read from
                // the table sees the rows written before); a temporary key of a later entity that is
                // needed first is given then (by the entity whose own key it is: a number in a key of several
                // columns names another entity's key).
                var pending = new Dictionary<string, (EntityTRIT, EntityBase)>();
                foreach (var (t, e) in all.Where(p => p.e._State == EntityStateEnum.New))
                    foreach (var k in e.Meta.KeyColumns.Select(k => e[k]).Where(k => SequenceMap.IsTemp(k) && (k is string || e.Meta.KeyColumns.Length == 1)))
                        foreach (var part in k is string due ? due.Split('.').Where(p => p.StartsWith("-")).Append(due) : new[] { EntityMetadata.KeyText(k) })
                            pending.TryAdd(part, (t, e));
                var keyed = new HashSet<EntityBase>(ReferenceEqualityComparer.Instance);
                void FixKey(EntityTRIT t, EntityBase e)
                {
                    if (!keyed.Add(e))
                        return;
                    var temp = SafeRef(e);
                    t.FixPrimaryKey(e, SequenceMap);
                    // A rule given for the entity by its temporary key follows it to its final key.
                    foreach (var rule in _rules.Where(r => r.ObjectRef != null && r.ObjectRef == temp))
                        rule.ObjectRef = SafeRef(e);
                }
                SequenceMap.FixPending = k => { if (pending.Remove(k, out var p)) FixKey(p.Item1, p.Item2); };
                var written = new List<(EntityTRIT t, EntityBase e)>(); // what each TRIT wrote, as its Save left it
                try
                {
                    foreach (var item in til.ToList())
                    {
                        if (item is EntityTRIT trit)
                        {
                            foreach (var e in trit.EntitiesToSave)
                                FixKey(trit, e);
                            foreach (var e in trit.EntitiesToSave)
                                trit.FixForeignKeys(e, SequenceMap);
                        }
                        item.Save();
                        if (item is EntityTRIT saver)
                            written.AddRange(saver.EntitiesToSave.Select(e => (saver, e)));
                    }
                }
                finally
                {
                    SequenceMap.FixPending = null;
                }
                foreach (var item in til.ToList())
                    item.AfterSave();
                foreach (var (t, e) in written)
                    t.FixOutput(e, SequenceMap);
                saved = written.Select(p => p.e).ToList();
                head.Commit();
            }
            catch
            {
                if (own)
                    head.Rollback();
                else
                    head.Commit();
                context.Changes = previous;
                throw;
            }
            var afterCommit = til.Select(i => (i, i.AfterCommit)).ToList(); // read while the states still tell what was saved
            ExtProtOfSave(context)?.Write(context.ExtProt, null);
            foreach (var e in saved)
            {
                if (e._State == EntityStateEnum.Deleted)
                    EntityHelper.Detach(e, _entities);
                e.AcceptChanges();
            }
            _originals.Clear();
            foreach (var (item, handler) in afterCommit)
                handler?.Invoke(item, EventArgs.Empty);
            context.Changes = previous;
            var changed = context.ChangedRefs.ToList();
            context.ChangedRefs.Clear();
            PostChangeActions.Run(context, changed);
        }
    }
}
