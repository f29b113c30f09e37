/*
 * Fss4 report contract built on the shared transaction operations. Sending takes the
 * organization's certificate bytes and a single thumbprint instead of thumbprint lists. The
 * docflow is read back by AUO plus id or by Link.
 */
using System;
using KE.API.TransportObjects;
using KE.API.TransportObjects.DocflowDescriptions;
using KE.API.TransportObjects.Docflows;
using KE.API.TransportObjects.TransportPackage;
using KE.API.Tools.Http.Xml;

namespace KE.API.ExternApiService
{
    public interface IExternApiFss4ReportService : IExternApiDocflowService
    {
        ExternFss4ReportDocflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, ExternFss4ReportDescription reportDescription, byte[] organizationFssCertificate, string thumbprint);

        ExternFss4ReportDocflow GetDocflow(AUO auo, Guid dcId);
        ExternFss4ReportDocflow GetDocflow(Link docflowLink);
    }
}
