using System;
using CYVAVO.API.ExternApiService;
using CYVAVO.API.ExternDocflowServiceV2.TransportObjects;
using CYVAVO.API.Tools.Http.Json;
using CYVAVO.API.TransportObjects.TransportPackage;
using TelnoVik.LIT.KELite.Tools.Data;

namespace CYVAVO.API.ExternDocflowServiceV2
{
    internal class ExternPackageSignatureUploader : IExternPackageSignatureUploader
    {
        public ExternPackageSignatureUploader(IExternApiUploadService uploadService)
        {
            this.uploadService = uploadService;
        }

        public Signature UploadSignature(ExternPackageSignature externPackageSignature)
        {
            // Every call uploads the bytes again and gets a fresh random Id, so uploading the same
            // signature twice yields two separate entries.
            var contentUri = uploadService.UploadContent(new MemoryData(externPackageSignature.ContentBytes), externPackageSignature.Type.ToString(), false);
            return new Signature
            {
                Id = Guid.NewGuid(),
                ContentLink = new Link
                {
                    HRef = contentUri.AbsoluteUri
                },
                SignerType = externPackageSignature.Type
            };
        }

        private readonly IExternApiUploadService uploadService;
    }
}
