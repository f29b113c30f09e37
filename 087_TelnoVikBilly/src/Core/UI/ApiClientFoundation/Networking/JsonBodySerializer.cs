/*
 * Serializes request and response bodies as JSON for the API client, using one Newtonsoft
 * JsonSerializer set up in the constructor. Only the generic byte-array methods are public. Both
 * go through private stream methods and wrap failures in SerializationException.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using TelnoVik.Billy.Core.Serialization.Extensions;
using TelnoVik.Billy.Core.Serialization.NodaTime;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    internal class JsonBodySerializer : ISerializer
    {
        public JsonBodySerializer()
        {
            jsonSerializer = new JsonSerializer
                {
                    DateFormatString = "yyyy-MM-ddTHH:mm:ss",
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                };
            var serializedTypes = typeof(JsonConverter)
                .GetDerivedType()
                .Where(t => t.FindAttribute<MarkerAttribute>() != null)
                .ToList();
            // These two converters are always added, whether or not they carry MarkerAttribute;
            // Distinct then drops the second copy if they do.
            serializedTypes.Add(typeof(PeriodConverter));
            serializedTypes.Add(typeof(NullableIntervalConverter));
            serializedTypes = serializedTypes.Distinct().ToList();
            foreach(var type in serializedTypes)
            {
                // Each converter type needs a parameterless constructor.
                var jsonConverter = (JsonConverter)Activator.CreateInstance(type);
                jsonSerializer.Converters.Add(jsonConverter);
            }
        }

        public string Accept { get { return "application/json"; } }
        public string ContentType { get { return "application/json"; } }

        public byte[] Serialize<T>(T obj)
        {
            using(var memoryStream = new MemoryStream())
            {
                Serialize(memoryStream, obj, typeof(T));
                return memoryStream.ToArray();
            }
        }

        public T Deserialize<T>(byte[] bytes)
        {
            using(var stream = new MemoryStream(bytes))
                return Deserialize<T>(stream);
        }

        private void Serialize(Stream stream, object obj, Type objType)
        {
            try
            {
                // Disposing the StreamWriter also closes the MemoryStream, but Serialize<T> can
                // still call ToArray on a closed MemoryStream.
                using(var sw = new StreamWriter(stream))
                using(var jw = new JsonTextWriter(sw))
                {
                    jsonSerializer.Serialize(jw, obj, objType);
                    jw.Flush();
                }
            }
            catch(Exception ex)
            {
                // The message names objType, the declared type, which is typeof(T) when called
                // from Serialize<T>.
                throw new SerializationException($"Fail to serialize object of type {objType}", ex);
            }
        }

        private T Deserialize<T>(Stream stream)
        {
            using var sr = new StreamReader(stream);
            // Zero bytes are rejected here before parsing, and this exception is not wrapped again
            // by the catch below.
            if(sr.EndOfStream)
                throw new SerializationException("Fail to deserialize object from empty bytes array.");
            try
            {
                using var jr = new JsonTextReader(sr);
                return jsonSerializer.Deserialize<T>(jr);
            }
            catch(Exception ex)
            {
                throw new SerializationException($"Fail to deserialize type {typeof(T)}", ex);
            }
        }

        private readonly JsonSerializer jsonSerializer;
    }
}
