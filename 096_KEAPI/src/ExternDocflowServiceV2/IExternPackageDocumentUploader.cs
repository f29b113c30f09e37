/*
 * Uploads one package document and returns its V2 Document.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IExternPackageDocumentUploader
    {
        Document Upload(ExternPackageDocument externPackageDocument);
    }
}
