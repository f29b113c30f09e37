/*
 * Serializer contract where every call takes the wire format as a SerializationType argument. It
 * writes to a stream, a byte array or a string, and reads from a stream or a byte array.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization
{
    internal interface IQkpSerializer
    {
        /// <summary>
        /// objType is passed along with obj, so the format gets the declared type and not only
        /// obj's runtime type.
        /// </summary>
        void Serialize(Stream stream, SerializationType serializationType, object obj, Type objType);

        Task SerializeAsync(Stream stream, SerializationType serializationType, object obj, Type objType);

        byte[] Serialize(SerializationType serializationType, object obj, Type objType);

        string Stringify(SerializationType serializationType, object obj, Type objType);

        T Deserialize<T>(SerializationType serializationType, Stream stream);

        /// <summary>
        /// The returned task is marked NotNull, so callers can await it without checking for null.
        /// </summary>
        [NotNull]
        Task<T> DeserializeAsync<T>(SerializationType serializationType, Stream stream);

        T Deserialize<T>(SerializationType serializationType, byte[] bytes);

        object Deserialize(SerializationType serializationType, byte[] bytes, Type objType);

        object Deserialize(SerializationType serializationType, Stream stream, Type objType);
    }
}
