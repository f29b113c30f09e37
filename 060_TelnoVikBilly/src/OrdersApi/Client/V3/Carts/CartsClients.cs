/*
 * Builds HTTP requests to the cart endpoints under "orders/v3/carts" and turns the raw responses
 * into OrdersApiResult values with the shared serializer helper. CartsClient fetches a cart, or
 * its calculated form, with GET requests sent using the Forking2 strategy. It creates or replaces
 * a cart by serializing a CartCreateRequest into a POST or PUT body sent with Sequential1. Every
 * request uses the timeout passed to the constructor. The tariff, discount, delivery and
 * workflow-finalization sub-clients it receives are only exposed as properties and never called
 * here.
 */
using System;
using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

public class CartDeliveryClient : ICartDeliveryClient
{
}

public class CartsClient : ICartsClient
{
    /// <summary>
    /// Path prefix for all four requests; the cart id is appended as "/{cartId}/", so a cart with
    /// id X is read, created and edited at "orders/v3/carts/X/".
    /// </summary>
    private const string baseUrlPart = "orders/v3/carts";

    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;
    private readonly int requestTimeoutMilliseconds;

    /// <summary>
    /// The sub-clients are stored once and only handed out through properties; the factory,
    /// serializer and timeout are used by every request this class builds.
    /// </summary>
    public CartsClient(ICartTariffsClient tariffs,
        ICartDiscountsClient discounts,
        ICartDeliveryClient delivery,
        ICartWorkflowFinalization workflowFinalization,
        INetworkCommandFactory networkCommandFactory,
        ISerializer serializer,
        int requestTimeoutMilliseconds)
    {
        Tariffs = tariffs;
        Discounts = discounts;
        Delivery = delivery;
        WorkflowFinalization = workflowFinalization;
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMilliseconds = requestTimeoutMilliseconds;
    }

    /// <summary>
    /// Получить на корзину
    /// </summary>
    /// <param name="cartId">Идентификатор корзины</param>
    public async Task<OrdersApiResult<CartModelBase, OrdersApiBaseError>> GetAsync(Guid cartId)
    {
        // Reads are sent with Forking2, while CreateAsync and EditAsync use Sequential1.
        var queryResponse = await networkCommandFactory.CreateGet(baseUrlPart + $"/{cartId}/", serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Forking2)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        // The helper decides from the raw response whether the result carries a CartModelBase or
        // an OrdersApiBaseError.
        return serializer.SafeParseResponseWithErrorModels<CartModelBase>(queryResponse);
    }


    /// <summary>
    /// Получить рассчитанные данные на корзину.
    /// Например текущее состояние корзины, правила и цены с учетом оплаты по правилам
    /// </summary>
    /// <param name="cartId">Идентификатор корзины</param>
    public async Task<OrdersApiResult<CalculatedCartModelBase, OrdersApiBaseError>> GetCalculatedAsync(
        Guid cartId)
    {
        // Escaping leaves "calculated" unchanged because it has no reserved characters, so the
        // path is "orders/v3/carts/X/calculated", without the trailing slash that GetAsync uses.
        var queryResponse = await networkCommandFactory.CreateGet(baseUrlPart + $"/{cartId}/" + Uri.EscapeDataString("calculated"), serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Forking2)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        return serializer.SafeParseResponseWithErrorModels<CalculatedCartModelBase>(queryResponse);
    }

    /// <summary>
    /// Создать корзину
    /// </summary>
    /// <param name="cartId">Идентификатор корзины</param>
    /// <param name="cartCreateRequest">Конфигурационные данные корзины</param>
    public async Task<OrdersApiResult<CartCreateResponse, OrdersApiBaseError>> CreateAsync(Guid cartId,
        CartCreateRequest cartCreateRequest)
    {
        // POST to the same URL as GetAsync; the request body is the serialized CartCreateRequest,
        // labelled with the serializer's content type.
        var request = networkCommandFactory.CreatePost(baseUrlPart + $"/{cartId}/",
                serializer.Accept)
            .SetBody(serializer.Serialize(cartCreateRequest), serializer.ContentType)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1);
        var queryResponse = await request
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        return serializer.SafeParseResponseWithErrorModels<CartCreateResponse>(queryResponse);
    }

    /// <summary>
    /// Изменить корзину
    /// </summary>
    /// <param name="cartId">Идентификатор корзины</param>
    /// <param name="cartCreateRequest">Конфигурационные данные корзины</param>
    public async Task<OrdersApiResult<CartCreateResponse, OrdersApiBaseError>> EditAsync(Guid cartId,
        CartCreateRequest cartCreateRequest)
    {
        // Differs from CreateAsync only in using PUT; the URL, body and response type are
        // identical.
        var request = networkCommandFactory.CreatePut(baseUrlPart + $"/{cartId}/",
                serializer.Accept)
            .SetBody(serializer.Serialize(cartCreateRequest), serializer.ContentType)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1);
        var queryResponse = await request
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        return serializer.SafeParseResponseWithErrorModels<CartCreateResponse>(queryResponse);
    }

    /// <summary>
    /// Set once in the constructor and never reassigned.
    /// </summary>
    public ICartTariffsClient Tariffs { get; }
    public ICartDiscountsClient Discounts { get; }
    public ICartDeliveryClient Delivery { get; }
    public ICartWorkflowFinalization WorkflowFinalization { get; }
}

public class CartDiscountsClient : ICartDiscountsClient
{
}
