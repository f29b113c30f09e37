/*
 * Serialises command objects to indented JSON with camelCase property names through
 * Newtonsoft.Json, using one settings instance built once in the static constructor and shared by
 * every Serialize call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TelnoVik.Talk.ConferenceTools.Session;

public static class SessionCommandSerializer
{
    public static string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj, _jsonSerializerSettings);
    }

    private static readonly JsonSerializerSettings _jsonSerializerSettings;

    static SessionCommandSerializer()
    {
        var defaultContractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CamelCaseNamingStrategy
            {
            }
        };

        _jsonSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = defaultContractResolver,
            Formatting = Formatting.Indented
        };
    }
}
