// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// settings section "CustomAppSettings", key/value pairs read from the application's settings
// (keys such as "DeloWF.Alias").
using System;
using Briraria.Delo.Common;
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

        /// <summary>The value of a key the application needs: an error when the section lacks it.</summary>
        public string GetConfigValue(string key)
        {
            string value = _section[key];
            if (value == null)
                throw AppTrace.Err("В разделе настроек \"{0}\" не задан параметр \"{1}\".", _section.Path, key);
            return value;
        }

        /// <summary>The value of a key, or defaultValue when the section lacks it.</summary>
        public string GetConfigValue(string key, string defaultValue)
        {
            return _section[key] ?? defaultValue;
        }
    }
}
