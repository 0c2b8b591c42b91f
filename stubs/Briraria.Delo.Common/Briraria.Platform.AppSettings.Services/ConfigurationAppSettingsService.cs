// Replacement for the framework library Briraria.Platform.AppSettings (not served by any
// registry): application settings read from the configuration section
// "AppSettings:<type name>:<setting name>" (appsettings.json or environment variables).
using System.Threading.Tasks;
using Briraria.Delo.Abstractions.DI;
using Microsoft.Extensions.Configuration;
using Briraria.Platform.AppSettings;

namespace Briraria.Platform.AppSettings.Services
{
    public class ConfigurationAppSettingsService : IAppSettingsService
    {
        private readonly IConfiguration _configuration;

        public ConfigurationAppSettingsService(IConfiguration configuration) { _configuration = configuration; }

        public ConfigurationAppSettingsService() : this(StaticServiceProvider.GetService<IConfiguration>()) { }

        public Task<T> GetAsync<T>(string name) where T : class, new()
        {
            var section = _configuration?.GetSection($"AppSettings:{typeof(T).Name}:{name}");
            return Task.FromResult(section != null && section.Exists() ? section.Get<T>() : null);
        }
    }
}
