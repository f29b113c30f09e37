/*
 * Bundles the version 3 orders API sub-clients for product catalog, orders, carts and postpay,
 * building each one on the first read of its property and caching it in its field. All of them
 * share the network command factory and serializer passed to the constructor. Product catalog also
 * receives the cluster config client, and postpay is built without the timeout constant.
 */
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.V3.Carts;
using TelnoVik.Billy.OrdersApi.Client.V3.Orders;
using TelnoVik.Billy.OrdersApi.Client.V3.Postpay;
using TelnoVik.Billy.OrdersApi.Client.V3.ProductCatalog;

using Vostok.ClusterConfig.Client.Abstractions;

namespace TelnoVik.Billy.OrdersApi.Client.V3
{
    public class BillingOrdersApiV3Client : IBillingOrdersApiV3Client
    {
        private const int requestTimeoutMills = 100000;

        public BillingOrdersApiV3Client(INetworkCommandFactory networkCommandFactory, ISerializer serializer, IClusterConfigClient clusterConfigClient)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.clusterConfigClient = clusterConfigClient;
        }

        public IProductCatalogClient ProductCatalog => productCatalogClient ?? (productCatalogClient = new ProductCatalogClient(networkCommandFactory, serializer, clusterConfigClient, requestTimeoutMills));
        public IOrdersClient Orders => ordersClient ?? (ordersClient = new OrdersClient(networkCommandFactory, serializer, requestTimeoutMills));
        /// <summary>
        /// Carts is assembled from four parts: the tariffs and workflow finalization parts get the
        /// network stack and timeout, while the discounts and delivery parts take no arguments. The
        /// carts client itself also receives the factory, serializer and timeout.
        /// </summary>
        public ICartsClient Carts => cartsClient ?? (cartsClient = new CartsClient(new CartTariffsClient(networkCommandFactory, serializer, requestTimeoutMills),
                                                                                        new CartDiscountsClient(),
                                                                                        new CartDeliveryClient(),
                                                                                        new CartWorkflowFinalizationClient(networkCommandFactory, serializer, requestTimeoutMills),
                                                                                        networkCommandFactory, serializer, requestTimeoutMills));
        public IPostpayClient Postpay => postpayClient ?? (postpayClient = new PostpayClient(networkCommandFactory, serializer));

        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly ISerializer serializer;
        /// <summary>
        /// Stored only to be passed to ProductCatalogClient.
        /// </summary>
        private readonly IClusterConfigClient clusterConfigClient;
        private ICartsClient cartsClient;
        private IOrdersClient ordersClient;
        private IPostpayClient postpayClient;
        private IProductCatalogClient productCatalogClient;
    }
}
