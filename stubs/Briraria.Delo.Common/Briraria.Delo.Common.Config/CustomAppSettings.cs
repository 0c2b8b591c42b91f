// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// settings section "CustomAppSettings", key/value pairs read from the application's settings
// (keys such as "DeloWF.Alias").
using System;
using Microsoft.Extensions.Configuration;

namespace Briraria.Delo.Common.Config
{
    public class CustomAppSettings
    {
        private readonly IConfigurationSection _section;

        public CustomAppSettings(IConfigurationSection section)
        {
            _section = section;
        }

        /// <summary>The value of a key, or null when the section lacks it (as appSettings gives).</summary>
        public string GetConfigValue(string key)
        {
            return _section[key];
        }

        /// <summary>The value of a key, or defaultValue when the section lacks it.</summary>
        public string GetConfigValue(string key, string defaultValue)
        {
            return _section[key] ?? defaultValue;
        }
    }
}
