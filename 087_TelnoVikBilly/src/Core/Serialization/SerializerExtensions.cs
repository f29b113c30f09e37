/*
 * Generic shortcuts over IMultiSerializer that pass typeof(T) as the object type, plus a string
 * deserializer that turns text back into bytes according to the serialization type.
 */
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization
{
    internal static class SerializerExtensions
    {
        public static void Serialize<T>(this IMultiSerializer serializer, System.IO.Stream stream, SerializationType serializationType, T data)
        {
            // typeof(T) is the static type at the call site: calling with T as object passes
            // object, not the value's runtime type.
            serializer.Serialize(stream, serializationType, data, typeof(T));
        }

        public static Task SerializeAsync<T>(this IMultiSerializer serializer, System.IO.Stream stream, SerializationType serializationType, T data)
        {
            return serializer.SerializeAsync(stream, serializationType, data, typeof(T));
        }

        public static byte[] Serialize<T>(this IMultiSerializer serializer, SerializationType serializationType, T data)
        {
            return serializer.Serialize(serializationType, data, typeof(T));
        }

        public static string Stringify<T>(this IMultiSerializer serializer, SerializationType serializationType, T data)
        {
            return serializer.Stringify(serializationType, data, typeof(T));
        }

        /// <summary>
        /// Text for any type other than GroBuf and protobuf is encoded as UTF-8, so it matches what
        /// the Json and Xml Stringify methods return.
        /// </summary>
        public static T Deserialize<T>([NotNull] this IMultiSerializer serializer, SerializationType serializationType, [NotNull] string data)
        {
            // An empty string is passed on as null bytes, and each serializer handles null in its
            // own way. A GroBuf or protobuf string is the Base64 form its Stringify gives.
            return serializer.Deserialize<T>(serializationType, string.IsNullOrEmpty(data) ? null
                : serializationType == SerializationType.Grobuf || serializationType == SerializationType.Protobuf ? System.Convert.FromBase64String(data) : System.Text.Encoding.UTF8.GetBytes(data));
        }
    }
}
