// TelnoVik.LIT.KELite.Tools.Json (+ .Formatting): JSON (Newtonsoft.Json) to and from the program's data pieces.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Tools.Json
{
    public interface IJsonSerializerWrapper
    {
        byte[] Serialize(object value);
        string SerializeToString(object value);
        T Deserialize<T>(IData data);
        T Deserialize<T>(Stream stream);
        T Deserialize<T>(string json);
        /// <summary>The value, or default when the text is no JSON of that type.</summary>
        T DeserializeSafely<T>(string json);
        T DeserializeSafely<T>(byte[] content);
    }

    public class JsonSerializerWrapper : IJsonSerializerWrapper
    {
        /// <summary>
        /// UTF-8 without a byte order mark, so Serialize output begins directly with the JSON text;
        /// the same instance decodes streams and the byte overload of DeserializeSafely.
        /// </summary>
        private static readonly Encoding utf8 = new UTF8Encoding(false);
        private readonly JsonSerializer serializer;

        public JsonSerializerWrapper() : this(new JsonSerializerSettings())
        {
        }

        public JsonSerializerWrapper(JsonSerializerSettings settings)
        {
            // Null settings fall back to defaults; the one serializer built here is shared by
            // every call on this wrapper.
            serializer = JsonSerializer.Create(settings ?? new JsonSerializerSettings());
        }

        /// <summary>
        /// Bytes are always the UTF-8 form of SerializeToString, so both overloads give the same
        /// JSON.
        /// </summary>
        public byte[] Serialize(object value) => utf8.GetBytes(SerializeToString(value));

        public string SerializeToString(object value)
        {
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public T Deserialize<T>(IData data)
        {
            // The stream from the data is disposed here once reading ends.
            using (var stream = data.GetStream())
                return Deserialize<T>(stream);
        }

        public T Deserialize<T>(Stream stream)
        {
            // A byte order mark in the stream overrides UTF-8 because detection is on; leaveOpen
            // is true, so a caller's stream stays open after the reader is disposed.
            using (var reader = new JsonTextReader(new StreamReader(stream, utf8, true, 4096, true)))
                return serializer.Deserialize<T>(reader);
        }

        public T Deserialize<T>(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
                return serializer.Deserialize<T>(reader);
        }

        /// <summary>
        /// Null bytes give default(T) without decoding; other bytes are read as UTF-8 and handled
        /// like text.
        /// </summary>
        public T DeserializeSafely<T>(byte[] content) => content == null ? default(T) : DeserializeSafely<T>(utf8.GetString(content));

        public T DeserializeSafely<T>(string json)
        {
            // Null, empty or white-space text gives default(T) before any parsing.
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            // Only JsonException and its subclasses (reader and serialization errors) turn into
            // default(T); any other exception still reaches the caller.
            try
            {
                return Deserialize<T>(json);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Json.Formatting
{
    /// <summary>Property names in lower case with dashes between words (DocflowId -> docflow-id).</summary>
    public class DashedContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string propertyName)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < propertyName.Length; i++)
            {
                var c = propertyName[i];
                // A dash goes before an upper-case letter that follows a lower-case one or starts
                // a new word after an acronym: "DocflowId" gives "docflow-id", and "INNValue"
                // gives "inn-value" because only the V has a lower-case letter after it.
                if (char.IsUpper(c) && i > 0 && (char.IsLower(propertyName[i - 1]) || i + 1 < propertyName.Length && char.IsLower(propertyName[i + 1])))
                    builder.Append('-');
                builder.Append(char.ToLowerInvariant(c));
            }
            return builder.ToString();
        }
    }
}
