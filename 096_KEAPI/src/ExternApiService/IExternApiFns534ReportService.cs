/*
 * Fns534 report contract built on the shared transaction operations. SendDocflow takes a package,
 * a report description and the signing thumbprint, and unlike the Ion variant it also takes admin
 * as well as group thumbprints. The resulting docflow can be read again by AUO plus id or by Link.
 */
using System;
using System.Collections.Generic;
using KE.API.TransportObjects;
using KE.API.TransportObjects.DocflowDescriptions;
using KE.API.TransportObjects.Docflows;
using KE.API.TransportObjects.TransportPackage;
using KE.API.Tools.Http.Xml;

namespace KE.API.ExternApiService
{
    public interface IExternApiFns534ReportService : IExternApiDocflowService
    {
        ExternFns534ReportDocflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, ExternReportDescription reportDescription, string signCertificateThumb, IEnumerable<string> adminCertificateThumbprints, IEnumerable<string> groupCertificatesThumbprints);

        ExternFns534ReportDocflow GetDocflow(AUO auo, Guid dcId);
        ExternFns534ReportDocflow GetDocflow(Link docflowLink);
    }
}
