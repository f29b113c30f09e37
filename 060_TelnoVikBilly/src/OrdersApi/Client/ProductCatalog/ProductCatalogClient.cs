/*
 * Wraps the product catalog endpoints: offers, position calculation, tariff scales, product info,
 * recipient settings and tariff news. Each method builds one request from the factory with the
 * shared timeout. POSTs serialize the form into the body, and GETs put the arguments in the query.
 * The method then sends the request and hands the response to SafeParseResponse to get a typed
 * array result. Unlike the order and cart clients, it sets no request strategy and sends with
 * SendAsync. The class keeps no state beyond the three constructor values.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductCatalog;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductInfo;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.TariffPolicy;

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;
using BillCreateForm = TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills.BillCreateForm;

namespace TelnoVik.Billy.OrdersApi.Client.ProductCatalog
{
    /// <inheritdoc/>
    [PublicAPI]
    public class ProductCatalogClient : IProductCatalogClient
    {
        /// <summary>
        /// This prefix is used by every method except GetProductsInfoAsync, which calls
        /// orders/products/info directly.
        /// </summary>
        private const string baseUrlPart = "pcat/v0";
        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly int requestTimeoutMills;
        private readonly ISerializer serializer;

        ///  <param name="networkCommandFactory">Фабрика сетевых команд</param>
        /// <param name="serializer">Реализация сериализатора</param>
        /// <param name="requestTimeoutMills">Таймаут запроса в миллисекундах</param>
        public ProductCatalogClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer, int requestTimeoutMills)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeoutMills = requestTimeoutMills;
        }
        
        /// <inheritdoc/>
        public async Task<OrdersApiResult<ApiScenarioModel[]>> GetOffersAsync(GetOffersForm form)
        {
            // The whole form is serialized as the POST body, and the reply is read as an array of
            // scenario models.
            var response = await networkCommandFactory.CreatePost($"{baseUrlPart}/offers", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .SetBody(serializer.Serialize(form), serializer.ContentType)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            // Parsing is left to the shared helper, so success, status code and error text follow
            // the helper's rules for every method here.
            return serializer.SafeParseResponse<ApiScenarioModel[]>(response);
        }

        /// <inheritdoc/>
        /// <returns>Позиции в запрошенном биле с подсчитанными стоимостями и рассчитанными проблемами</returns>
        public async Task<OrdersApiResult<ApiCalculatedPositionModel[]>> CalculatePositionAsync(BillCreateForm form)
        {
            // The form type is the V0 BillCreateForm chosen by the alias at the top, so a form
            // from another models version does not fit here.
            var response = await networkCommandFactory.CreatePost($"{baseUrlPart}/calculate", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .SetBody(serializer.Serialize(form), serializer.ContentType)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            return serializer.SafeParseResponse<ApiCalculatedPositionModel[]>(response);
        }

        /// <inheritdoc/>
        /// <returns>Тарифы для запрошенного продукта</returns>
        public async Task<OrdersApiResult<ApiTariffModel[]>> GetScaleAsync(string productId)
        {
            // productId travels as a query parameter of a GET, as in pcat/v0/scale?productId=...
            // rather than in the path or a body.
            var response = await networkCommandFactory.CreateGet($"{baseUrlPart}/scale", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .AddQueryParameter("productId", productId)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            return serializer.SafeParseResponse<ApiTariffModel[]>(response);
        }

        /// <inheritdoc/>
        public async Task<OrdersApiResult<ProductInfo[]>> GetProductsInfoAsync()
        {
            // This path skips baseUrlPart, so product info comes from the orders section rather
            // than from pcat/v0.
            var response = await networkCommandFactory.CreateGet("orders/products/info", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);

            return serializer.SafeParseResponse<ProductInfo[]>(response);
        }

        /// <inheritdoc/>
        public async Task<OrdersApiResult<RecipientSettingsResponseApiModel[]>> GetRecipientSettingsAsync(RecipientSettingsForm form)
        {
            // This is a POST like GetOffersAsync, with the recipient settings form as its body.
            var response = await networkCommandFactory.CreatePost($"{baseUrlPart}/recipientSettings", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .SetBody(serializer.Serialize(form), serializer.ContentType)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            return serializer.SafeParseResponse<RecipientSettingsResponseApiModel[]>(response);
        }

        /// <inheritdoc/>
        public async Task<OrdersApiResult<ExternalTariffWIthTimestamps[]>> GetTariffNewsAsync(long binaryTimestamp, int count)
        {
            // Both numbers go into the query string of pcat/v0/tariffs/news. They are passed
            // through unchecked, so a zero or negative count reaches the server as is.
            var response = await networkCommandFactory.CreateGet($"{baseUrlPart}/tariffs/news", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .AddQueryParameter("binaryTimestamp", binaryTimestamp)
                .AddQueryParameter("count", count)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            return serializer.SafeParseResponse<ExternalTariffWIthTimestamps[]>(response);
        }
    }
}
