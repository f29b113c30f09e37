/*
 * Declares extended signature verification as three overloads chosen by request type (a plain
 * request, an attached request and a drive request), each yielding an
 * ExtendedVerifySignatureAndCertificatesResponse. Only the drive overload takes a sessionId, as a
 * required string before the optional timeout.
 */
using System;
using Vostok.Logging.Abstractions;
using Portal.Common;
using Portal.DataModel.Enigma.Requests;
using Portal.DataModel.Enigma.Responses;
using Portal.Enigma.Client.Internal;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.Extensions;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core.Model;


namespace Portal.Enigma.Client
{
    public interface IEnigmaVerificationClient
    {
        Task<OperationResult<ExtendedVerifySignatureAndCertificatesResponse>> VerifySignature(ExtendedVerifySignatureRequest request, TimeSpan? timeout = null);
        Task<OperationResult<ExtendedVerifySignatureAndCertificatesResponse>> VerifySignature(ExtendedVerifyAttachedSignatureRequest request, TimeSpan? timeout = null);
        Task<OperationResult<ExtendedVerifySignatureAndCertificatesResponse>> VerifySignature(ExtendedVerifySignatureUsingDriveRequest request, string sessionId, TimeSpan? timeout = null);
    }
}
