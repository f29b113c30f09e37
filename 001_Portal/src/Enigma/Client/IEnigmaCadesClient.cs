/*
 * Declares CAdES signature calls. Four VerifySignature overloads, chosen by request type, each
 * yield a CadesVerifyResponse, and EnhanceSignature yields a Stream. Only the drive variant needs
 * a sessionId, and there it is a required NotNull parameter rather than an optional one.
 */
using JetBrains.Annotations;
using Portal.Common;
using Portal.DataModel.Enigma.Requests;
using Portal.DataModel.Enigma.Responses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.Extensions;
using Portal.DataModel.Enigma.Common;
using Portal.Enigma.Client.Internal;
using System;
using System.IO;
using System.Threading.Tasks;
using Vostok.Logging.Abstractions;


namespace Portal.Enigma.Client
{
    public interface IEnigmaCadesClient
    {
        /// <summary>
        /// Requests are marked NotNull; timeout defaults to default, which is null for a nullable
        /// TimeSpan.
        /// </summary>
        Task<OperationResult<CadesVerifyResponse>> VerifySignature( [NotNull] CadesVerifyRequest request, TimeSpan? timeout = default);
        Task<OperationResult<CadesVerifyResponse>> VerifySignature( [NotNull] CadesVerifyAttachedRequest request, TimeSpan? timeout = default);
        Task<OperationResult<CadesVerifyResponse>> VerifySignature( [NotNull] CadesVerifyHashesRequest request, TimeSpan? timeout = default);
        Task<OperationResult<CadesVerifyResponse>> VerifySignature( [NotNull] CadesVerifyDriveRequest request, [NotNull] string sessionId, TimeSpan? timeout = default);
        Task<OperationResult<Stream>> EnhanceSignature( [NotNull] CadesEnhanceRequest request, TimeSpan? timeout = default);
    }
}
