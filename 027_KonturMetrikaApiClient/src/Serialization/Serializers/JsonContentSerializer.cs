/*
 * JSON serializer for "application/json": property names become camelCase, null properties are
 * left out and enums are written as names. An optional per-item byte limit drops oversized objects
 * with a warning. Each object is written and flushed to a memory stream and measured by how much
 * the stream grew; if it is too large, it is cut off again. A sequence of reference-type items is
 * written item by item inside brackets, so one item can be dropped alone. Anything else is written
 * whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Vostok.Commons.Helpers.Extensions;
using Kontur.Metrika.Results;

namespace Kontur.Metrika.ApiClient.Serialization.Serializers
{
    public class JsonContentSerializer : IGenericContentSerializer
    {
        private const string MimeType = "application/json";

        private readonly JsonSerializer jsonSerializer;
        private readonly ILog log;
        /// <summary>
        /// Null means no limit.
        /// </summary>
        private readonly int? maxObjectSizeInBytes;
        /// <summary>
        /// Writes no byte order mark and does not throw on invalid bytes.
        /// </summary>
        private static readonly System.Text.UTF8Encoding Encoding = new System.Text.UTF8Encoding(false, false);

        public string[] SupportedContentTypes { get; } = {MimeType};

        public JsonContentSerializer(ILog log, int? maxItemSizeInBytes = null)
        {
            maxObjectSizeInBytes = maxItemSizeInBytes;
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                Converters =
                {
                    new StringEnumConverter()
                }
            };
            jsonSerializer = JsonSerializer.CreateDefault(jsonSerializerSettings);
            this.log = log;
        }

        public Result<Content> SerializeToRequestBody(object obj, MediaTypeHeaderValue contentType)
        {
            // Only the media type is compared, and case-insensitively, so "Application/JSON;
            // charset=utf-8" passes.
            if (!contentType.MediaType.IgnoreCaseEquals(MimeType))
                return Result<Content>.Failed($"Content type \"{contentType}\" is not supported");

            using (var stream = new MemoryStream())
            using (var streamWriter = new StreamWriter(stream, Encoding))
            using (var jsonTextWriter = new JsonTextWriter(streamWriter))
            {
                try
                {
                    // A List<int> or a string is not an IEnumerable<object>, so it is written as
                    // one value. An oversized one is dropped entirely, leaving an empty but
                    // successful body.
                    if (obj is IEnumerable<object> enumerable)
                        SerializeIEnumerable(enumerable, jsonTextWriter, stream);
                    else
                        TryWriteObject(obj, jsonTextWriter, stream);

                    jsonTextWriter.Flush();
                }
                catch (Exception e)
                {
                    // Any serialization exception becomes a failed result carrying its message.
                    return Result<Content>.Failed(e.Message);
                }

                // The segment wraps the stream's buffer without copying and is bounded to the
                // written length.
                return Result<Content>.Successful(new Content(new ArraySegment<byte>(stream.GetBuffer(), 0, (int) stream.Length)));
            }
        }

        public Result<T> DeserializeTo<T>(Content content, MediaTypeHeaderValue contentType)
        {
            // The content type is not checked when reading, and reader exceptions are not caught,
            // so they reach the caller.
            using (var streamReader = new StreamReader(content.ToMemoryStream()))
            using (var jsonTextReader = new JsonTextReader(streamReader))
            {
                var res = jsonSerializer.Deserialize<T>(jsonTextReader);
                return Result<T>.Successful(res);
            }
        }
        
        private void SerializeIEnumerable(IEnumerable<object> items, JsonWriter jsonTextWriter, Stream stream)
        {
            var written = false;
            // The flush puts "[" into the stream before the first item's start is measured, so
            // dropping that item cannot remove the bracket.
            jsonTextWriter.WriteRaw("[");
            jsonTextWriter.Flush();
            foreach (var item in items)
            {
                // The comma stays buffered in the writer until TryWriteObject flushes, so it
                // counts towards the next item's size and is removed with it. Example: with a
                // limit of 1024 and items A, B (2000 bytes) and C, the output is "[A,C]", because
                // ",B" is cut off together.
                if (written)
                    jsonTextWriter.WriteRaw(",");
                
                // Once an item has been kept, later skipped items do not reset the flag.
                written = TryWriteObject(item, jsonTextWriter, stream) || written;
            }
            jsonTextWriter.WriteRaw("]");
        }

        private bool TryWriteObject(object item, JsonWriter jsonTextWriter, Stream stream)
        {
            // Stream length marks the start, because earlier writes have all been flushed to the
            // end of the stream.
            var startStreamPosition = stream.Length;
            jsonSerializer.Serialize(jsonTextWriter, item);
            jsonTextWriter.Flush();

            if (!maxObjectSizeInBytes.HasValue)
                return true;

            var itemLength = stream.Length - startStreamPosition;
            if (itemLength <= maxObjectSizeInBytes)
                return true;
            
            log.Warn($"Item with size {itemLength}b will be skipped. Max item size: {maxObjectSizeInBytes}b");

            // Truncating back to the start drops this item and everything flushed with it, such as
            // a preceding comma.
            stream.SetLength(startStreamPosition);
            return false;
        }
    }
}
