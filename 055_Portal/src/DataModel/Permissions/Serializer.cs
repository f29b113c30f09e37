/*
 * Text serializer for permission-service payloads that picks a format from the runtime type when
 * writing and from T when reading. Ping, version and statistics responses and ServiceInfoId arrays
 * go through a JSON serializer. ServiceInfo entries are written one tab-separated line each. An
 * ErrorResponse is written as its status on the first line followed by one message per line. Other
 * types are written with ToString and read back as default(T). On reading, unparsable ServiceInfo
 * input yields null or is skipped instead of throwing, and readers that dispose their StreamReader
 * also close the input stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Portal.Common;

namespace Portal.DataModel.Permissions
{
    public class Serializer : ISerializer
    {
        private readonly JsonSerializer jsonSerializer;

        public Serializer()
        {
            jsonSerializer = new JsonSerializer(false, true);
        }

        public string ContentType => "text/plain";

        public void Serialize<T>(T item, Stream outputStream)
        {
            // The writer is flushed but not disposed, so outputStream stays open for the caller.
            var streamWriter = new StreamWriter(outputStream);
            streamWriter.Write(Serialize(item));
            streamWriter.Flush();
        }

        public string Serialize<T>(T item)
        {
            // item must not be null, and the choice of format follows its runtime type rather than
            // T.
            var type = item.GetType();
            if (type == typeof(PingResponse)
                || type == typeof(VersionResponse)
                || type == typeof(ServiceStatistics)
                || type == typeof(ServiceInfoId[]))
                return jsonSerializer.Serialize(item);

            if (type == typeof(ServiceInfo))
                return SerializeServiceInfo(GetAs<ServiceInfo>(item));

            // Matches arrays whose element type is exactly ServiceInfo.
            if (type.IsArray && type.HasElementType && type.GetElementType() == typeof(ServiceInfo))
                return SerializeServiceInfoArray(GetAs<ServiceInfo[]>(item));

            if (type == typeof(ErrorResponse))
                return SerializeErrorResponse(GetAs<ErrorResponse>(item));

            return item.ToString();
        }

        public T Deserialize<T>(Stream inputStream)
        {
            if (typeof(T) == typeof(ServiceInfo))
                return GetAs<T>(DeserializeServiceInfo(inputStream));
            if (typeof(T) == typeof(ServiceInfo[]))
                return GetAs<T>(DeserializeServiceInfoArray(inputStream));
            if (typeof(T) == typeof(ServiceInfoId[]))
                return jsonSerializer.Deserialize<T>(inputStream);
            if (typeof(T) == typeof(ErrorResponse))
                return GetAs<T>(DeserializeErrorResponse(inputStream));
            // For unsupported types, reference types get null.
            return default(T);

        }

        public T Deserialize<T>(string inputString)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(inputString);
                    writer.Flush();
                    // The stream is rewound so that reading starts at the text just written.
                    stream.Position = 0;
                    return Deserialize<T>(stream);
                }
            }
        }

        public ISerializedVariables CreateVariables(Stream inputStream)
        {
            throw new NotSupportedException();
        }

        public ISerializedVariables CreateVariables(string inputString)
        {
            throw new NotSupportedException();
        }

        private static ServiceInfo DeserializeServiceInfo(Stream stream)
        {
            // Only the first line is parsed, and disposing the reader closes the stream.
            using (var reader = new StreamReader(stream))
                return DeserializeServiceInfo(reader.ReadLine());
        }

        private static ServiceInfo[] DeserializeServiceInfoArray(Stream stream)
        {
            var parsedServiceInfos = new List<ServiceInfo>();
            using (var reader = new StreamReader(stream))
            {
                string serviceInfoLine;
                // A line that fails to parse is skipped, so that entry is lost without any error.
                while ((serviceInfoLine = reader.ReadLine()) != null)
                {
                    var deserializeServiceInfo = DeserializeServiceInfo(serviceInfoLine);
                    if (deserializeServiceInfo != null)
                        parsedServiceInfos.Add(deserializeServiceInfo);
                }
            }
            return parsedServiceInfos.ToArray();
        }

        private static ErrorResponse DeserializeErrorResponse(Stream stream)
        {
            var errorMessages = new List<string>();
            ErrorStatus status;
            using (var reader = new StreamReader(stream))
            {
                // The first line must parse as an ErrorStatus member name or a number, which
                // Enum.TryParse also accepts; otherwise, including for an empty stream, null is
                // returned.
                if (!Enum.TryParse(reader.ReadLine(), out status))
                {
                    return null;
                }

                // Each remaining line becomes one message, and empty lines are kept.
                while (!reader.EndOfStream)
                {
                    errorMessages.Add(reader.ReadLine());
                }
            }

            return new ErrorResponse
            {
                ErrorStatus = status,
                ErrorMessages = errorMessages
            };
        }

        private static ServiceInfo DeserializeServiceInfo(string inputString)
        {
            // Returns null for any parse failure, including null input.
            return ServiceInfo.TryParse(inputString, out var serviceInfo) ? serviceInfo : null;
        }

        private static string SerializeServiceInfoArray(ServiceInfo[] serviceInfos)
        {
            return string.Join("", serviceInfos.Select(SerializeServiceInfo));
        }

        private static string SerializeServiceInfo(ServiceInfo serviceInfo)
        {
            // Each entry's text ends with CRLF, which is why SerializeServiceInfoArray joins
            // entries with no separator.
            return serviceInfo.SerializeToPlainTextShort();
        }

        private static string SerializeErrorResponse(ErrorResponse errorResponse)
        {
            var errorMessages = string.Join("\n", errorResponse.ErrorMessages);
            // Writes the status name, a newline, then the messages joined by newlines, which is
            // the layout DeserializeErrorResponse reads back.
            return $"{errorResponse.ErrorStatus}\n{errorMessages}";
        }

        private static T GetAs<T>(object o)
        {
            // Null becomes default(T); the callers in this class pass objects that already are of
            // type T.
            return o == null ? default(T) : (T)Convert.ChangeType(o, typeof(T));
        }
    }
}
