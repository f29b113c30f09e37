/*
 * Declares two Heracles calls, each with an optional nullable timeout and no sessionId.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Heracles.Requests;
using Portal.Common;
using Portal.DataModel.Heracles.Entities;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Heracles.Requests;
using Portal.DataModel.Heracles.Responses;
using Vostok.Logging.Abstractions;


namespace Portal.ClientEx.Heracles
{
    public interface IHeraclesClient
    {
        Task<OperationResult<CertificatesInfoResponse>> GetCertificatesInfoAsync(CertificatesRequest certificatesRequest, TimeSpan? timeout = null, bool withForceUpdate=false);
        /// <summary>
        /// Returns a plain OperationResult with no payload, so the caller receives only the outcome
        /// and no bill data.
        /// </summary>
        Task<OperationResult> GetBillAsync(BillRequest billRequest, TimeSpan? timeout = null);
    }
}
