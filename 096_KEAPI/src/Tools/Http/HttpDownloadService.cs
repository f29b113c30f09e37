/*
 * Downloads the content at a URL into a DataBuilder, either with a single GET or as a series of
 * ranged GETs. DownloadContent picks the mode from the chunk size and builds an
 * HttpConnectorInvoker rooted at the URL. The chunked loop requests one range at a time, checks
 * each Content-Range reply against the offset it asked for, and appends the bytes to the shared
 * write stream in order. Every request goes through GetHttpInvokerResult, which builds its
 * parameters with the API key provider.
 */
using System;
using System.Linq;
using System.Net;

using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;

using log4net;

using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.Tools.Http
{
    /// <summary>
    /// Immutable pair of a content length and whether the server accepts range requests.
    /// </summary>
    public class DownloadContenttatus
    {
        public DownloadContenttatus(long contentLength, bool isRangeSupported)
        {
            ContentLength = contentLength;
            IsRangeSupported = isRangeSupported;
        }

        public long ContentLength { get; private set; }

        public bool IsRangeSupported { get; private set; }
    }

    public class HttpDownloadService : IHttpDownloadService
    {
        /// <summary>
        /// Passing NoChunks as chunkSize selects one unranged GET; the default chunk is 4 * 1024 *
        /// 1024 = 4194304 bytes.
        /// </summary>
        public const int NoChunks = -1;
        public const int DefaultChunkSize = 4 * 1024 * 1024;
        private readonly IHttpConnectorBase httpConnector;
        private readonly IApiKeyProvider apiKeyProvider;
        private readonly ILog log;

        public HttpDownloadService(IHttpConnectorBase httpConnector, IApiKeyProvider apiKeyProvider, ILog log)
        {
            if (httpConnector == null)
            {
                throw new ArgumentNullException(nameof(httpConnector));
            }

            if (apiKeyProvider == null)
            {
                throw new ArgumentNullException(nameof(apiKeyProvider));
            }

            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            this.httpConnector = httpConnector;
            this.apiKeyProvider = apiKeyProvider;
            this.log = log;
        }

        public IDataWithSize DownloadContent(string url, int chunkSize = DefaultChunkSize)
        {
            log.Debug($"Началась загрузка файла с {url}");
            var dataBuilder = new DataBuilder();

            using (var writeStream = dataBuilder.GetWritableStream())
            {
                var httpConnectorInvoker = new HttpConnectorInvoker(httpConnector, new Uri(url));
                if (chunkSize == NoChunks)
                {
                    DownloadContentEntirely(httpConnectorInvoker, writeStream);
                }
                else
                {
                    // This path never sends a HEAD request, so the first ranged GET is what
                    // reveals the total size.
                    DownloadChunkedContent(httpConnectorInvoker, writeStream, chunkSize, false);
                }
            }

            var result = dataBuilder.GetData();
            log.Info($"Закончена загрузка файла с {url} размером {result.Size} байт.");
            return result;
        }

        /// <summary>
        /// Trace with chunkSize 4194304 and a 10000000-byte file: to starts at 4194304, so the
        /// first request is 0-4194303. The reply "bytes 0-4194303/10000000" raises to to 10000000
        /// and from to 4194304. The next request is 4194304-8388607, then 8388608-9999999, whose
        /// end equals Length - 1 and stops the loop.
        /// </summary>
        internal void DownloadChunkedContent(IHttpConnectorInvoker httpConnectorInvoker, System.IO.Stream writeStream, int chunkSize, bool useContentSizeHeadRequest)
        {
            if (chunkSize <= 0)
            {
                throw new ArgumentException("Invalid chunk size", nameof(chunkSize));
            }

            log.DebugFormat("Файл загружается частями.");
            var from = 0L;
            bool isDataDownloaded;

            var downloadChunkedContent = false;
            var to = useContentSizeHeadRequest
                         ? GetContentLength(httpConnectorInvoker)
                         : chunkSize;
            HttpResult chunk;
            do
            {
                var chunkTo = Math.Min(from + chunkSize, to) - 1;
                chunk = GetHttpInvokerResult(httpConnectorInvoker, "GET", from, chunkTo);
                var contentRange = chunk.ResponseHeaders[HttpRequestHeader.ContentRange];

                // A reply without Content-Range carries the whole body, which is written once and
                // ends the download; after a ranged reply this is an error, since earlier chunks
                // are already written.
                if (string.IsNullOrEmpty(contentRange))
                {
                    if (downloadChunkedContent)
                    {
                        throw new ExternApiException("Данные уже читаются по частям. Невозможно обработать запрос без указания заголовка Content-Range.");
                    }

                    Write(chunk.Data, writeStream);
                    log.Debug($"Загружено {chunk.ContentLength} байт");
                    break;
                }

                downloadChunkedContent = true;
                var contentRangeParsed = new ContentRangeParsed(contentRange);
                ValidateContentRange(contentRangeParsed, from);

                // Once the real total is known, to grows to it so later ranges are no longer
                // capped at the first chunk size.
                if (contentRangeParsed.Length > to)
                {
                    to = contentRangeParsed.Length.Value;
                }

                // Finished when the last byte received is the final byte of the content.
                isDataDownloaded = contentRangeParsed.To == contentRangeParsed.Length - 1;
                var data = chunk.Data;
                Write(data, writeStream);
                log.Debug($"Загружено {contentRangeParsed.To + 1} байт из {contentRangeParsed.Length}");
                
                // The loop also ends if the server answers with any status other than 206 Partial
                // Content.
                from = contentRangeParsed.To + 1;
            }
            while (!isDataDownloaded && chunk.ResponseStatusCode == 206);
        }

        private void DownloadContentEntirely(IHttpConnectorInvoker httpConnectorInvoker, System.IO.Stream writeStream)
        {
            var httpResult = GetHttpInvokerResult(httpConnectorInvoker, httpRequestMethod: "GET");
            Write(httpResult.Data, writeStream);
        }

        /// <summary>
        /// Rejects a malformed header, an unknown total ("*"), or a range that does not start at
        /// the requested offset, so chunks are always appended contiguously.
        /// </summary>
        private void ValidateContentRange(ContentRangeParsed contentRangeParsed, long from)
        {
            if (!contentRangeParsed.IsValid)
            {
                throw new ExternApiException("Некорректный заголовок Content-Range в ответе сервера");
            }

            if (!contentRangeParsed.Length.HasValue)
            {
                throw new ExternApiException("Некорректный заголовок Content-Range в ответе сервера. Ожидаем, что будет указан размер контента.");
            }

            if (contentRangeParsed.From != from)
            {
                throw new ExternApiException("Некорректный значение Content-Range в ответе сервера. Начало промежутка не соответствует запрошенному.");
            }
        }

        private void Write(TelnoVik.LIT.KELite.Tools.Data.IData data, System.IO.Stream writeStream)
        {
            using (var readStream = data.GetStream())
            {
                readStream.CopyStreamTo(writeStream);
            }
        }

        /// <summary>
        /// Defaults of -1 for from and to mean no Range header is set; a non-null method replaces
        /// the verb, and no body is sent.
        /// </summary>
        private HttpResult GetHttpInvokerResult(IHttpConnectorInvoker httpConnectorInvoker, string httpRequestMethod, long from = -1, long to = -1)
        {
            var httpRequestParams = new XmlExternApiHttpRequestParams(apiKeyProvider, null, null, null);
            if (httpRequestMethod != null)
                httpRequestParams.WebMethod = httpRequestMethod;
            if (from >= 0 && to >= 0)
                httpRequestParams.SetRange(from, to);
            return httpConnectorInvoker.Invoke(httpRequestParams);
        }

        /// <summary>
        /// Called only when useContentSizeHeadRequest is true; returns the Content-Length of the
        /// HEAD response.
        /// </summary>
        private long GetContentLength(IHttpConnectorInvoker httpConnectorInvoker)
        {
            return GetHttpInvokerResult(httpConnectorInvoker, "HEAD").ContentLength;
        }
    }
}
