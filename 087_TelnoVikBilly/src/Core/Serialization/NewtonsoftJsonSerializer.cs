/*
 * Converts objects to and from JSON text with a single Newtonsoft JsonSerializer that is
 * configured once in the constructor. The byte-array and string overloads wrap the data in a
 * MemoryStream and call the stream methods, which do the actual writing and reading. Text is
 * treated as UTF-8 in both directions.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using Newtonsoft.Json;

using TelnoVik.Billy.Core.Serialization.Extensions;

namespace TelnoVik.Billy.Core.Serialization
{
    internal class NewtonsoftJsonSerializer : ITypedSerializer
    {
        public NewtonsoftJsonSerializer()
        {
            jsonSerializer = new JsonSerializer();
            // Every JsonConverter subtype carrying ConverterRegistrationAttribute is added, and
            // each needs a parameterless constructor because Activator.CreateInstance is called
            // without arguments.
            var serializedTypes = typeof(JsonConverter)
                .GetDerivedType()
                .Where(t => t.FindAttribute<ConverterRegistrationAttribute>() != null);
            foreach(var type in serializedTypes)
            {
                var jsonConverter = (JsonConverter)Activator.CreateInstance(type);
                jsonSerializer.Converters.Add(jsonConverter);
            }
        }

        public SerializationType SupportedType { get { return SerializationType.Json; } }

        public void Serialize(Stream stream, object obj, Type objType)
        {
            try
            {
                // The writers are flushed but not disposed, so the caller's stream is left open.
                var jw = new JsonTextWriter(new StreamWriter(stream));
                jsonSerializer.Serialize(jw, obj, objType);
                // Without the flush, buffered text would stay in the StreamWriter and the stream
                // could be left empty.
                jw.Flush();
            }
            catch(Exception ex)
            {
                throw new SerializationException("Fail to serialize object of type " + obj.GetType().Name, ex);
            }
        }

        public byte[] Serialize(object obj, Type objType)
        {
            using var memoryStream = new MemoryStream();
            Serialize(memoryStream, obj, objType);
            return memoryStream.ToArray();
        }

        public byte[] Serialize<T>(T obj)
        {
            using var memoryStream = new MemoryStream();
            // Uses typeof(T), the declared type, rather than obj's runtime type.
            Serialize(memoryStream, obj, typeof(T));
            return memoryStream.ToArray();
        }

        public string Stringify(object obj, Type objType)
        {
            var serializedObj = Serialize(obj, objType);
            return Encoding.UTF8.GetString(serializedObj);
        }

        public object Deserialize(Stream stream, Type objectType)
        {
            var sr = new StreamReader(stream);
            // Checking EndOfStream reads ahead, so empty input is rejected before the JSON reader
            // starts; this exception is thrown outside the try and is not wrapped again.
            if(sr.EndOfStream)
                throw new SerializationException("Fail to deserialize object from empty bytes array.");
            try
            {
                var jr = new JsonTextReader(sr);
                return jsonSerializer.Deserialize(jr, objectType);
            }
            catch(Exception ex)
            {
                throw new SerializationException("Fail to deserialize type " + objectType.Name, ex);
            }
        }

        public object Deserialize(byte[] bytes, Type objectType)
        {
            using var stream = new MemoryStream(bytes);
            return Deserialize(stream, objectType);
        }

        public T Deserialize<T>(string serializedObj)
        {
            // A JSON string becomes UTF-8 bytes, matching what Stringify decodes.
            byte[] bytes = Encoding.UTF8.GetBytes(serializedObj);
            return (T)Deserialize(bytes, typeof(T));
        }

        public T Deserialize<T>(Stream stream)
        {
            return (T)Deserialize(stream, typeof(T));
        }

        public T Deserialize<T>(byte[] bytes)
        {
            return (T)Deserialize(bytes, typeof(T));
        }

        private readonly JsonSerializer jsonSerializer;
    }
}
