// Own assembly TelnoVik.Talk.Platform.Billing.Orders, which the first commit does not hold; written from its caller (part 054).
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.OrdersApi.Client;
using TelnoVik.Talk.GarroRia.Configuration;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Talk.Platform.Billing.Orders.Client;

public class BillingOrdersApiClient : IBillingOrdersApiClient
{
    private readonly TelnoVik.Billy.OrdersApi.Client.IBillingOrdersApiClient _ordersApiClient;

    public BillingOrdersApiClient(PortalServiceConfiguration portalServiceConfiguration, ILog log)
    {
        _ordersApiClient = BillingOrdersApiClientFactory.NginxInstance.Create(new Guid(portalServiceConfiguration.PortalApiKey), log);
    }

    /// <summary>A good without a bill has no bill to read: that is an error.</summary>
    public async Task<Bill> GetBillById(Guid? billId)
    {
        if (billId == null)
            throw new ArgumentNullException(nameof(billId));
        return (await _ordersApiClient.Bill.GetBillByIdAsync(billId.Value)).EnsuredValue;
    }
}
