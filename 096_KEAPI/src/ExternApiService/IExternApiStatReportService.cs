/*
 * Stat report contract built on the shared transaction operations. Sending needs only a package, a
 * description and one signing thumbprint, with no thumbprint lists. The docflow is read back by
 * AUO plus id or by Link.
 */
using System;
using KE.API.TransportObjects;
using KE.API.TransportObjects.DocflowDescriptions;
using KE.API.TransportObjects.Docflows;
using KE.API.TransportObjects.TransportPackage;
using KE.API.Tools.Http.Xml;

namespace KE.API.ExternApiService
{
    public interface IExternApiStatReportService : IExternApiDocflowService
    {
        ExternStatReportDocflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, ExternStatReportDescription reportDescription, string signCertificateThumb);

        ExternStatReportDocflow GetDocflow(AUO auo, Guid dcId);
        ExternStatReportDocflow GetDocflow(Link docflowLink);
    }
}
