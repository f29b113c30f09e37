/*
 * Serializer for "application/x-ndjson" that leaves out null properties and writes enums as names.
 * Unlike the JSON serializer it has no camelCase resolver and no size limit. Bytes are UTF-8 and
 * are wrapped without copying. Exceptions while writing become a failed result, while reading
 * parses the body with the same settings.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Model;
using Vostok.Commons.Helpers.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Kontur.Metrika.Results;

namespace Kontur.Metrika.ApiClient.Serialization.Serializers
{
    /// <summary>
    /// Serializes a collection as one JSON value a line, any other payload as one JSON value;
    /// property names keep their declared casing.
    /// </summary>
    public class NdJsonContentSerializer : IGenericContentSerializer
    {
        private const string MimeType = "application/x-ndjson";

        private readonly JsonSerializer jsonSerializer;

        public string[] SupportedContentTypes { get; } = {MimeType};

        public NdJsonContentSerializer()
        {
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters =
                {
                    new StringEnumConverter()
                }
            };
            jsonSerializer = JsonSerializer.CreateDefault(jsonSerializerSettings);
        }

        public Result<Content> SerializeToRequestBody(object obj, MediaTypeHeaderValue contentType)
        {
            // The media type is compared case-insensitively, ignoring any parameters.
            if (!contentType.MediaType.IgnoreCaseEquals(MimeType))
                return Result<Content>.Failed($"Content type \"{contentType}\" is not supported");

            using (var stream = new MemoryStream())
            using (var streamWriter = new StreamWriter(stream, Encoding))
            using (var jsonTextWriter = new JsonTextWriter(streamWriter))
            {
                try
                {
                    // A collection (other than a string) is written one item a line, each line ending
                    // with "\n"; any other object is written as one JSON value.
                    if (obj is System.Collections.IEnumerable items && !(obj is string))
                        foreach (var item in items)
                        {
                            // Example: a list of two objects gives "{...}\n{...}\n", and an empty
                            // list gives an empty body.
                            jsonSerializer.Serialize(jsonTextWriter, item);
                            jsonTextWriter.WriteRaw("\n");
                        }
                    else
                        jsonSerializer.Serialize(jsonTextWriter, obj);
                    jsonTextWriter.Flush();
                }
                catch (Exception e)
                {
                    return Result<Content>.Failed(e.Message);
                }

                // Bounded to the written length, because the stream's buffer is usually larger
                // than what was written.
                return Result<Content>.Successful(new Content(new ArraySegment<byte>(stream.GetBuffer(), 0, (int) stream.Length)));
            }
        }

        public Result<T> DeserializeTo<T>(Content content, MediaTypeHeaderValue contentType)
        {
            // The content type argument is not checked, and reader exceptions reach the caller.
            using (var streamReader = new StreamReader(content.ToMemoryStream()))
            using (var jsonTextReader = new JsonTextReader(streamReader))
            {
                var res = jsonSerializer.Deserialize<T>(jsonTextReader);
                return Result<T>.Successful(res);
            }
        }

        /// <summary>
        /// Writes no byte order mark and does not throw on invalid bytes.
        /// </summary>
        private static readonly System.Text.UTF8Encoding Encoding = new System.Text.UTF8Encoding(false, false);
    }
}
