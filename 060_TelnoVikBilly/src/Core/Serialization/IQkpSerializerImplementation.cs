/*
 * Per-format serializer contract: SupportedType names the single SerializationType it handles, and
 * its methods match IQkpSerializer's except that they take no format argument.
 */
using System;
using System.IO;

namespace TelnoVik.Billy.Core.Serialization
{
    internal interface IQkpSerializerImplementation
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
