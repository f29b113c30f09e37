/*
 * Uploads the contents of an ExternPackage and returns transport documents that point to the
 * stored files by link. UploadDocuments goes through each package document.
 * UploadDocumentWithSignatures uploads its content and then each of its signatures via
 * UploadContent, and the resulting URIs become the hrefs of the returned ExternDocument. All HTTP
 * work goes to the injected IHttpUploadService, whose chunk size is exposed through ChunkSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using KE.API.Tools.Http;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

using log4net;

using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternApiService
{
    public class ExternApiUploadService : IExternApiUploadService
    {
        public ExternApiUploadService(IHttpUploadService httpUploadService, ILog log)
        {
            // Only log is checked for null, since every upload writes to it.
            if (log == null)
                throw new ArgumentNullException("log");
            this.httpUploadService = httpUploadService;
            this.log = log;
        }

        public int ChunkSize
        {
            get => httpUploadService.ChunkSize;

            // Passes straight to the HTTP upload service, so it affects every later upload made
            // through it.
            set => httpUploadService.ChunkSize = value;
        }

        public IList<ExternDocument> UploadDocuments(ExternPackage package)
        {
            var documents = new List<ExternDocument>();
            foreach (ExternPackageDocument packageDocument in package.GetDocuments())
            {
                var documentId = packageDocument.Id;
                // Signatures are matched to their document by the document's id.
                var packageSignatures = package.FindSignatures(documentId);
                var document = UploadDocumentWithSignatures(packageDocument, packageSignatures);
                // Untyped documents come back as null and are dropped along with their signatures,
                // so the result can be shorter than the package.
                if(document != null)
                    documents.Add(document);
            }
            return documents;
        }

        public Uri UploadContent(IDataWithSize data, string entityType, bool compressWhenSending = false)
        {
            // Null data throws before anything is logged; any failure inside the send is wrapped
            // in ExternApiException.
            if (data == null)
                throw new ArgumentNullException("data");
            try
            {
                log.Info(string.Format("Отправка файла на сервер (type:'{0} compressWhenSending:'{1}')", entityType ?? "<unknown>", compressWhenSending));
                return httpUploadService.SendContent(data, compressWhenSending);
            }
            catch (Exception ex)
            {
                throw new ExternApiException("Ошибка при отправке файла на сервер", ex);
            }
        }

        #region Private

        private ExternDocument UploadDocumentWithSignatures(ExternPackageDocument packageDocument, IEnumerable<ExternPackageSignature> packageSignatures)
        {
            string documentType = packageDocument.Type;
            if (documentType == null)
                return null;
            // Document content is uploaded before any signature, so a later signature failure
            // aborts the call after this upload has already been sent.
            var uriDoc = UploadContent(packageDocument.RawContent, packageDocument.Type, packageDocument.CompressWhenSending);

            // ToList runs the uploads now, one per signature in order, each with the signature's
            // type as entity type and compression off.
            var signatures = packageSignatures.Select(signature =>
            {
                var signatureId = Guid.NewGuid();
                var uriSig = UploadContent(new MemoryData(signature.ContentBytes), signature.Type.ToString(), false);

                return new ExternSignature
                    {
                        Id = new ExternUuid(signatureId),
                        Link = new Link
                            {
                                HRef = uriSig.ToString()
                            },
                    };
            }).ToList();

            // Compression, encryption, content type and file name are copied from the package
            // document; the content itself is replaced by a link to the uploaded URI.
            var document = new ExternDocument
                {
                    Id = new ExternUuid(packageDocument.Id),
                    Content = new ExternDocumentContent
                        {
                            Link = new Link
                                {
                                    HRef = uriDoc.ToString()
                                },
                            Compression = packageDocument.CompressionType,
                            Encryption = packageDocument.EncryptionType,
                            ContentType = packageDocument.ContentType,
                        },
                    Filename = packageDocument.Filename,
                    Type = documentType,
                    Signatures = signatures
                };

            return document;
        }

        #endregion

        private readonly ILog log;
        private readonly IHttpUploadService httpUploadService;
    }
}
