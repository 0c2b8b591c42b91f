// Replacement for the framework library Briraria.Delo.Utils (not served by any registry): JSON
// to and from objects, with the property names as they are written.
using System.Text.Json;

namespace Briraria.Delo.Utils
{
    public static class JsonConverter
    {
        private static readonly JsonSerializerOptions Options = new()
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
        };

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);
    }
}
