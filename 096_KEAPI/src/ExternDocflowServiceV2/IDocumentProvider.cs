/*
 * Maps an ExternPackageDocument onto the V2 Document type.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IDocumentProvider
    {
        Document GetDocument(ExternPackageDocument externPackageDocument);
    }
}
