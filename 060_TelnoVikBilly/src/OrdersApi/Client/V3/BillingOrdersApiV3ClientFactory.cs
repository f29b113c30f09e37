/*
 * Builds version 3 orders API clients through ApiClientFactoryBase, using the same service name
 * and base URL rule as BillingOrdersApiClientFactory. The injected cluster config client goes only
 * to the clients it creates; GetBaseUrl reads ClusterConfigClient.Default instead. The two static
 * instances differ in viaInternalBalancer, and the public constructor allows other combinations.
 */
using System;
using System.Linq;

using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

using Vostok.ClusterConfig.Client;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.OrdersApi.Client.V3
{
    public class BillingOrdersApiV3ClientFactory : ApiClientFactoryBase<IBillingOrdersApiV3Client>, IBillingOrdersApiV3ClientFactory, IApiClientFactory<IBillingOrdersApiV3Client>
    {
        /// <summary>
        /// Each static instance creates its own ClusterConfigClient and hands it to the clients it
        /// creates.
        /// </summary>
        public static readonly IBillingOrdersApiV3ClientFactory NginxInstance = new BillingOrdersApiV3ClientFactory(new JsonBodySerializer(), new ClusterConfigClient(), viaInternalBalancer: false);
        public static readonly IBillingOrdersApiV3ClientFactory SingularInstance = new BillingOrdersApiV3ClientFactory(new JsonBodySerializer(), new ClusterConfigClient(), viaInternalBalancer: true);
        private readonly bool viaInternalBalancer;

        public BillingOrdersApiV3ClientFactory(ISerializer serializer, IClusterConfigClient clusterConfigClient, bool viaInternalBalancer)
            : base(serializer, (f, s) => new BillingOrdersApiV3Client(f, s, clusterConfigClient))
        {
            this.viaInternalBalancer = viaInternalBalancer;
        }

        protected override string ServiceName => "Billy.Billing.OrdersApi";

        protected override string GetBaseUrl()
        {
            // When true, configuration is skipped and null is returned as the base URL.
            if (!viaInternalBalancer)
            {
                var settings = ClusterConfigClient.Default.Get("topology/orders.api");
                if (settings == null)
                    return null;
                // With no children this returns null; with more than one, SingleOrDefault throws.
                return settings.Children.SingleOrDefault()?.Value;
            }
            return null;
        }

        public IBillingOrdersApiV3Client CreateWithUrl(string url, Guid authToken, ILog log = null)
        {
            return Create(url, authToken, log);
        }
    }
}
