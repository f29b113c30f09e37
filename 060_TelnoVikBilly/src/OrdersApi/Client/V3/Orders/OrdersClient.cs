using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Orders;

/// <summary>
/// Client for the order change feed, order states and switching order processing on and off.
/// </summary>
public class OrdersClient : IOrdersClient
{
    private const string baseUrlPart = "orders/v3/orders";

    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly int requestTimeoutMilliseconds;
    private readonly ISerializer serializer;

    /// <summary>
    /// Класс работы с заказами
    /// </summary>
    /// <param name="networkCommandFactory">Вокстовый клиент, используемый для выполнения http запросов</param>
    /// <param name="serializer">Сериализатор</param>
    /// <param name="requestTimeoutMilliseconds">Время жизни http запроса</param>
    public OrdersClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer,
        int requestTimeoutMilliseconds)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMilliseconds = requestTimeoutMilliseconds;
    }

    /// <summary>
    /// Метод получения событий изменений заказов (OrderFeed) с некоторой отметки времени.
    /// <para>
    /// Не гарантируется, что возвращенные данные будут актуальны в момент возвращения.
    /// P.S. Гарантируется, что за одну последовательную итерацию события не будут потеряны
    /// </para>
    /// </summary>
    /// <param name="exclusiveTimestamp">Временная отметка</param>
    /// <returns>Список событий</returns>
    public async Task<OrdersApiResult<OrderFeedResponse, OrdersApiBaseError>> GetOrderFeed(
        long exclusiveTimestamp)
    {
        // The timestamp is exclusive: events exactly at it are not returned, so the next call can
        // pass the last timestamp already seen.
        var queryResponse = await networkCommandFactory
            .CreateGet(
                baseUrlPart + $"/news?exclusiveTimestamp={exclusiveTimestamp}", serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        
        return serializer.SafeParseResponseWithErrorModels<OrderFeedResponse>(queryResponse);
    }

    /// <summary>
    /// Метод получения текущего состояния (OrderState) указанных заказов
    /// </summary>
    /// <param name="orderIds">Список идентификаторов заказов</param>
    public async Task<OrdersApiResult<OrdersApiBatchResult<Guid, OrderModel,
        TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.OrderSearchError>[], OrdersApiBaseError>> FindOrdersByIds(
        Guid[] orderIds)
    {
        // Each id becomes a repeated orderIds query parameter, so the URL grows with the array. An
        // empty array sends the request with no parameters.
        var queryResponse = await networkCommandFactory
            .CreateGet("orders/v3/orders/search/id?" + string.Join("&", orderIds.Select(x => $"orderIds={x}")),
                serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<OrdersApiBatchResult<Guid, OrderModel,
            TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.OrderSearchError>[]>(queryResponse);
    }
    
    /// <summary>
    /// Метод включает обработку заказа
    /// </summary>
    /// <param name="orderId">Идентификатор заказа</param>
    public async Task<OrdersApiResult<Success, OrdersApiBaseError>> ActivateOrder(Guid orderId)
    {
        // Activation is sent as GET, and Sequential1 keeps it on a single replica at a time.
        var queryResponse = await networkCommandFactory
            .CreateGet(baseUrlPart + $"/{orderId}/activate", serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        
        return serializer.SafeParseResponseWithErrorModels<Success>(queryResponse);
    }

    /// <summary>
    /// Switches off processing of the order. It mirrors ActivateOrder with the deactivate path.
    /// </summary>
    public async Task<OrdersApiResult<Success, OrdersApiBaseError>> DeactivateOrder(Guid orderId)
    {
        var queryResponse = await networkCommandFactory
            .CreateGet(baseUrlPart + $"/{orderId}/deactivate", serializer.Accept)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        
        return serializer.SafeParseResponseWithErrorModels<Success>(queryResponse);
    }

    /// <summary>
    /// Метод получения всех событий изменения заказов.
    /// Метод релизован через имплементацию двух других методов: 
    /// <seealso cref="OrdersClient.GetOrderFeed(long)"/>
    /// <seealso cref="OrdersClient.FindOrdersByIds(Guid[])"/>
    /// </summary>
    /// <param name="exclusiveTimestamp">Временная отметка</param>
    /// <returns>Список событий</returns>
    public async Task<OrdersApiResult<OrdersApiBatchResult<Guid, OrderModel,
        TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.OrderSearchError>[], OrdersApiBaseError>> GetFullStateOrderFeed(
        long exclusiveTimestamp)
    {
        // The feed is read first and then the full states of its order ids are fetched. The states
        // may be newer than the feed events.
        var feed = await GetOrderFeed(exclusiveTimestamp)
            .ConfigureAwait(false);
        // A feed error is passed on with its status and no state lookup is made.
        if (feed?.Error != null)
            return OrdersApiResult<OrdersApiBatchResult<Guid, OrderModel,
                TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.OrderSearchError>[], OrdersApiBaseError>.Failure(feed.HttpStatusCode,
                feed.Error);
        // This assumes Value is set whenever Error is null.
        return await FindOrdersByIds(feed.Value.Items.Select(x => x.Id).ToArray())
            .ConfigureAwait(false);
    }
}
