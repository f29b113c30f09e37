/*
 * V2 counterpart of the load contract. It loads content by link, chunked unless told otherwise,
 * and loads a package from a V2 Transaction filtered by an optional Document predicate.
 */
using System;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using KE.API.Tools.Http.Json;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IExternApiLoadService
    {
        IDataWithSize LoadContent(Link dataLink, bool chunkedDownload = true);
        ExternPackage LoadPackage(ExternDocFlowEnum dcType, Transaction transaction, Predicate<Document> documentFilter = null);
    }
}
