/*
 * Starts the final step of a cart, turning it into an order or a bill, and reads the progress of
 * that step through version 3 of the carts endpoints. The two start methods send a bodiless PUT to
 * orders/v3/carts/{cartId}/order or /bill and parse a Guid wrapped in Box. The two status methods
 * GET asyncorderstatus or asyncbillstatus for the same cart. Nothing here waits or polls: a caller
 * starts a process and then calls the matching status method itself. Every response is parsed with
 * SafeParseResponseWithErrorModels, which gives OrdersApiBaseError as the error type.
 */
using System;
using System.Threading.Tasks;

using JetBrains.Annotations;
using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts.CartWorkflowFinalization;

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

/// <inheritdoc />
[PublicAPI]
public class CartWorkflowFinalizationClient : ICartWorkflowFinalization
{
    private const string baseUrlPart = "orders/v3/carts";
    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;
    private readonly int requestTimeoutMilliseconds;

    /// <param name="networkCommandFactory">Фабрика сетевых команд</param>
    /// <param name="serializer">Реализация сериализатора</param>
    /// <param name="requestTimeoutMilliseconds">Таймаут запроса в миллисекундах</param>
    public CartWorkflowFinalizationClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer,
        int requestTimeoutMilliseconds)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMilliseconds = requestTimeoutMilliseconds;
    }

    public async Task<OrdersApiResult<Box<Guid>, OrdersApiBaseError>> StartOrderCreationProcess(Guid cartId)
    {
        // The PUT has no body, so the cart id in the path is the only input; the reply is parsed
        // as Box<Guid>.
        var result = await networkCommandFactory.CreatePut($"{baseUrlPart}/{cartId}/order", serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<Box<Guid>>(result);
    }

    public async Task<OrdersApiResult<Box<Guid>, OrdersApiBaseError>> StartBillCreationProcess(Guid cartId)
    {
        // This is the same as StartOrderCreationProcess but on the bill path. The two calls differ
        // only in the last path segment.
        var result = await networkCommandFactory.CreatePut($"{baseUrlPart}/{cartId}/bill", serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<Box<Guid>>(result);
    }

    public async Task<OrdersApiResult<CartWorkflowFinalizationStatusModel, OrdersApiBaseError>> GetAsyncOrderStatus(
        Guid cartId)
    {
        // Status reads use Forking3 instead of Sequential1, so up to three requests to different
        // replicas can be in flight when the first one is slow.
        var result = await networkCommandFactory.CreateGet($"{baseUrlPart}/{cartId}/asyncorderstatus",
                serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Forking3)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<CartWorkflowFinalizationStatusModel>(result);
    }

    public async Task<OrdersApiResult<CartWorkflowFinalizationStatusModel, OrdersApiBaseError>> GetAsyncBillStatus(
        Guid cartId)
    {
        // Mirrors GetAsyncOrderStatus for a bill, with the same status model and strategy.
        var result = await networkCommandFactory.CreateGet($"{baseUrlPart}/{cartId}/asyncbillstatus",
                serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Forking3)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<CartWorkflowFinalizationStatusModel>(result);
    }
}
