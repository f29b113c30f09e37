/*
 * Returns the V2 Signature for a given package signature.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IExternSignatureProvider
    {
        Signature GetSignature(ExternPackageSignature packageSignature);
    }
}
