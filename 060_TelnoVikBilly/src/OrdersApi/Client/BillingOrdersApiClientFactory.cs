/*
 * Builds BillingOrdersApiClient instances through ApiClientFactoryBase by supplying a service
 * name, a constructor delegate and a base URL. The two ready-made instances differ only in
 * viaInternalBalancer: when it is false the base URL is read from cluster configuration, and when
 * it is true GetBaseUrl returns null.
 */
using System;
using System.Linq;

using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

using Vostok.ClusterConfig.Client;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public class BillingOrdersApiClientFactory : ApiClientFactoryBase<IBillingOrdersApiClient>, IBillingOrdersApiClientFactory
    {
        public static readonly IBillingOrdersApiClientFactory NginxInstance = new BillingOrdersApiClientFactory(new JsonBodySerializer(), viaInternalBalancer: false);
        public static readonly IBillingOrdersApiClientFactory SingularInstance = new BillingOrdersApiClientFactory(new JsonBodySerializer(), viaInternalBalancer: true);
        private readonly bool viaInternalBalancer;

        /// <summary>
        /// Private, so callers can only use the two static instances; the delegate tells the base
        /// class how to wrap its network command factory and serializer in a client.
        /// </summary>
        private BillingOrdersApiClientFactory(ISerializer serializer, bool viaInternalBalancer)
            : base(serializer, (f, s) => new BillingOrdersApiClient(f, s))
        {
            this.viaInternalBalancer = viaInternalBalancer;
        }

        protected override string ServiceName
        {
            get { return "Billy.Billing.OrdersApi"; }
        }

        public IBillingOrdersApiClient CreateWithUrl(string url, Guid authToken, ILog log = null)
        {
            return Create(url, authToken, log);
        }

        protected override string GetBaseUrl()
        {
            if (!viaInternalBalancer)
            {
                var settings = ClusterConfigClient.Default.Get("topology/orders.api");
                if (settings == null)
                    return null;
                // The topology entry may hold at most one child: none gives null, and more than
                // one makes SingleOrDefault throw.
                return settings.Children.SingleOrDefault()?.Value;
            }
            return null;
        }
    }
}
