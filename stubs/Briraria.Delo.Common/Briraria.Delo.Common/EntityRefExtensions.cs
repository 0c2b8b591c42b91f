// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// name of the entity a reference points at (DOC_RC for a DOC_RC_Ref).
namespace Briraria.Delo.Common
{
    public static class EntityRefExtensions
    {
        public static string GetEntityName(this EntityBaseRef reference)
        {
            if (reference == null)
                return null;
            var name = reference.EntityType?.Name ?? reference.GetType().Name;
            foreach (var suffix in new[] { "_Entity", "_Ref" })
                if (name.EndsWith(suffix))
                    return name.Substring(0, name.Length - suffix.Length);
            return name;
        }
    }
}
