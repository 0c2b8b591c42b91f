/*
 * Internal trigger for ADDRESS_NORMALIZED_Entity with no logic of its own; all its behaviour comes
 * from Delo96ApiTRIT.
 */
namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// TRIT для <see cref="ADDRESS_NORMALIZED_Entity"/>.
    /// </summary>
    internal class ADDRESS_NORMALIZED_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Passes the entity and its original to the base trigger unchanged.
        /// </summary>
        public ADDRESS_NORMALIZED_TRIT(ADDRESS_NORMALIZED_Entity entity, ADDRESS_NORMALIZED_Entity original) : base(entity, original) { }
    }
}
