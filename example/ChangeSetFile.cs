/*
 * Reads a JSON change set into a Changes collection and renders saved entities as text. Each
 * top-level entity is either created or loaded by its key values, then has its values applied, and
 * its nested lists are read recursively with that entity as their owner. Each rule is created from
 * its type name, and its properties are set from the JSON values. Value turns JSON scalars into
 * CLR values, and it is used for entity values, keys and rule values alike. Describe prints an
 * entity with its loaded children, indented by depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api;

namespace Briraria.Delo96.Example
{
    /// <summary>
    /// A change set written as JSON, as a client of the web service sends one:
    /// <code>
    /// { "entities": [ { "entity": "CITIZEN", "state": "New", "values": { "ISN_CITIZEN": -1, ... },
    ///                   "lists": { "ADDRESS_List": [ { "values": { ... } } ] } } ],
    ///   "rules": [ { "rule": "ClassifJoin_TRule", "entity": "CITIZEN", "key": -1, "values": { "Ids": "5,6" } } ] }
    /// </code>
    /// States: New (the default), Modified and Deleted (the entity is loaded by its key values and
    /// changed). Negative keys are temporary: the save gives them sequence values.
    /// </summary>
    public static class ChangeSetFile
    {
        public static Changes Read(string path)
        {
            // JsonElements are only valid while doc is alive, so every value is converted through
            // Value before Read returns.
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            var changes = new Changes();
            // Entities are put before rules, each in file order, and a missing "entities" or
            // "rules" array is skipped; an entity name that resolves to a null type makes
            // ReadEntity throw.
            if (doc.RootElement.TryGetProperty("entities", out var entities))
                foreach (var e in entities.EnumerateArray())
                    changes.Put(ReadEntity(e, EntitiesFactory.GetEntityType(e.GetProperty("entity").GetString()), null));
            if (doc.RootElement.TryGetProperty("rules", out var rules))
                foreach (var r in rules.EnumerateArray())
                    changes.Put(ReadRule(r));
            return changes;
        }

        private static EntityBase ReadEntity(JsonElement e, Type type, EntityBase owner)
        {
            if (type == null)
                throw AppTrace.Err("Неизвестная сущность в наборе изменений.");
            // A missing state means New, and any state other than "New" or "Deleted" (such as
            // "Modified") takes the load-and-apply path.
            string state = e.TryGetProperty("state", out var st) ? st.GetString() : "New";
            // When "values" is absent, values stays Undefined and Apply ignores it, but Modified
            // and Deleted entries need every key column here, because FindExisting reads them with
            // GetProperty.
            e.TryGetProperty("values", out var values);
            EntityBase entity;
            if (state == "New")
            {
                // A child with an owner is created through AppendChild so that it joins the
                // owner's list, while a top-level entity is created directly and its non-public
                // constructor is allowed.
                entity = owner == null ? (EntityBase)Activator.CreateInstance(type, true) : AppendTo(owner, type);
                Apply(entity, values);
            }
            else
            {
                // A Deleted entity is only flagged, so values other than its keys are ignored.
                entity = FindExisting(type, values, owner);
                if (state == "Deleted")
                    entity._State = EntityStateEnum.Deleted;
                else
                    Apply(entity, values);
            }
            if (e.TryGetProperty("lists", out var lists))
            {
                foreach (var list in lists.EnumerateObject())
                {
                    // The JSON list name must equal a slot's name in Meta.Names, or First throws;
                    // the slot's value is the child type, and children read with this entity as
                    // owner are appended or looked up among its children.
                    var slot = entity.Meta.ListSlots.First(kv => entity.Meta.Names[kv.Key] == list.Name);
                    foreach (var child in list.Value.EnumerateArray())
                        ReadEntity(child, slot.Value, entity);
                }
            }
            return entity;
        }

        private static EntityBase AppendTo(EntityBase owner, Type type)
        {
            // AppendChild is generic and the child type is known only at run time, so the method
            // is closed by reflection and invoked as a static method.
            var method = typeof(EntityUpdateHelper).GetMethod(nameof(EntityUpdateHelper.AppendChild)).MakeGenericMethod(type);
            return (EntityBase)method.Invoke(null, new object[] { owner });
        }

        /// <summary>The stored entity (or the loaded child of its owner) whose key the values give.</summary>
        private static EntityBase FindExisting(Type type, JsonElement values, EntityBase owner)
        {
            // For CITIZEN with values {"ISN_CITIZEN": 42}, keyValues is [42L], and both sides of
            // each comparison go through EntityMetadata.KeyText first.
            var keys = EntityMetadata.Of(type).KeyColumns;
            var keyValues = keys.Select(k => Value(values.GetProperty(k))).ToArray();
            bool Matches(EntityBase c) => c.GetType() == type && keys.Select((k, i) => EntityMetadata.KeyText(c[k]) == EntityMetadata.KeyText(keyValues[i])).All(x => x);
            // With an owner, only the owner's children are searched and First throws if none
            // matches; otherwise a probe carrying the key values supplies the Ref that LoadForEdit
            // loads.
            if (owner != null)
                return owner.Children<EntityBase>(false, true).First(Matches);
            var probe = (EntityBase)Activator.CreateInstance(type, true);
            for (int i = 0; i < keys.Length; i++)
                probe.SetVal(keys[i], keyValues[i]);
            return EntityHelper.LoadForEdit(probe.Ref) ?? throw AppTrace.Err("Объект {0} не найден.", probe.Ref);
        }

        private static void Apply(EntityBase entity, JsonElement values)
        {
            if (values.ValueKind != JsonValueKind.Object)
                return;
            foreach (var p in values.EnumerateObject())
            {
                // A name with no slot is kept as its property's setter stores it (REF_LINK's KIND_LINKED_DOC),
                // an extra attribute as the registered metadata types it.
                var prop = entity.Meta.TryGetSlot(p.Name, out _) ? null : entity.GetType().GetProperty(p.Name)
                    ?? MetaDataRegistrators.Registrators.SelectMany(r => r.PrimitiveProperties(entity.GetType()))
                        .FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
                // A name with a slot always goes through SetVal; any other name uses a settable or
                // custom property and is converted to that property's type, and it falls back to
                // SetVal otherwise.
                if (prop?.SetMethod != null || prop is CustomPropertyInfo)
                    prop.SetValue(entity, EntityMetadata.ConvertTo(Value(p.Value), prop.PropertyType));
                else
                    entity.SetVal(p.Name, Value(p.Value));
            }
        }

        private static SaveRule ReadRule(JsonElement r)
        {
            // The rule type is matched by simple name in the Startup assembly, and the first match
            // is used.
            var type = typeof(Startup).Assembly.GetTypes().First(t => t.Name == r.GetProperty("rule").GetString());
            var rule = (SaveRule)Activator.CreateInstance(type);
            if (r.TryGetProperty("entity", out var entityName))
                rule.ObjectRef = EntityHelper.RefFromPK(EntitiesFactory.GetEntityType(entityName.GetString()), Value(r.GetProperty("key")));
            if (r.TryGetProperty("values", out var values))
                foreach (var p in values.EnumerateObject())
                {
                    var prop = type.GetProperty(p.Name);
                    // Each value name must match a public property of the rule type.
                    prop.SetValue(rule, EntityMetadata.ConvertTo(Value(p.Value), prop.PropertyType));
                }
            return rule;
        }

        /// <summary>
        /// Whole numbers become long and other numbers decimal: 5 gives 5L and 2.5 gives 2.5m,
        /// while arrays and objects come back as raw JSON text.
        /// </summary>
        private static object Value(JsonElement v) => v.ValueKind switch
        {
            JsonValueKind.Null => null,
            JsonValueKind.String => v.GetString(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            JsonValueKind.Number => v.TryGetInt64(out var l) ? (object)l : v.GetDecimal(),
            _ => v.GetRawText(),
        };

        /// <summary>An entity with its loaded child lists, as text.</summary>
        public static string Describe(EntityBase entity, string indent = "")
        {
            // Only non-null scalar fields are printed here; list fields are printed afterwards as
            // children, each level indented four more spaces.
            var lines = new List<string> { $"{indent}{entity.GetType().Name} {entity.Ref}" };
            foreach (var name in entity.FieldNames)
                if (entity[name] != null && !(entity[name] is IList))
                    lines.Add($"{indent}  {name} = {entity[name]}");
            foreach (var kv in entity.Meta.ListSlots)
                foreach (EntityBase child in (IList)entity[entity.Meta.Names[kv.Key]])
                    lines.Add(Describe(child, indent + "    "));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
