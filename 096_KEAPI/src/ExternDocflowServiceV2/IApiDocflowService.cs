/*
 * Generic V2 docflow contract. It is contravariant in the description type, so a service for a
 * base description can stand where one for a derived description is expected. SendDocflow takes
 * the package, description, certificate bytes, thumbprint, thumbprint lists and requisites.
 * Docflows and transactions can then be read back by AUO and ids or by Link.
 */
using System;
using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IApiDocflowService<in TDescription>
        where TDescription : IDocflowDescription
    {
        Docflow SendDocflow(AUO auo, ExternPackage package, TDescription description, byte[] signCertificate, string signCertificateThumbprint, IEnumerable<string> adminCertificatesThumbprints, IEnumerable<string> groupCertificatesThumbprints, Requisites docflowRequisites);

        Docflow GetDocflow(AUO auo, Guid dcId);
        Docflow GetDocflow(Link docflowLink);

        Transaction SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage);
        /// <summary>
        /// dcType is optional and defaults to null.
        /// </summary>
        Transaction GetTransaction(AUO auo, Guid dcId, Guid transactionId, ExternDocFlowEnum? dcType = null);
        Transaction GetTransaction(Link transactionLink);
    }
}
