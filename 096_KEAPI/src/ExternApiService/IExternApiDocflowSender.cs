/*
 * Generic sender contract. One call submits a package with a typed description and signing
 * certificate data, and returns an ExternDocflow of the same type. The admin and group thumbprint
 * lists default to null.
 */
using System;
using System.Collections.Generic;
using KE.API.TransportObjects;
using KE.API.TransportObjects.Docflows;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternApiService
{
    public interface IExternApiDocflowSender<T>
    {
        ExternDocflow<T> Send(Guid portalUserId, AUO auo, ExternPackage package, T description, byte[] signatureCertificateRawData, string signatureCertificateThumbprint, IEnumerable<string> adminCertificatesThumbprints = null, IEnumerable<string> groupCertificatesThumbprints = null);
    }
}
