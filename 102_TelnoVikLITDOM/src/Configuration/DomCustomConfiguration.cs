using System;
using System.Configuration;

namespace TelnoVik.LIT.DOM.Configuration
{
    /// <summary>
    /// Settings of the DOM (connection strings and such) by name, read from the application's appSettings.
    /// </summary>
    public static class DomCustomConfiguration
    {
        public static string GetValue(string name)
        {
            var value = ConfigurationManager.AppSettings[name];
            if (value == null)
                throw new ConfigurationErrorsException("Не задан параметр конфигурации '" + name + "'");
            return value;
        }

        /// <summary>
        /// Returns an empty string when the setting is missing.
        /// </summary>
        public static string GetValueIfExists(string name)
        {
            return ConfigurationManager.AppSettings[name] ?? string.Empty;
        }
    }
}
