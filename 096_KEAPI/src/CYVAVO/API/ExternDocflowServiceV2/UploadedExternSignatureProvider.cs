/*
 * Provides signatures by uploading each package signature through the wrapped uploader. Nothing is
 * cached, so repeated calls upload repeatedly.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public class UploadedExternSignatureProvider : IExternSignatureProvider
    {
        public UploadedExternSignatureProvider(IExternPackageSignatureUploader signatureUploader)
        {
            this.signatureUploader = signatureUploader;
        }

        public Signature GetSignature(ExternPackageSignature packageSignature)
        {
            return signatureUploader.UploadSignature(packageSignature);
        }

        private readonly IExternPackageSignatureUploader signatureUploader;
    }
}
