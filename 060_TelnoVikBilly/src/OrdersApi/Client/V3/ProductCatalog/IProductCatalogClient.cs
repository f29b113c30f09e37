/*
 * Sends one precalculation request to the V3 catalog and returns either its response or an
 * OrdersApiBaseError.
 */
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

namespace TelnoVik.Billy.OrdersApi.Client.V3.ProductCatalog;

public interface IProductCatalogClient
{
    Task<OrdersApiResult<PrecalculatedResponse, OrdersApiBaseError>> Precalculate(PrecalculateRequest request);
}
