/*
 * Converts objects to and from protobuf binary through the static protobuf-net serializer. Only
 * the generic deserialize overloads work; the overloads that take a runtime Type throw
 * NotSupportedException. Failures in the stream methods are logged and rethrown as
 * SerializationException. Stringify and the string overload of Deserialize use Base64 text.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using log4net;

namespace TelnoVik.Billy.Core.Serialization
{
    internal class ProtobufSerializer : ITypedSerializer
    {
        public SerializationType SupportedType { get { return SerializationType.Protobuf; } }

        public byte[] Serialize(object obj, Type objType)
        {
            using(var memoryStream = new MemoryStream())
            {
                Serialize(memoryStream, obj, objType);
                return memoryStream.ToArray();
            }
        }

        public string Stringify(object obj, Type objType)
        {
            var serializedObj = Serialize(obj, objType);
            return Convert.ToBase64String(serializedObj);
        }

        public void Serialize(Stream stream, object obj, Type objType)
        {
            try
            {
                // objType is not used here; the object is passed as object.
                ProtoBuf.Serializer.Serialize<object>(stream, obj);
            }
            catch(Exception ex)
            {
                var errorMessage = string.Format("Fail to serialize object of type {0}", obj.GetType().Name);
                log.Error(errorMessage, ex);
                throw new SerializationException(errorMessage, ex);
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            try
            {
                // The target type comes only from T.
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
            catch(Exception ex)
            {
                var errorMessage = string.Format("Fail to deserialize object of type {0}", typeof(T).Name);
                log.Error(errorMessage, ex);
                throw new SerializationException(errorMessage, ex);
            }
        }

        public T Deserialize<T>(byte[] bytes)
        {
            // Byte input is wrapped in a stream that is disposed once the object is read.
            using(var stream = new MemoryStream(bytes))
            {
                return Deserialize<T>(stream);
            }
        }

        public object Deserialize(byte[] bytes, Type objectType)
        {
            // Callers such as SerializerRegistry's non-generic Deserialize therefore fail for the
            // Protobuf type.
            throw new NotSupportedException("Protobuf does not supported deserialization from abstact type.");
        }

        public object Deserialize(Stream stream, Type objType)
        {
            throw new NotSupportedException("Protobuf does not supported deserialization from abstact type.");
        }

        /// <summary>
        /// Reads the Base64 form that Stringify gives.
        /// </summary>
        public T Deserialize<T>(string serializedObj)
        {
            return Deserialize<T>(Convert.FromBase64String(serializedObj));
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(ProtobufSerializer));
    }
}
