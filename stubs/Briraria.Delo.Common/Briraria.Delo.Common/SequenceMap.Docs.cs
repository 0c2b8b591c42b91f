// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// fixed value of a numeric temporary key, typed as the key.
namespace Briraria.Delo.Common
{
    public partial class SequenceMap
    {
        /// <summary>The value a temporary key was fixed to; any other key is given back as it is.</summary>
        public long GetFixed(long temp) => System.Convert.ToInt64(GetFixed((object)temp));

        /// <summary>The value a temporary key was fixed to; null and any other key are given back as they are.</summary>
        public long? GetFixed(long? temp) => temp.HasValue ? GetFixed(temp.Value) : null;
    }
}
