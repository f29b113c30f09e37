/*
 * Bundles the orders API sub-clients for abonents, product catalog, bills, delivery and orders
 * behind one object. The constructor only stores the network command factory and serializer. Each
 * sub-client is built on the first read of its property from those two and the shared timeout
 * constant, then cached in its field so later reads return the same instance.
 */
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Abonent;
using TelnoVik.Billy.OrdersApi.Client.Bill;
using TelnoVik.Billy.OrdersApi.Client.Delivery;
using TelnoVik.Billy.OrdersApi.Client.Orders;
using TelnoVik.Billy.OrdersApi.Client.ProductCatalog;
using TelnoVik.Billy.OrdersApi.Client.V3;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public class BillingOrdersApiClient : IBillingOrdersApiClient
    {
        /// <summary>
        /// Passed unchanged to each of the five sub-clients built here, so changing it changes the
        /// timeout for all of them.
        /// </summary>
        private const int requestTimeoutMills = 100000;

        public BillingOrdersApiClient(
            INetworkCommandFactory networkCommandFactory,
            ISerializer serializer)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
        }

        /// <summary>
        /// The ?? assignment constructs a client only while the field is null and stores it, so
        /// every later read returns the cached instance.
        /// </summary>
        public IAbonentClient Abonents { get { return abonentsClient ?? (abonentsClient = new AbonentClient(networkCommandFactory, serializer, requestTimeoutMills)); } }
        public IProductCatalogClient ProductCatalog { get { return productCatalogClient ?? (productCatalogClient = new ProductCatalogClient(networkCommandFactory, serializer, requestTimeoutMills)); } }
        public IBillClient Bill { get { return billClient ?? (billClient = new BillClient(networkCommandFactory, serializer, requestTimeoutMills)); } }
        public IDeliveryClient Delivery { get { return deliveryClient ?? (deliveryClient = new DeliveryClient(networkCommandFactory, serializer, requestTimeoutMills)); } }
        public IOrdersClient Orders { get { return orders ?? (orders = new OrdersClient(networkCommandFactory, serializer, requestTimeoutMills)); } }

        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly ISerializer serializer;
        private IAbonentClient abonentsClient;
        private IBillClient billClient;
        private IDeliveryClient deliveryClient;
        private IOrdersClient orders;
        private IProductCatalogClient productCatalogClient;
    }
}
