/*
 * Sends certificate status lookups and bill updates to the Heracles service. The constructor
 * builds one ClusterClientRequestSender and one HeraclesInfoFactory. The sender is set up with the
 * Heracles response handler, the default timeout, the log and the optional underlying client
 * setup. The factory holds the auth provider. Each public method gets a ready Request from the
 * factory and passes it to the shared sender with the Sequential1 strategy and the caller's
 * timeout.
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
    public class HeraclesClient : IHeraclesClient
    {
        private readonly ILog log;
        private readonly ClusterClientRequestSender sender;
        private readonly HeraclesInfoFactory factory;

        internal HeraclesClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            // When UnderlyingClientSettings is null, the null-conditional operator passes null as
            // the setup instead of calling ToClusterClientSetup.
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Heracles),
                settings.DefaultTimeout,
                settings.VostokLog,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
            factory = new HeraclesInfoFactory(settings.AuthProvider);
        }

        public Task<OperationResult<CertificatesInfoResponse>> GetCertificatesInfoAsync(CertificatesRequest certificatesRequest, TimeSpan? timeout = null, bool withForceUpdate=false)
        {
            // A null list and an empty list are both rejected. The method is not async, so the
            // exception is thrown straight at the call rather than stored in the returned task.
            if (certificatesRequest.Thumbprints == null || certificatesRequest.Thumbprints.Count == 0)
            {
                throw new PortalClientException("Empty thumbprints list.");
            }
            
            return sender.SendAsync<CertificatesInfoResponse>(factory.CheckStatus(certificatesRequest, withForceUpdate), RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult> GetBillAsync(BillRequest billRequest, TimeSpan? timeout = null)
        {
            return sender.SendAsync(factory.GetBill(billRequest), RequestStrategy.Sequential1, log, timeout);
        }
    }
}
