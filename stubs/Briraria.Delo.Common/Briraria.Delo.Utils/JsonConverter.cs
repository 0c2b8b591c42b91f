// Replacement for the framework library Briraria.Delo.Utils (not served by any registry): JSON
// to and from objects, with the property names as they are written. An entity is written as its
// values by name (and its loaded child lists), as the web services give entities to clients.
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Briraria.Delo.Common;

namespace Briraria.Delo.Utils
{
    public static class JsonConverter
    {
        private static readonly JsonSerializerOptions Options = new()
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
            Converters = { new EntityWriter() },
        };

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);

        /// <summary>Writes entities as objects of their values (names starting with '$' and
        /// streams are not data) and their loaded child lists.</summary>
        private sealed class EntityWriter : JsonConverter<EntityBase>
        {
            public override bool CanConvert(Type typeToConvert) => typeof(EntityBase).IsAssignableFrom(typeToConvert);

            public override EntityBase Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
                throw new NotSupportedException("Объекты не читаются из JSON.");

            public override void Write(Utf8JsonWriter writer, EntityBase value, JsonSerializerOptions options)
            {
                writer.WriteStartObject();
                foreach (var name in value.FieldNames.Where(n => !n.StartsWith("$")).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    var v = value[name];
                    if (v == null || v is System.IO.Stream || v is EntityBase)
                        continue;
                    writer.WritePropertyName(name);
                    JsonSerializer.Serialize(writer, v, v.GetType(), options);
                }
                foreach (var slot in value.Meta.ListSlots.Keys.OrderBy(i => i))
                {
                    if (value.HeldValue(slot) is not IList list)
                        continue;
                    writer.WritePropertyName(value.Meta.Names[slot]);
                    writer.WriteStartArray();
                    foreach (EntityBase child in list)
                        Write(writer, child, options);
                    writer.WriteEndArray();
                }
                writer.WriteEndObject();
            }
        }
    }
}
