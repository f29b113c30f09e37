/*
 * Moves file content to and from a disk service over an HTTP connector and an API key provider.
 * Download fetches content by link in chunks. Upload sends an IDataWithSize body to a given
 * service address, starting at an offset. Each call builds a new download or upload service from
 * the same connector, key provider and shared static logger, so the client holds no state for any
 * one transfer.
 */
namespace KE.API.Drive
{
    using System;
    using TelnoVik.LIT.KELite.Tools.Data;

    using KE.API.ApiKeyProviders;
    using KE.API.Tools.Http;

    /// <summary>
    /// Клиент  загрузки файлов на сервис диска
    /// </summary>
    public class DriveClient : IDriveClient
    {
        private readonly IHttpConnectorBase connector;
        private readonly IApiKeyProvider apiKeyProvider;

        /// <summary>
        /// Both dependencies are required, so a null argument fails at construction instead of on
        /// the first transfer.
        /// </summary>
        public DriveClient(IHttpConnectorBase connector, IApiKeyProvider apiKeyProvider)
        {
            this.connector = connector ?? throw new ArgumentNullException("connector");
            this.apiKeyProvider = apiKeyProvider ?? throw new ArgumentNullException("apiKeyProvider");
        }
        
        /// <summary>
        /// Загружает файл с диска
        /// </summary>
        /// <param name="link">Ссылка на файл</param>
        public IDataWithSize Download(string link)
        {
            if (string.IsNullOrEmpty(link))
                throw new ArgumentException("Value cannot be null or empty.", "link");

            // The content is fetched in chunks of HttpDownloadService.DefaultChunkSize, using a
            // service object that lives only for this call.
            var downloadService = new HttpDownloadService(connector, apiKeyProvider, log);
            return downloadService.DownloadContent(link, HttpDownloadService.DefaultChunkSize);
        }

        /// <summary>
        /// Загружает файл на диск
        /// </summary>
        /// <param name="data">Тело загружаемого файла</param>
        /// <param name="uri">Адрес сервиса загрузки файлов на диск с указанием запрашиваемого диска</param>
        /// <param name="mediaTypeName">Тип данных</param>
        /// <param name="offset">Начало записываемого участка файла</param>
        public Uri Upload(IDataWithSize data, Uri uri, string mediaTypeName, long offset)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (uri == null)
                throw new ArgumentNullException("uri");

            if (mediaTypeName == null)
                throw new ArgumentNullException("mediaTypeName");

            // The request-parameters callback ignores its argument and always returns the
            // parameters built from mediaTypeName. Because only null is rejected above, an empty
            // media type still reaches the request.
            var uploadService = new HttpUploadService(
                connector       , apiKeyProvider        , uri,
                x => GetHttpRequestParams(mediaTypeName),
                log);

            return uploadService.SendContent(data, true, true, true, offset);
        }

        /// <summary>
        /// Starts from the JSON defaults so every other request setting stays as GetJsonHttpParams
        /// builds it. Only ContentType is replaced by the caller's media type.
        /// </summary>
        private static IHttpRequestParams GetHttpRequestParams(string mediaTypeName)
        {
            var httpRequestParams = HttpRequestParams.GetJsonHttpParams();
            httpRequestParams.ContentType = mediaTypeName;

            return httpRequestParams;
        }

        #region loggers

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("WinHttp");

        #endregion
    }
}
