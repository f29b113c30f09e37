/*
 * Sends HTTP calls for orders and bills on the v0 orders API and turns each response into an
 * OrdersApiResult. Every method asks the injected command factory for a request, applies the
 * shared timeout and Strategy.Sequential1, adds a serialized body where the call has one, sends
 * it, and hands the response to serializer.SafeParseResponse. The two creating calls also return
 * the Location header, and CreateAsync overwrites the body with the order id before parsing. The
 * factory, serializer and timeout are fixed in the constructor and only read afterwards.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;
using TelnoVik.Billy.OrdersApi.Client.Helpers;
using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.OrdersApi.Client.Orders.V0
{
    public class OrderClientV0 : IOrderClientV0
    {
        /// <summary>
        /// requestTimeoutMills is passed unchanged to SetTimeout on every request made by this
        /// instance.
        /// </summary>
        public OrderClientV0(INetworkCommandFactory networkCommandFactory, ISerializer serializer, int requestTimeoutMills)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeoutMills = requestTimeoutMills;
        }
        
        /// <summary>
        /// Base path for order routes; BillByOrderAsync posts to the separate bills route instead.
        /// </summary>
        private const string baseUrlPart = "orders/v0/orders";

        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly int requestTimeoutMills;
        private readonly ISerializer serializer;

        /// <summary>
        /// Posts the order and bill ids as one anonymous object to the bills route, parses the
        /// server's own body as a Guid, and returns it together with the Location header.
        /// </summary>
        public async Task<(OrdersApiResult<Guid> result, string? location)> BillByOrderAsync(Guid orderId, Guid billId)
        {
            // SendAndGetNetworkResponseAsync is used here because the method reads headers from
            // the response; ConfigureAwait(false) lets the continuation run without the caller's
            // synchronization context.
            var networkResponse = await networkCommandFactory.CreatePost("orders/v0/bills", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(new {orderId, billId}), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAndGetNetworkResponseAsync()
                                        .ConfigureAwait(false);
            var result = serializer.SafeParseResponse<Guid>(networkResponse!);
            var location = networkResponse.Value.Headers.Get("Location");
            return (result, location);
        }
        
        /// <summary>
        /// Posts the order form to the route keyed by orderId and returns the parsed id with the
        /// Location header.
        /// </summary>
        public async Task<(OrdersApiResult<Guid> result, string? location)> CreateAsync(Guid orderId, OrderCreateForm orderForm)
        {
            var networkResponse = await networkCommandFactory.CreatePost($"{baseUrlPart}/{orderId}", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(orderForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAndGetNetworkResponseAsync()
                                        .ConfigureAwait(false);
            var location = networkResponse.Value.Headers.Get("Location");
            // The body is replaced with the serialized orderId before parsing, so the Guid in the
            // result is the orderId argument rather than what the server sent; for example,
            // orderId X yields result X.
            networkResponse.Value.Body = serializer.Serialize(orderId);
            return (serializer.SafeParseResponse<Guid>(networkResponse!), location);
        }
        
        /// <summary>
        /// Reads one order by id and parses the response body as Order.
        /// </summary>
        public async Task<OrdersApiResult<Order>> GetOrderByIdAsync(Guid orderId)
        {
            var networkResponse = await networkCommandFactory.CreateGet($"{baseUrlPart}/{orderId}", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<Order>(networkResponse!);
        }
        
        /// <summary>
        /// Posts a single tariff position to the order and parses the reply body as a Guid.
        /// </summary>
        public async Task<OrdersApiResult<Guid>> AddTariffAsync(Guid orderId, OrderPositionForm orderPositionForm)
        {
            var networkResponse = await networkCommandFactory.CreatePost($"{baseUrlPart}/{orderId}/tariffs", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(orderPositionForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<Guid>(networkResponse!);
        }
        
        /// <summary>
        /// Sends a DELETE that carries a body naming the tariffs, and parses the reply as a Guid
        /// array.
        /// </summary>
        public async Task<OrdersApiResult<Guid[]>> DeleteTariffsFromOrderAsync(Guid orderId, DeleteOrderTariffsForm deleteForm)
        {
            var networkResponse = await networkCommandFactory.CreateDelete($"{baseUrlPart}/{orderId}/tariffs", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(deleteForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<Guid[]>(networkResponse!);
        }
    }
}
