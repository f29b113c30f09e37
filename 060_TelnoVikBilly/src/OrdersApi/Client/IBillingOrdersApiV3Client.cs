/*
 * Aggregate over the V3 API: catalog precalculation, order feeds and lookup, carts, and postpay
 * billing, all taken from V3 namespaces.
 */
using TelnoVik.Billy.OrdersApi.Client.V3.Carts;
using TelnoVik.Billy.OrdersApi.Client.V3.Orders;
using TelnoVik.Billy.OrdersApi.Client.V3.Postpay;
using TelnoVik.Billy.OrdersApi.Client.V3.ProductCatalog;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public interface IBillingOrdersApiV3Client
    {
        IProductCatalogClient ProductCatalog { get; }

        IOrdersClient Orders { get; }

        ICartsClient Carts { get; }

        IPostpayClient Postpay { get; }
    }
}
