using System.Text.Json;
using System.Text.Json.Serialization;

namespace Talk.Platform.Common.Extensions;

/// <summary>
/// JSON of the platform's messages: camelCase names, enums as camelCase strings, nulls left out; reading ignores
/// the case of names.
/// </summary>
public static class JsonExtensions
{
    public static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) },
    };

    public static string Serialize(this object value)
    {
        return JsonSerializer.Serialize(value, value.GetType(), Options);
    }

    public static T Deserialize<T>(this string json)
    {
        return JsonSerializer.Deserialize<T>(json, Options)!;
    }
}
