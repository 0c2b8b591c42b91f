// Replacement for System.Configuration.ConfigurationManager of the .NET Framework, whose
// app.config does not exist here: a section is read from the application's settings (the
// IConfiguration the host registers, e.g. appsettings.json) and handed to the section type
// that the framework declares for that name, as machine.config declares its sections.
using System;
using System.Collections.Generic;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Common.Config;
using Microsoft.Extensions.Configuration;

namespace System.Configuration
{
    public static class ConfigurationManager
    {
        /// <summary>The sections the framework declares, by name, and the type that reads each.</summary>
        private static readonly Dictionary<string, Func<IConfigurationSection, object>> _sections = new(StringComparer.OrdinalIgnoreCase)
        {
            ["CustomAppSettings"] = section => new CustomAppSettings(section),
        };

        /// <summary>The section of the settings under this name, or null when the settings have
        /// none (as an absent section of app.config).</summary>
        public static object GetSection(string sectionName)
        {
            if (!_sections.TryGetValue(sectionName, out var create))
                throw new ConfigurationErrorsException($"Раздел конфигурации \"{sectionName}\" не объявлен.");
            var section = StaticServiceProvider.GetService<IConfiguration>()?.GetSection(sectionName);
            return section == null || !section.Exists() ? null : create(section);
        }
    }

    /// <summary>A configuration error.</summary>
    public class ConfigurationErrorsException : Exception
    {
        public ConfigurationErrorsException(string message) : base(message) { }
    }
}
