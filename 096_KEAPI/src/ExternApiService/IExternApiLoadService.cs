/*
 * Loads content by link, chunked by default, and loads an ExternPackage from a transaction for a
 * docflow type, optionally filtered per document. Also returns the data of a single document
 * content.
 */
using System;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using KE.API.Tools.Http.Xml;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternApiService
{
    public interface IExternApiLoadService
    {
        IDataWithSize LoadContent(Link dataLink, bool chunkedDownload = true);
        ExternPackage LoadPackage(ExternDocFlowEnum dcType, ExternTransaction transaction, Predicate<ExternDocument> documentFilter = null);

        IDataWithSize GetContent(ExternDocumentContent documentContent);
    }
}
