/*
 * Serializes and deserializes in several formats, with the format chosen per call through a
 * SerializationType argument. Data goes to or from streams, byte arrays or strings, and the object
 * type is given either as a generic argument or as a Type.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization
{
    internal interface IMultiSerializer
    {
        void Serialize(Stream stream, SerializationType serializationType, object obj, Type objType);

        Task SerializeAsync(Stream stream, SerializationType serializationType, object obj, Type objType);

        byte[] Serialize(SerializationType serializationType, object obj, Type objType);

        string Stringify(SerializationType serializationType, object obj, Type objType);

        T Deserialize<T>(SerializationType serializationType, Stream stream);

        /// <summary>
        /// The NotNull annotation covers the returned task, not the deserialized value it produces.
        /// </summary>
        [NotNull]
        Task<T> DeserializeAsync<T>(SerializationType serializationType, Stream stream);

        T Deserialize<T>(SerializationType serializationType, byte[] bytes);

        object Deserialize(SerializationType serializationType, byte[] bytes, Type objType);

        object Deserialize(SerializationType serializationType, Stream stream, Type objType);
    }
}
