// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the typed form of the temporary-key lookup.
namespace Briraria.Delo.Common
{
    public partial class SequenceMap
    {
        /// <summary>The key a temporary value was given, as the type of the value.</summary>
        public T GetFixed<T>(T temp) => (T)GetFixed((object)temp);
    }
}
