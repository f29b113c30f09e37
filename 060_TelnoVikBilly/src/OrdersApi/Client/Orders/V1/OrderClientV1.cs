/*
 * Wraps the v1 orders API: creating, updating and reading orders, tariffs, discounts, available
 * products and delivery settings, with billing through the bills route. Each method builds a
 * request through the injected command factory with the shared timeout and Strategy.Sequential1,
 * serializes any form into the body, sends it, and maps the response to an OrdersApiResult. Most
 * calls pass the raw response to serializer.SafeParseResponse. CreateAsync, UpdateAsync and
 * BillByOrderAsync first check Success, and the two creating calls also substitute the known id as
 * the body and return the Location header. The three collaborators are set once in the constructor
 * and only read afterwards.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Delivery;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Discounts;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;
using TelnoVik.Billy.OrdersApi.Client.Helpers;
using TelnoVik.Billy.OrdersApi.Client.Models.Delivery;
using Vostok.Clusterclient.Core.Transforms;
using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.OrdersApi.Client.Orders.V1
{
    public class OrderClientV1 : IOrderClientV1
    {
        /// <summary>
        /// requestTimeoutMills is passed unchanged to SetTimeout on each request, so one value
        /// governs every call made by this instance.
        /// </summary>
        public OrderClientV1(INetworkCommandFactory networkCommandFactory, ISerializer serializer, int requestTimeoutMills)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeoutMills = requestTimeoutMills;
        }
        
        /// <summary>
        /// Base path for order routes; bills go to the separate bills route.
        /// </summary>
        private const string baseUrlPart = "orders/v1/orders";

        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly int requestTimeoutMills;
        private readonly ISerializer serializer;

        /// <summary>
        /// Posts the order and bill ids to the bills route as one anonymous object and returns the
        /// parsed id with the Location header.
        /// </summary>
        public async Task<(OrdersApiResult<Guid> result, string? location)> BillByOrderAsync(Guid orderId, Guid billId)
        {
            // SendAndGetNetworkResponseAsync is used because Success and the response headers are
            // read below; ConfigureAwait(false) lets the continuation run without the caller's
            // synchronization context.
            var networkResponse = await networkCommandFactory
                                        .CreatePost("orders/v1/bills", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(new {orderId, billId}), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAndGetNetworkResponseAsync()
                                        .ConfigureAwait(false);
            // Location stays null when the call fails, since the header is read only on success.
            string? location = null;
            if (networkResponse.Success)
            {
                // On success the body is replaced with the serialized billId, so the parsed Guid
                // equals the billId argument; a failed response reaches the parser with its body
                // untouched.
                networkResponse.Value.Body = serializer.Serialize(billId);
                location = networkResponse.Value?.Headers.Get("Location");
            }

            // The parser receives the response on both paths; on failure it sees the server's own
            // body.
            return (serializer.SafeParseResponse<Guid>(networkResponse!), location);
        }

        /// <summary>
        /// Creates the order at the route keyed by orderId; a failed call returns a Failure built
        /// from the status code and error message, with a null Location.
        /// </summary>
        public async Task<(OrdersApiResult<Guid> result, string? location)> CreateAsync(Guid orderId, OrderCreateForm orderForm)
        {
            var networkResponse = await networkCommandFactory
                                        .CreatePost($"{baseUrlPart}/{orderId}", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(orderForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAndGetNetworkResponseAsync()
                                        .ConfigureAwait(false);
            if (!networkResponse.Success)
            {
                return (OrdersApiResult<Guid>.Failure(networkResponse.HttpStatusCode, networkResponse.ErrorMessage), null);
            }

            var location = networkResponse.Value.Headers.Get("Location");
            // Replacing the body with orderId makes the returned Guid equal the argument whatever
            // the server's body held, so orderId X gives result X; the Location header is read
            // first from the same response value.
            networkResponse.Value.Body = serializer.Serialize(orderId);
            return (serializer.SafeParseResponse<Guid>(networkResponse!), location);
        }

        /// <summary>
        /// Replaces the order with PUT and builds the result from the status alone; the response
        /// body is never parsed, so success carries only the status code.
        /// </summary>
        public async Task<OrdersApiResult> UpdateAsync(Guid orderId, OrderCreateForm orderForm)
        {
            var networkResponse = await networkCommandFactory.CreatePut($"{baseUrlPart}/{orderId}", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(orderForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAndGetNetworkResponseAsync()
                                        .ConfigureAwait(false);
            if (!networkResponse.Success)
            {
                return OrdersApiResult.Failure(networkResponse.HttpStatusCode, networkResponse.ErrorMessage);
            }

            return OrdersApiResult.Ok(networkResponse.HttpStatusCode);
        }

        /// <summary>
        /// Reads the order and parses its body as Order.
        /// </summary>
        public async Task<OrdersApiResult<Order>> GetOrderByIdAsync(Guid orderId)
        {
            var networkResponse = await networkCommandFactory
                                        .CreateGet($"{baseUrlPart}/{orderId}", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<Order>(networkResponse!);
        }

        /// <summary>
        /// Posts several tariff positions in one request and parses the reply with the untyped
        /// SafeParseResponse into a non-generic OrdersApiResult.
        /// </summary>
        public async Task<OrdersApiResult> AddTariffsAsync(Guid orderId, OrderPositionForm[] orderPositionForms)
        {
            var networkResponse = await networkCommandFactory
                                        .CreatePost($"{baseUrlPart}/{orderId}/tariffs", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(orderPositionForms), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse(networkResponse!);
        }

        /// <summary>
        /// Deletes the tariffs named in the form; the DELETE carries a body, and the reply is
        /// parsed as a Guid array.
        /// </summary>
        public async Task<OrdersApiResult<Guid[]>> DeleteTariffsFromOrderAsync(Guid orderId, DeleteOrderTariffsForm deleteForm)
        {
            var networkResponse = await networkCommandFactory
                                        .CreateDelete($"{baseUrlPart}/{orderId}/tariffs", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(deleteForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<Guid[]>(networkResponse!);
        }

        /// <summary>
        /// Edits several tariff positions in one PUT, and parses the reply the same way as
        /// AddTariffsAsync into a non-generic result.
        /// </summary>
        public async Task<OrdersApiResult> EditTariffsAsync(Guid orderId, OrderPositionForm[] orderPositionForms)
        {
            var networkResponse = await networkCommandFactory
                                        .CreatePut($"{baseUrlPart}/{orderId}/tariffs", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(orderPositionForms), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse(networkResponse!);
        }

        /// <summary>
        /// Deletes discounts by id, with the id array sent as the DELETE body.
        /// </summary>
        public async Task<OrdersApiResult> DeleteDiscountsAsync(Guid orderId, Guid[] discountIds)
        {
            var networkResponse = await networkCommandFactory
                                        .CreateDelete($"{baseUrlPart}/{orderId}/discounts", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(discountIds), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse(networkResponse!);
        }

        /// <summary>
        /// Adds the discounts described by the form with POST, on the same discounts route that
        /// DeleteDiscountsAsync uses.
        /// </summary>
        public async Task<OrdersApiResult> AddDiscountsAsync(Guid orderId, AddOrderDiscountsForm discountsForm)
        {
            var networkResponse = await networkCommandFactory
                                        .CreatePost($"{baseUrlPart}/{orderId}/discounts", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetBody(serializer.Serialize(discountsForm), serializer.ContentType)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse(networkResponse!);
        }

        /// <summary>
        /// Fetches the discounts that can be applied to the order.
        /// </summary>
        public async Task<OrdersApiResult<ApplicableDiscountsModel>> GetApplicableDiscountsAsync(Guid orderId)
        {
            var networkResponse = await networkCommandFactory
                                        .CreateGet($"{baseUrlPart}/{orderId}/applicableDiscounts", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<ApplicableDiscountsModel>(networkResponse!);
        }

        /// <summary>
        /// Lists the products available for the order, optionally filtered by scenario types taken
        /// from the v0 bills models.
        /// </summary>
        public async Task<OrdersApiResult<AvailableProductsResponse>> GetAvailableProductsAsync(Guid orderId, TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills.OrderType[]? scenarioTypes = null)
        {
            var networkCommand = networkCommandFactory
                .CreateGet($"{baseUrlPart}/{orderId}/availableProducts", serializer.Accept)
                .SetTimeout(requestTimeoutMills)
                .SetRequestStrategy(Strategy.Sequential1);
            // The scenario query parameter is added only when scenarioTypes is non-null, so null
            // sends the request with no scenario filter; an empty array is not null and still goes
            // through AddQueryParameter.
            if (scenarioTypes != null) networkCommand.AddQueryParameter("scenario", scenarioTypes);
            var networkResponse = await networkCommand
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            return serializer.SafeParseResponse<AvailableProductsResponse>(networkResponse!);
        }

        /// <summary>
        /// Reads the order's delivery settings.
        /// </summary>
        public async Task<OrdersApiResult<OrderDelivery>> GetDeliveryAsync(Guid orderId)
        {
            var networkResponse = await networkCommandFactory
                                        .CreateGet($"{baseUrlPart}/{orderId}/delivery", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<OrderDelivery>(networkResponse!);
        }

        /// <summary>
        /// Replaces the order's delivery settings with PUT and returns an untyped result.
        /// </summary>
        public async Task<OrdersApiResult> SetDeliveryAsync(Guid orderId, OrderDelivery delivery)
        {
            var networkResponse = await networkCommandFactory
                                        .CreatePut($"{baseUrlPart}/{orderId}/delivery", serializer.Accept)
                                        .SetBody(serializer.Serialize(delivery), serializer.ContentType)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse(networkResponse!);
        }

        /// <summary>
        /// Sends a GET to the delivery/necessity subroute and parses the body as
        /// DeliveryAvailabilityResponse.
        /// </summary>
        public async Task<OrdersApiResult<DeliveryAvailabilityResponse>> GetDeliveryNecessityAsync(Guid orderId)
        {
            var networkResponse = await networkCommandFactory
                                        .CreateGet($"{baseUrlPart}/{orderId}/delivery/necessity", serializer.Accept)
                                        .SetTimeout(requestTimeoutMills)
                                        .SetRequestStrategy(Strategy.Sequential1)
                                        .Build()
                                        .SendAsync()
                                        .ConfigureAwait(false);
            return serializer.SafeParseResponse<DeliveryAvailabilityResponse>(networkResponse!);
        }

        /// <summary>
        /// Searches for delivery points with POST because the search request travels as a body; the
        /// reply is parsed as GetDeliveryPartnersSuccessResult, which pairs the partner lists with
        /// the sale type and its reasons.
        /// </summary>
        public async Task<OrdersApiResult<GetDeliveryPartnersSuccessResult>> GetAvailableDeliveryPoints(Guid orderId, GetAvailableDeliveryPointsRequest request)
        {
            var networkResponse = await networkCommandFactory
                .CreatePost($"{baseUrlPart}/{orderId}/delivery/findAvailablePoints", serializer.Accept)
                .SetBody(serializer.Serialize(request), serializer.ContentType)
                .SetTimeout(requestTimeoutMills)
                .SetRequestStrategy(Strategy.Sequential1)
                .Build()
                .SendAsync()
                .ConfigureAwait(false);
            return serializer.SafeParseResponse<GetDeliveryPartnersSuccessResult>(networkResponse!);
        }
    }
}
