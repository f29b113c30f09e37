/*
 * Ion docflow contract built on the shared transaction operations. SendDocflow creates an
 * ExternIon534Docflow from a package, an Ion description, the signing thumbprint and group
 * thumbprints. The docflow can later be read again by AUO plus docflow id, or by its Link.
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
    public interface IExternApiFns534IonService : IExternApiDocflowService
    {
        ExternIon534Docflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, IonDocflowDescription docflowDescription, string signatureCertificateThumbprint, IEnumerable<string> groupCertificatesThumbprints);

        ExternIon534Docflow GetDocflow(AUO auo, Guid dcId);
        ExternIon534Docflow GetDocflow(Link docflowLink);
    }
}
