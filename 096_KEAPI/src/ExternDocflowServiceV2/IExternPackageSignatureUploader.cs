/*
 * Uploads one package signature and returns its V2 Signature.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IExternPackageSignatureUploader
    {
        Signature UploadSignature(ExternPackageSignature externPackageSignature);
    }
}
