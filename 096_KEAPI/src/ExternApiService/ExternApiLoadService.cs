/*
 * Fetches document and signature bytes for incoming transactions and assembles them into an
 * ExternPackage. LoadPackage walks the transaction's documents and uses GetContent to take each
 * content's inline data or, when there is none, to download it through LoadContent by its link.
 * Signatures without inline bytes are downloaded the same way, without chunking. LoadContent
 * builds a fresh HttpDownloadService per call from the shared connector, key provider and log, and
 * wraps any download failure in ExternApiException. DocumentLoadException marks content that has
 * neither inline data nor a link.
 */
using log4net;
using TelnoVik.LIT.KELite.Tools.Data;
using System;

using KE.API.ApiKeyProviders;
using KE.API.Tools;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternApiService
{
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
            // An empty href is rejected before any downloader is built; this ArgumentException is
            // thrown outside the try, so callers receive it unwrapped.
            if (string.IsNullOrEmpty(dataLink.HRef))
                throw new ArgumentException("В ссылке не задан атрибут 'href'");
            log.Debug("Загрузка содержимого файла: " + dataLink.HRef);
            try
            {
                // Chunked mode uses HttpDownloadService.DefaultChunkSize, otherwise NoChunks;
                // LoadPackage asks for the unchunked form when fetching signatures.
                if (chunkedDownload)
                    return new HttpDownloadService(httpConnector, apiKeyProvider, log).DownloadContent(dataLink.HRef, HttpDownloadService.DefaultChunkSize);
                else
                    return new HttpDownloadService(httpConnector, apiKeyProvider, log).DownloadContent(dataLink.HRef, HttpDownloadService.NoChunks);
            }
            catch (Exception ex)
            {
                // Any failure from the downloader, whatever its type, reaches callers as
                // ExternApiException with the original as inner exception.
                throw new ExternApiException("Ошибка при загрузке содержимого файла", ex);
            }
        }

        public ExternPackage LoadPackage(ExternDocFlowEnum dcType, ExternTransaction transaction, Predicate<ExternDocument> documentFilter = null)
        {
            // The package takes the transaction's docflow id, type, id and date; documents and
            // signatures are added in the loop below.
            var package = new ExternPackage(dcType, transaction.Docflow.GuidValue, transaction.Type, transaction.Id.GuidValue, transaction.Date);
            log.Debug(string.Format("Загрузка содержимого транзакции (type:'{0}', dcId:{1}", transaction.Type, transaction.Docflow.GuidValue));
            foreach (ExternDocument document in transaction.Documents)
            {
                // A document rejected by the optional filter contributes neither content nor
                // signatures.
                if (documentFilter != null && !documentFilter(document))
                    continue;
                // A document without an id gets a fresh Guid, so its signatures added below still
                // share one key with it.
                var documentId = document.Id != null ? document.Id.GuidValue : Guid.NewGuid();
                // Only typed documents are added as content, but an untyped document's signatures
                // are still added under documentId.
                if (document.Type != null)
                {
                    var documentContent = document.Content;
                    string denotion = document.Type;
                    // GetContent may make an HTTP request here, chunked by default.
                    var rawContent = GetContent(documentContent);
                    var containerDocument = new ExternPackageDocument(documentId, denotion, document.Filename, documentContent.ContentType, documentContent.Compression, documentContent.Encryption, rawContent);
                    package.AddDocument(containerDocument);
                }
                foreach (ExternSignature signature in document.Signatures)
                {
                    byte[] signatureBytes = signature.Data;
                    // Signatures lacking inline bytes are downloaded whole and read fully into
                    // memory; the stream is disposed once read.
                    if (signatureBytes == null)
                    {
                        using (var stream = LoadContent(signature.Link, false).GetStream())
                            signatureBytes = stream.ReadFully();
                    }
                    package.AddSignature(new ExternPackageSignature(documentId, signature.SignerType, ExternEncryptionEnum.None, signatureBytes));
                }
            }
            return package;
        }

        public IDataWithSize GetContent(ExternDocumentContent documentContent)
        {
            // Inline data takes priority; the link is used only when Data is null.
            if (documentContent.Data == null)
            {
                var link = documentContent.Link;
                // With neither data nor link this throws DocumentLoadException, which this method
                // does not wrap in ExternApiException.
                if (link == null)
                    throw new DocumentLoadException("Не найдена ссылка для загрузки документа");
                return LoadContent(link);
            }
            else
                return new MemoryData(documentContent.Data);
        }

        private readonly IApiKeyProvider apiKeyProvider;
        private readonly IHttpConnectorBase httpConnector;
        private readonly log4net.ILog log;
    }

    /// <summary>
    /// Thrown by GetContent when document content has no inline data and no link to load it from.
    /// </summary>
    public class DocumentLoadException : Exception
    {
        public DocumentLoadException(string message) : base(message)
        { }
    }
}
