/*
 * Covers JSON serialization to and from streams, byte arrays and strings. Unlike ITypedSerializer,
 * it adds a generic Serialize<T> and deserialization straight from a string, and it has no
 * SupportedType.
 */
using System;
using System.IO;

namespace TelnoVik.Billy.Core.Serialization.Json
{
    internal interface IJsonSerializer
    {
        void Serialize(Stream stream, object obj, Type objType);

        byte[] Serialize(object obj, Type objType);

        byte[] Serialize<T>(T obj);

        string Stringify(object obj, Type objType);

        T Deserialize<T>(Stream stream);

        object Deserialize(Stream stream, Type objType);

        object Deserialize(byte[] bytes, Type objType);

        T Deserialize<T>(byte[] bytes);

        T Deserialize<T>(string serializedObj);
    }
}
