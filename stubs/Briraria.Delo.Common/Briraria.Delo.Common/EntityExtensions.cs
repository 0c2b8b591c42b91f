// Replacement for the framework library Briraria.Delo.Common (not served by any registry): an
// entity read again from the database.
namespace Briraria.Delo.Common
{
    public static class EntityExtensions
    {
        /// <summary>The entity as it is stored now (null when its row is gone).</summary>
        public static T Reload<T>(this T entity, LoadOptions options = null) where T : EntityBase =>
            EntityHelper.Reload(entity, options);
    }
}
