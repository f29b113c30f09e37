/*
 * HTTP client that fetches delivery settings for a set of tariffs through one POST, mapping the
 * reply to an OrdersApiResult.
 */
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.DeliverySettings;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.Delivery;

public class DeliveryClient : IDeliveryClient
{
    /// <summary>
    /// Stores the factory, serializer and timeout for its single request.
    /// </summary>
    public DeliveryClient(
        INetworkCommandFactory networkCommandFactory,
        ISerializer serializer,
        int requestTimeoutMills)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMills = requestTimeoutMills;
    }

    /// <summary>
    /// The tariff ids go as the serialized request body of a POST rather than as query parameters.
    /// The reply is parsed as an array of settings, under the shared timeout.
    /// </summary>
    public async Task<OrdersApiResult<DeliverySetting[]>> GetSettingsForTariffsAsync(string[] tariffsIds)
    {
        var result = await networkCommandFactory
                           .CreatePost("orders/v0/delivery/settings", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .SetBody(serializer.Serialize(tariffsIds), serializer.ContentType)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<DeliverySetting[]>(result);
    }

    private const string baseUrlPart = "orders/v0/delivery";
    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly int requestTimeoutMills;
    private readonly ISerializer serializer;
}
