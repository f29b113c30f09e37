/*
 * Fetches delivery settings for a batch of tariff ids in one call and returns them as an array.
 */
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.DeliverySettings;

namespace TelnoVik.Billy.OrdersApi.Client.Delivery
{
    public interface IDeliveryClient
    {
        Task<OrdersApiResult<DeliverySetting[]>> GetSettingsForTariffsAsync(string[] tariffsIds);
    }
}
