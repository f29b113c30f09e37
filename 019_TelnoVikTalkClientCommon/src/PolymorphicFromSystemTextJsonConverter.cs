/*
 * Lets Newtonsoft.Json read abstract classes marked with System.Text.Json polymorphism attributes:
 * it loads each object, reads its discriminator property and deserializes into the derived type
 * mapped to that value. Writing is left to Newtonsoft's default serialization.
 */
using System.Reflection;
using System.Text.Json.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelnoVik.Talk.Client.Common;

public class PolymorphicFromSystemTextJsonConverter : Newtonsoft.Json.JsonConverter
{
    public override bool CanWrite => false;

    public override bool CanConvert(Type objectType)
    {
        if (!objectType.IsClass || !objectType.IsAbstract)
            return false;
        return objectType.GetCustomAttribute<JsonPolymorphicAttribute>() is not null && objectType.GetCustomAttributes<JsonDerivedTypeAttribute>().Any();
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        // "$type" is the discriminator name System.Text.Json uses when none is set.
        var discriminator = objectType.GetCustomAttribute<JsonPolymorphicAttribute>()!.TypeDiscriminatorPropertyName ?? "$type";
        var derivations = objectType
                          .GetCustomAttributes<JsonDerivedTypeAttribute>()
                          .Where(a => a.TypeDiscriminator != null)
                          .ToDictionary(a => a.TypeDiscriminator!.ToString()!, a => a.DerivedType);
        if (reader.TokenType == JsonToken.Null)
            return null;
        var jObject = JObject.Load(reader);
        var value = jObject.GetValue(discriminator).Value<string>();
        // An unknown discriminator throws KeyNotFoundException. A non-abstract derived type fails
        // CanConvert, so this converter is not reapplied.
        return jObject.ToObject(derivations[value!], serializer);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }
}
