/*
 * Declares one serializer entry point for several wire formats, where every call names a
 * SerializationFormat alongside the stream, bytes or object. The signatures mirror ISerializer
 * with the format added in front, plus async stream variants. The non-generic overloads take
 * objType explicitly, for callers that know the type only at runtime.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization
{
    internal interface IMultiFormatSerializer
    {
        void Serialize(Stream stream, SerializationFormat serializationType, object obj, Type objType);
        Task SerializeAsync(Stream stream, SerializationFormat serializationType, object obj, Type objType);
        byte[] Serialize(SerializationFormat serializationType, object obj, Type objType);
        string Stringify(SerializationFormat serializationType, object obj, Type objType);
        T Deserialize<T>(SerializationFormat serializationType, Stream stream);
        T Deserialize<T>(SerializationFormat serializationType, byte[] bytes);
        object Deserialize(SerializationFormat serializationType, byte[] bytes, Type objType);
        object Deserialize(SerializationFormat serializationType, Stream stream, Type objType);
        /// <summary>
        /// This is the only member annotated NotNull, so the returned Task itself must not be null.
        /// </summary>
        [NotNull]
        Task<T> DeserializeAsync<T>(SerializationFormat serializationType, Stream stream);
    }
}
