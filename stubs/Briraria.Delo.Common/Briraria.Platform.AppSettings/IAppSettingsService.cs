// Replacement for the framework library Briraria.Platform.AppSettings (not served by any
// registry): named application settings of a type.
using System.Threading.Tasks;

namespace Briraria.Platform.AppSettings
{
    public interface IAppSettingsService
    {
        /// <summary>The setting of type T under a name; null when it is not set.</summary>
        Task<T> GetAsync<T>(string name) where T : class, new();
    }
}
