/*
 * A serializer bound to one format, which SupportedType reports. It has the same stream, byte
 * array and string operations as IMultiSerializer, but without the format argument or async
 * methods.
 */
using System;
using System.IO;

namespace TelnoVik.Billy.Core.Serialization
{
    internal interface ITypedSerializer
    {
        SerializationType SupportedType { get; }

        void Serialize(Stream stream, object obj, Type objType);

        byte[] Serialize(object obj, Type objType);

        string Stringify(object obj, Type objType);

        T Deserialize<T>(Stream stream);

        T Deserialize<T>(byte[] bytes);

        object Deserialize(byte[] bytes, Type objType);

        object Deserialize(Stream stream, Type objType);
    }
}
