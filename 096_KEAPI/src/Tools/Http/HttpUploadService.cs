/*
 * Uploads one piece of content in ranges of ChunkSize bytes and returns the address where it ended
 * up. SendContent first reads or gzips the whole content into memory, then loops over byte ranges,
 * calling the request params provider each round and following the Location header between rounds
 * unless told not to. ReadAll and Compress are the two ways the content becomes the byte array
 * that the ranges refer to.
 */
using System;
using System.IO;
using System.IO.Compression;
using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;
using log4net;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.Tools.Http
{
    /// <summary>
    /// Sends content to the upload storage in chunks with Content-Range headers. The first chunk is POSTed to the
    /// storage address (PUT when forced), the rest are PUT to the address the server gave in Location.
    /// Returns the address of the uploaded content.
    /// </summary>
    public class HttpUploadService : IHttpUploadService
    {
        /// <summary>
        /// 4 MiB; ChunkSize starts here and can be changed, but must be positive when SendContent
        /// runs.
        /// </summary>
        public const int DefaultChunkSize = 4 * 1024 * 1024;

        public HttpUploadService(IHttpConnectorBase httpConnector, IApiKeyProvider apiKeyProvider, Uri uploadUri, Func<IApiKeyProvider, IHttpRequestParams> requestParamsProvider, ILog log)
        {
            this.httpConnector = httpConnector ?? throw new ArgumentNullException(nameof(httpConnector));
            this.apiKeyProvider = apiKeyProvider ?? throw new ArgumentNullException(nameof(apiKeyProvider));
            this.uploadUri = uploadUri ?? throw new ArgumentNullException(nameof(uploadUri));
            this.requestParamsProvider = requestParamsProvider ?? throw new ArgumentNullException(nameof(requestParamsProvider));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public int ChunkSize { get; set; } = DefaultChunkSize;

        public Uri SendContent(IDataWithSize data, bool compressWhenSending = false, bool forcePutMethodOnFirstChunk = false, bool ignoreLocationHeaderForNextChunk = false, long offset = 0)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // These checks sit outside the try, so they surface as argument exceptions and are not
            // wrapped in UploadContentException.
            if (ChunkSize <= 0)
                throw new ArgumentException("Invalid chunk size", nameof(ChunkSize));
            try
            {
                // Compression happens before chunking, so ranges and the total count gzipped
                // bytes.
                var content = compressWhenSending ? Compress(data) : ReadAll(data);
                var total = content.LongLength;
                var target = uploadUri;
                Uri location = null;
                var chunk = new Chunk(ChunkSize);
                var from = offset;
                var first = true;
                // The loop runs at least once, so empty content is sent as one POST with an empty
                // body and no Content-Range header.
                do
                {
                    // Example with 10485760 bytes and the default size: chunks of 4194304, 4194304
                    // and 2097152 bytes, sent as ranges 0-4194303, 4194304-8388607 and
                    // 8388608-10485759, each followed by /10485760.
                    chunk.ContentLength = (int)Math.Min(ChunkSize, Math.Max(0, total - from));
                    Array.Copy(content, from, chunk.Bytes, 0, chunk.ContentLength);
                    chunk.ContentRangeFrom = from;
                    chunk.ContentRangeTo = from + chunk.ContentLength - 1;
                    var body = new byte[chunk.ContentLength];
                    Array.Copy(chunk.Bytes, body, chunk.ContentLength);

                    // The provider is called again for every chunk, and this chunk's headers are
                    // added to the object it returns.
                    var requestParams = requestParamsProvider(apiKeyProvider);
                    // Only the first chunk is POSTed, unless forcePutMethodOnFirstChunk is set;
                    // every later chunk is PUT.
                    requestParams.WebMethod = first && !forcePutMethodOnFirstChunk ? HttpVerb.Post.Name : HttpVerb.Put.Name;
                    if (chunk.ContentLength > 0)
                        requestParams.AddCustomHeader("Content-Range", $"bytes {chunk.ContentRangeFrom}-{chunk.ContentRangeTo}/{total}");
                    if (compressWhenSending)
                        requestParams.AddCustomHeader("Content-Encoding", "gzip");

                    log.Debug($"Отправка части файла {chunk.ContentRangeFrom}-{chunk.ContentRangeTo}/{total} на {target}");
                    var result = new HttpConnectorInvoker(httpConnector, target).Invoke(requestParams, body);
                    var locationHeader = result.ResponseHeaders?["Location"];
                    if (!string.IsNullOrEmpty(locationHeader))
                    {
                        // A relative Location is resolved against the address just used. With
                        // ignoreLocationHeaderForNextChunk the later chunks still go to the upload
                        // address, but the last Location is kept for the return value.
                        location = new Uri(target, locationHeader);
                        if (!ignoreLocationHeaderForNextChunk)
                            target = location;
                    }
                    from += chunk.ContentLength;
                    first = false;
                }
                while (from < total);
                // Without any Location header the result is the upload address itself.
                return location ?? target;
            }
            catch (Exception e)
            {
                // Every failure inside the loop, a failed request included, becomes
                // UploadContentException with the upload address in its message.
                throw new UploadContentException("Ошибка при отправке содержимого на " + uploadUri, e);
            }
        }

        private static byte[] ReadAll(IData data)
        {
            using (var stream = data.GetStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static byte[] Compress(IData data)
        {
            using (var stream = data.GetStream())
            using (var memory = new MemoryStream())
            {
                // The gzip stream leaves the memory stream open and is disposed before ToArray, so
                // the gzip trailer is written into the array.
                using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
                    stream.CopyTo(gzip);
                return memory.ToArray();
            }
        }

        private readonly IHttpConnectorBase httpConnector;
        private readonly IApiKeyProvider apiKeyProvider;
        private readonly Uri uploadUri;
        private readonly Func<IApiKeyProvider, IHttpRequestParams> requestParamsProvider;
        private readonly ILog log;
    }
}
