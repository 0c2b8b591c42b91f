// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the members of the map of temporary keys that the classifier rules call.
namespace Briraria.Delo.Common
{
    public partial class SequenceMap
    {
        /// <summary>The ISN a temporary ISN was fixed to; null and an ISN that is no temporary key
        /// are given back as they are.</summary>
        public long? GetFixed(long? temp) => temp.HasValue ? GetFixed(temp.Value) : null;
    }
}
