/*
 * Builds Newtonsoft JsonSerializerSettings for a given service, chosen from the ServiceName
 * values.
 */
using Newtonsoft.Json;


// ReSharper disable once CheckNamespace

namespace KE.API.Tools.Json
{
    public interface IJsonSerializerSettingsFactory
    {
        JsonSerializerSettings CreateFor(ServiceName serviceName);
    }

    /// <summary>
    /// Each member selects the settings for one service.
    /// </summary>
    public enum ServiceName
    {
        KELiteApi,
        KELiteWebEditor,
        RichReporting
    }
}
