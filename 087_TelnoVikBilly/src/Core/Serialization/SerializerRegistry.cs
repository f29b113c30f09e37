/*
 * Routes each call to the typed serializer registered for the requested SerializationType. The map
 * is built once in the constructor and only read afterwards. Every public method looks up the
 * serializer first through GetSerializer, except DeserializeAsync, which reads the stream before
 * the lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using TelnoVik.Billy.Core.Serialization.Extensions;

namespace TelnoVik.Billy.Core.Serialization
{
    internal class SerializerRegistry : IMultiSerializer
    {
        public SerializerRegistry(IEnumerable<ITypedSerializer> typifiedSerializers)
        {
            // Two serializers with the same SupportedType make ToDictionary throw
            // ArgumentException, so each type can be registered only once.
            serializersMap = typifiedSerializers.ToDictionary(x => x.SupportedType, y => y);
        }

        public void Serialize(Stream stream, SerializationType serializationType, object obj, Type objType)
        {
            var serializer = GetSerializer(serializationType);
            serializer.Serialize(stream, obj, objType);
        }

        public Task SerializeAsync(Stream stream, SerializationType serializationType, object obj, Type objType)
        {
            var serializer = GetSerializer(serializationType);
            // Serialization runs synchronously into a byte array before the asynchronous write, so
            // its exceptions are thrown by this call rather than stored in the returned task.
            var bytes = serializer.Serialize(obj, objType);
            return stream.WriteAsync(bytes, 0, bytes.Length);
        }

        public byte[] Serialize(SerializationType serializationType, object obj, Type objType)
        {
            var serializer = GetSerializer(serializationType);
            return serializer.Serialize(obj, objType);
        }

        public string Stringify(SerializationType serializationType, object obj, Type objType)
        {
            var serializer = GetSerializer(serializationType);
            return serializer.Stringify(obj, objType);
        }

        public T Deserialize<T>(SerializationType serializationType, Stream stream)
        {
            var serializer = GetSerializer(serializationType);
            return serializer.Deserialize<T>(stream);
        }

        public async Task<T> DeserializeAsync<T>(SerializationType serializationType, Stream stream)
        {
            // The whole stream is awaited into memory; ConfigureAwait(false) keeps the rest of the
            // method off the caller's synchronization context.
            byte[] bytes = await stream.ReadToEndAsync().ConfigureAwait(false);
            // Because the lookup follows the read, an unsupported type is reported only after the
            // stream has been consumed.
            var serializer = GetSerializer(serializationType);
            return serializer.Deserialize<T>(bytes);
        }

        public T Deserialize<T>(SerializationType serializationType, byte[] bytes)
        {
            var serializer = GetSerializer(serializationType);
            return serializer.Deserialize<T>(bytes);
        }

        public object Deserialize(SerializationType serializationType, byte[] bytes, Type objType)
        {
            var serializer = GetSerializer(serializationType);
            return serializer.Deserialize(bytes, objType);
        }

        public object Deserialize(SerializationType serializationType, Stream stream, Type objType)
        {
            var serializer = GetSerializer(serializationType);
            return serializer.Deserialize(stream, objType);
        }

        private ITypedSerializer GetSerializer(SerializationType serializationType)
        {
            // An unregistered type is reported as SerializationException rather than
            // KeyNotFoundException, the same exception type the serializers use for data errors.
            if(!serializersMap.ContainsKey(serializationType))
            {
                throw new SerializationException(string.Format("Serialization of type {0} is not supported.", serializationType));
            }
            return serializersMap[serializationType];
        }

        private readonly Dictionary<SerializationType, ITypedSerializer> serializersMap;
    }
}
