/*
 * Read-only Newtonsoft converter for polymorphic objects. It buffers the JSON object, reads its
 * discriminator field, lets TreeDiscriminatorInfoGetter pick the concrete type, then creates that
 * type and fills it from the same buffered JSON. CanWrite is false, so the serializer's default
 * handling writes these objects. It applies to types for which CustomSerializationTypeCache.Exists
 * returns true.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using TelnoVik.Billy.Core.Serialization.CustomSerialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class TreePolymorphicJsonConverter : JsonConverter
{
    public override bool CanWrite => false;

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;

        var treeDiscriminatorInfoGetter = new TreeDiscriminatorInfoGetter();
        // Throws SerializationException before any JSON is consumed if objectType has no single
        // property marked as the discriminator.
        var discriminatorPropertyInfo = treeDiscriminatorInfoGetter.GetDiscriminatorPropertyInfo(objectType);

        // The object is buffered because it is read twice: once for the discriminator and once to
        // populate the instance.
        var item = JObject.Load(reader);
        if (discriminatorPropertyInfo.GetCustomAttribute<TreeDiscriminatorAttribute>() == null)
            throw new SerializationException("Не найдено поле-дискриминатор");

        // An unknown discriminator makes the property read as null instead of raising an
        // exception.
        var type = treeDiscriminatorInfoGetter.GetUnsafeRealObjectType(objectType, p => GetDiscriminatorValue(p, item));
        if (type == null)
            return null;

        var instance = Creator.Create(type);
        // The chosen instance is populated from a fresh reader over the buffered object rather
        // than deserialized, so the converter is not called again for this root object.
        serializer.Populate(item.CreateReader(), instance);

        return instance;
    }

    private string GetDiscriminatorValue(PropertyInfo propertyInfo, JObject item)
    {
        // The JSON name comes from DataMember Name, falling back to the property name, and is
        // matched ignoring case. The value is converted to the property's type and then turned
        // into a string. A field that is missing or holds null raises JsonReaderException.
        var name = propertyInfo.GetCustomAttribute<DataMemberAttribute>()?.Name ?? propertyInfo.Name;
        if (item.TryGetValue(name, StringComparison.OrdinalIgnoreCase, out var value))
            return value.ToObject(propertyInfo.PropertyType)?.ToString() ?? throw new JsonReaderException("Не можем найти значение дискриминатора");
        throw new JsonReaderException("Не можем найти значение дискриминатора");
    }

    public override bool CanConvert(Type objectType) => CustomSerializationTypeCache.Exists(objectType);
}
