// Stand-in for Vostok.Json (not served by any registry). Vostok.Json is Json.NET under another name (its
// callers in part 055 use Newtonsoft.Json and Newtonsoft.Json.Linq directly); this project holds only what it
// adds to Json.NET: EnumConverter, which writes enum values by name and reads names (any case) or numbers,
// for a single value and for a list of them (it is put on List<PrincipalType> properties as well as used
// as an item converter).
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Vostok.Json.Converters
{
    public class EnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return GetEnumType(objectType) != null || GetListEnumType(objectType) != null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                case null:
                    writer.WriteNull();
                    break;
                case Enum single:
                    writer.WriteValue(single.ToString());
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (var item in list)
                        WriteJson(writer, item, serializer);
                    writer.WriteEndArray();
                    break;
                default:
                    throw new JsonSerializationException($"EnumConverter cannot write {value.GetType()}");
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (token.Type == JTokenType.Null)
                return null;

            var enumType = GetEnumType(objectType);
            if (enumType != null)
                return ReadValue(token, enumType);

            var itemType = GetListEnumType(objectType)
                           ?? throw new JsonSerializationException($"EnumConverter cannot read {objectType}");
            if (token.Type != JTokenType.Array)
                throw new JsonSerializationException($"Expected an array of {itemType.Name}, got {token.Type}");

            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            foreach (var item in token)
                list.Add(ReadValue(item, itemType));
            if (objectType.IsArray)
            {
                var array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return list;
        }

        private static object ReadValue(JToken token, Type enumType)
        {
            switch (token.Type)
            {
                case JTokenType.String:
                    return Enum.Parse(enumType, token.Value<string>(), true);
                case JTokenType.Integer:
                    return Enum.ToObject(enumType, token.Value<long>());
                default:
                    throw new JsonSerializationException($"Cannot read {enumType.Name} from {token.Type}");
            }
        }

        private static Type GetEnumType(Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsEnum ? underlying : null;
        }

        private static Type GetListEnumType(Type type)
        {
            if (type.IsArray)
                return GetEnumType(type.GetElementType());
            foreach (var face in type.IsInterface ? new[] { type } : type.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return GetEnumType(face.GetGenericArguments()[0]);
            }
            return null;
        }
    }
}
