/*
 * Declares a serializer bound to the one format reported by SupportedType. It writes to a stream,
 * a byte array or a string, and reads generically or by runtime type. It is distinct from the
 * Networking ISerializer of the same name.
 */
using System;
using System.IO;

namespace TelnoVik.Billy.Core.Serialization
{
    internal interface ISerializer
    {
        SerializationFormat SupportedType { get; }

        void Serialize(Stream stream, object obj, Type objType);
        byte[] Serialize(object obj, Type objType);
        string Stringify(object obj, Type objType);

        T Deserialize<T>(Stream stream);
        T Deserialize<T>(byte[] bytes);
        object Deserialize(byte[] bytes, Type objType);
        object Deserialize(Stream stream, Type objType);
    }
}
