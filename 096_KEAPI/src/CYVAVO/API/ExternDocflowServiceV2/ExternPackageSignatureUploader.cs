/*
 * Uploads the bytes of one package signature as content and returns a Signature whose link points
 * to the uploaded content's absolute uri. The signature's type is passed to the upload call as a
 * string and is also kept as the signer type.
 */
using System;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects.TransportPackage;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternDocflowServiceV2
{
    public class ExternPackageSignatureUploader : IExternPackageSignatureUploader
    {
        public ExternPackageSignatureUploader(IExternApiUploadService uploadService)
        {
            this.uploadService = uploadService;
        }

        public Signature UploadSignature(ExternPackageSignature externPackageSignature)
        {
            // Each call uploads the bytes again. Calling twice with the same signature produces
            // two uploads and two different ids.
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
