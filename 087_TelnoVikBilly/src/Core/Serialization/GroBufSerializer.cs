/*
 * Converts objects to and from GroBuf binary and Base64 text. Every byte[] path goes through the
 * wrapped GroBuf serializer, and the stream overloads read or write whole byte arrays around those
 * calls. Failures are logged and rethrown as SerializationException with the original exception
 * inside.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using log4net;

using GroBuf;
using GroBuf.DataMembersExtracters;
using TelnoVik.Billy.Core.Serialization.Extensions;

namespace TelnoVik.Billy.Core.Serialization
{
    internal class GroBufSerializer : ITypedSerializer
    {
        public GroBufSerializer()
        {
            // Members are taken from properties, no custom serializer collection is passed, and
            // GroBufOptions.WriteEmptyObjects is set so an object whose members are all empty is
            // still written.
            serializer = new Serializer(new PropertiesExtractor(), null, GroBufOptions.WriteEmptyObjects);
        }

        public SerializationType SupportedType { get { return SerializationType.Grobuf; } }
        public void Serialize(Stream stream, object obj, Type objType)
        {
            // The whole object is serialized into memory first, then written to the stream in one
            // go.
            stream.WriteBytes(Serialize(obj, objType));
        }

        public byte[] Serialize(object obj, Type objType)
        {
            try
            {
                // Passing objType lets the declared type, not obj's runtime type, pick the layout.
                return serializer.Serialize(objType, obj);
            }
            catch(Exception ex)
            {
                var errorMessage = string.Format("Fail to serialize object of type {0}", obj.GetType().Name);
                log.Error(errorMessage, ex);
                throw new SerializationException(errorMessage, ex);
            }
        }

        /// <summary>
        /// The result is the GroBuf binary in Base64, so every byte reads back.
        /// </summary>
        public string Stringify(object obj, Type objType)
        {
            var serializedObj = Serialize(obj, objType);
            return Convert.ToBase64String(serializedObj);
        }

        public byte[] Serialize<T>(T entity)
        {
            try
            {
                // The generic overload picks the layout from T.
                return serializer.Serialize(entity);
            }
            catch(Exception ex)
            {
                var errorMessage = string.Format("Fail to serialize object of type {0}", entity.GetType().Name);
                log.Error(errorMessage, ex);
                throw new SerializationException(errorMessage, ex);
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            // The stream is read to its end and the bytes go through the typed overload, so
            // failures surface as its SerializationException.
            var bytes = stream.ReadToEnd();
            return (T)Deserialize(bytes, typeof(T));
        }

        public object Deserialize(byte[] bytes, Type objectType)
        {
            try
            {
                return serializer.Deserialize(objectType, bytes);
            }
            catch(Exception ex)
            {
                var errorMessage = string.Format("Fail to deserialize object of type {0}", objectType.Name);
                log.Error(errorMessage, ex);
                throw new SerializationException(errorMessage, ex);
            }
        }

        public object Deserialize(Stream stream, Type objType)
        {
            // Same as the generic stream overload, but returns object for callers that know the
            // type only at run time.
            var bytes = stream.ReadToEnd();
            return Deserialize(bytes, objType);
        }

        /// <summary>
        /// Reads the Base64 form that Stringify gives.
        /// </summary>
        public T Deserialize<T>(string serializedObj)
        {
            var bytes = Convert.FromBase64String(serializedObj);
            return Deserialize<T>(bytes);
        }

        public T Deserialize<T>(byte[] bytes)
        {
            try
            {
                // Unlike the typed overload, this one logs a fixed message without the target type
                // name.
                return serializer.Deserialize<T>(bytes);
            }
            catch(Exception ex)
            {
                log.Error("Fail to deserialize object without setting type exactly.", ex);
                throw new SerializationException("Fail to deserialize object without setting type exactly.", ex);
            }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(GroBufSerializer));
        private readonly ISerializer serializer;
    }
}
