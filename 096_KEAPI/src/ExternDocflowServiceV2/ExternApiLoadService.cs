/*
 * Turns a transaction of API v2 into an ExternPackage and turns package documents back into API v2
 * documents. LoadPackage walks the transaction's documents and signatures and gets each content
 * through GetContent. GetContent prefers inline base64 data and otherwise calls LoadContent, which
 * downloads the link with a fresh HttpDownloadService. The uploader goes the other way: it sends
 * the raw content through the upload service and returns a document that points at the resulting
 * address.
 */
using System;
using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using log4net;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternDocflowServiceV2
{
    /// <summary>
    /// Loads the content of a transaction of API v2 into a package, the same way the API v1 load service does.
    /// Inline content (content-data, base64) is used as it is; otherwise the content link is downloaded.
    /// </summary>
    public class ExternApiLoadService : IExternApiLoadService
    {
        public ExternApiLoadService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.httpConnector = httpConnector;
            this.log = log;
        }

        public IDataWithSize LoadContent(Link dataLink, bool chunkedDownload = true)
        {
            // A null link or empty href fails here, before the try, so it is an ArgumentException
            // and not an ExternApiException.
            if (string.IsNullOrEmpty(dataLink?.HRef))
                throw new ArgumentException("В ссылке не задан атрибут 'href'");
            log.Debug("Загрузка содержимого файла: " + dataLink.HRef);
            try
            {
                // With chunkedDownload false the download asks for NoChunks instead of
                // DefaultChunkSize; any download error is wrapped in ExternApiException.
                return new HttpDownloadService(httpConnector, apiKeyProvider, log)
                    .DownloadContent(dataLink.HRef, chunkedDownload ? HttpDownloadService.DefaultChunkSize : HttpDownloadService.NoChunks);
            }
            catch (Exception ex)
            {
                throw new ExternApiException("Ошибка при загрузке содержимого файла", ex);
            }
        }

        public ExternPackage LoadPackage(ExternDocFlowEnum dcType, Transaction transaction, Predicate<Document> documentFilter = null)
        {
            // Without a creation date in the transaction, the package is stamped with the current
            // UTC time.
            var package = new ExternPackage(dcType, transaction.DocflowId, transaction.Type, transaction.Id, transaction.CreationDate ?? DateTime.UtcNow);
            log.Debug($"Загрузка содержимого транзакции (type:'{transaction.Type}', dcId:{transaction.DocflowId})");
            foreach (var document in transaction.Documents ?? new System.Collections.Generic.List<Document>())
            {
                // A filtered-out document is skipped together with its signatures.
                if (documentFilter != null && !documentFilter(document))
                    continue;
                // A document without a type adds no content, yet its signatures are still added
                // under its id.
                if (document.Type != null)
                {
                    var content = GetContent(document, true);
                    var encryption = document.Encrypted ? ExternEncryptionEnum.CryptoApi : ExternEncryptionEnum.None;
                    package.AddDocument(new ExternPackageDocument(document.Id, document.Type, document.Filename, document.ContentType, document.CompressionType, encryption, content));
                }
                // Signatures are loaded without chunks and read fully into byte arrays, and they
                // are stored as unencrypted whatever the document's flag says.
                foreach (var signature in document.Signatures ?? new System.Collections.Generic.List<Signature>())
                    package.AddSignature(new ExternPackageSignature(document.Id, signature.SignerType, ExternEncryptionEnum.None, GetContent(signature, false).ReadAllBytes()));
            }
            return package;
        }

        private IDataWithSize GetContent(IHasContent hasContent, bool chunked)
        {
            // Inline data wins when both inline data and a link are set; with neither the load
            // fails with DocumentLoadException.
            if (hasContent.ContentData != null)
                return new MemoryData(Convert.FromBase64String(hasContent.ContentData));
            if (hasContent.ContentLink == null)
                throw new DocumentLoadException("Не найдена ссылка для загрузки документа");
            return LoadContent(hasContent.ContentLink, chunked);
        }

        private readonly IApiKeyProvider apiKeyProvider;
        private readonly IHttpConnectorBase httpConnector;
        private readonly ILog log;
    }

    /// <summary>
    /// Uploads a package document's content and gives the document of API v2 that links to it.
    /// </summary>
    public class ExternPackageDocumentUploader : IExternPackageDocumentUploader
    {
        public ExternPackageDocumentUploader(IExternApiUploadService uploadService)
        {
            this.uploadService = uploadService;
        }

        public Document Upload(ExternPackageDocument externPackageDocument)
        {
            // The package's compression flag goes to the upload service, and the address it
            // returns becomes the content link.
            var contentUri = uploadService.UploadContent(externPackageDocument.RawContent, externPackageDocument.Type, externPackageDocument.CompressWhenSending);
            // Any encryption other than None marks the document as encrypted; the content is only
            // linked, never inlined.
            return new Document
                {
                    Id = externPackageDocument.Id,
                    Type = externPackageDocument.Type,
                    Filename = externPackageDocument.Filename,
                    ContentType = externPackageDocument.ContentType,
                    CompressionType = externPackageDocument.CompressionType,
                    Encrypted = externPackageDocument.EncryptionType != ExternEncryptionEnum.None,
                    ContentLink = new Link {HRef = contentUri.AbsoluteUri}
                };
        }

        private readonly IExternApiUploadService uploadService;
    }
}
