// Replacement for the framework library Briraria.Delo.Common (not served by any registry): an
// entity as trace messages show it, its type and key ("REF_SEND[ISN_REF_SEND=12]").
namespace Briraria.Delo.Common
{
    public sealed class TraceEntity
    {
        private readonly EntityBase _entity;

        public TraceEntity(EntityBase entity) { _entity = entity; }

        public override string ToString()
        {
            if (_entity == null)
                return "null";
            var r = _entity.Ref;
            var keys = r == null ? new string[0] : r.Keys;
            var values = r == null ? new object[0] : r.KeyValues;
            var parts = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
                parts[i] = keys[i] + "=" + (i < values.Length ? values[i] : null);
            return (r?.GetEntityName() ?? _entity.GetType().Name) + "[" + string.Join(", ", parts) + "]";
        }
    }
}
