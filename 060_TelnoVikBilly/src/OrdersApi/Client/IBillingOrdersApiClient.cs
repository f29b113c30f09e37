/*
 * Aggregate client that exposes the orders API as separate sub-clients for subscribers, product
 * catalog, bills, delivery and orders, so callers reach each area through one object.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductCatalog;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Delivery;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.OrdersApi.Client.Abonent;
using TelnoVik.Billy.OrdersApi.Client.Bill;
using TelnoVik.Billy.OrdersApi.Client.Delivery;
using TelnoVik.Billy.OrdersApi.Client.Models.Delivery;
using TelnoVik.Billy.OrdersApi.Client.Orders;
using TelnoVik.Billy.OrdersApi.Client.Orders.V0;

using TelnoVik.Billy.OrdersApi.Client.Orders.V1;
using TelnoVik.Billy.OrdersApi.Client.Orders.V2;
using TelnoVik.Billy.OrdersApi.Client.ProductCatalog;
using TelnoVik.Billy.OrdersApi.Client.V3.Carts;
using TelnoVik.Billy.OrdersApi.Client.V3.Postpay;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public interface IBillingOrdersApiClient
    {
        IAbonentClient Abonents { get; }

        /// <summary>
        /// This is the catalog client from the ProductCatalog namespace, which works on V0 models,
        /// not the V3 interface of the same name.
        /// </summary>
        IProductCatalogClient ProductCatalog { get; }

        IBillClient Bill { get; }

        IDeliveryClient Delivery { get; }

        /// <summary>
        /// This is the versioned IOrdersClient that exposes V0, V1 and V2, not the V3 interface of
        /// the same name.
        /// </summary>
        IOrdersClient Orders { get; }
    }
}
