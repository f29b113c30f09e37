/*
 * Provides documents by uploading each package document through the wrapped uploader. Nothing is
 * cached, so every call uploads again.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public class UploadedDocumentProvider : IDocumentProvider
    {
        public UploadedDocumentProvider(IExternPackageDocumentUploader documentUploader)
        {
            this.documentUploader = documentUploader;
        }

        public Document GetDocument(ExternPackageDocument externPackageDocument)
        {
            return documentUploader.Upload(externPackageDocument);
        }

        private readonly IExternPackageDocumentUploader documentUploader;
    }
}
