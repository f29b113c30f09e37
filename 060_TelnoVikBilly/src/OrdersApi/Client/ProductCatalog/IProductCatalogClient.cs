/*
 * Catalog reads and calculations on V0 models: offers, position pricing from a bill form, a
 * product's tariff scale, product info, recipient settings and a feed of tariff changes.
 */
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductCatalog;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductInfo;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.TariffPolicy;

namespace TelnoVik.Billy.OrdersApi.Client.ProductCatalog
{
    public interface IProductCatalogClient
    {
        /// <summary>
        /// The offer, calculation and recipient-settings calls return API-facing model types, so
        /// callers must map them rather than expect the internal models.
        /// </summary>
        Task<OrdersApiResult<ApiScenarioModel[]>> //внимание, возвращаем не ScenarioModel а ApiScenarioModel
                                                  GetOffersAsync(GetOffersForm form);

        Task<OrdersApiResult<ApiCalculatedPositionModel[]>> //внимание, аналогично, возвращаем ApiCalculatedPositionModel
                                                            CalculatePositionAsync(BillCreateForm form);

        Task<OrdersApiResult<ApiTariffModel[]>> GetScaleAsync(string productId);
        Task<OrdersApiResult<ProductInfo[]>> GetProductsInfoAsync();

        Task<OrdersApiResult<RecipientSettingsResponseApiModel[]>> //внимание, тут все тоже по-другом
                                                                   GetRecipientSettingsAsync(RecipientSettingsForm recipientSettingsForm);

        /// <summary>
        /// Takes a binary timestamp and a count, and returns tariffs together with their
        /// timestamps.
        /// </summary>
        Task<OrdersApiResult<ExternalTariffWIthTimestamps[]>> GetTariffNewsAsync(long binaryTimestamp, int count);
    }
}
