/*
 * Calls version 2 of the orders endpoints to start billing an order and to read an order's status,
 * and combines the two into a start-then-poll wait. BillByOrderAsync posts the order and bill ids
 * and returns the parsed result together with the Location header.
 * BillByOrderAndWaitForCompletionAsync calls it once, then calls GetStatusAsync repeatedly until
 * the status is Created or Error or the time budget runs out. All requests share the constructor's
 * factory, serializer and timeout, and use the Sequential1 strategy, which tries replicas one
 * after another.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using JetBrains.Annotations;

using TelnoVik.Billy.Billing.OrdersApi.Models.V2.Orders;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.Orders.V2
{
    /// <inheritdoc/>
    [PublicAPI]
    internal class OrderClientV2 : IOrderClientV2
    {
        private const string baseUrlPart = "orders/v2/orders";
        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly int requestTimeoutMills;
        private readonly ISerializer serializer;

        /// <param name="networkCommandFactory">Фабрика сетевых команд</param>
        /// <param name="serializer">Реализация сериализатора</param>
        /// <param name="requestTimeoutMills">Таймаут запроса в миллисекундах</param>
        public OrderClientV2(INetworkCommandFactory networkCommandFactory, ISerializer serializer, int requestTimeoutMills)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeoutMills = requestTimeoutMills;
        }

        /// <inheritdoc/>
        public async Task<(OrdersApiResult, string)> BillByOrderAsync(Guid orderId, Guid billId)
        {
            // The body is an anonymous object, so the field names sent are OrderId and BillId as
            // the serializer renders them.
            var response = await networkCommandFactory.CreatePost($"{baseUrlPart}/bills", serializer.Accept)
                                                      .SetTimeout(requestTimeoutMills)
                                                      .SetBody(serializer.Serialize(new
                                                                       {
                                                                           OrderId = orderId, 
                                                                           BillId = billId
                                                                       }),
                                                          serializer.ContentType)
                                                      .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
                                                      .Build()
                                                      .SendAndGetNetworkResponseAsync()
                                                      .ConfigureAwait(false);

            string location = null;
            // Location is read only on a successful response, and Value may be null. So the
            // returned location is null unless the server answered successfully and included that
            // header.
            if (response.Success)
            {
                location = response.Value?.Headers.Get("Location");
            }

            return (serializer.SafeParseResponse(response), location);
        }

        /// <inheritdoc/>
        public async Task<(OrdersApiResult<OrderStatusModel>, string)> BillByOrderAndWaitForCompletionAsync(Guid orderId, Guid billId, TimeSpan? timeBudget = default, TimeSpan? retryTimeGap = default)
        {
            // Null arguments get defaults of two minutes and 100 ms. The check below runs after
            // these defaults, so only an explicit gap under 100 ms (for example 50 ms) throws, and
            // it throws before any request is sent.
            timeBudget ??= TimeSpan.FromMinutes(2);
            retryTimeGap ??= TimeSpan.FromMilliseconds(100);
            if (retryTimeGap < TimeSpan.FromMilliseconds(100))
            {
                throw new ArgumentException("Нельзя использовать retryTimeGap меньше, чем 100мс");
            }
            
            var billStartResult = await BillByOrderAsync(orderId, billId).ConfigureAwait(false);
            if (!billStartResult.Item1.Success)
            {
                // A failed start ends the call at once without polling. The start call's status
                // code, message and location are carried over.
                return (OrdersApiResult<OrderStatusModel>.Failure(billStartResult.Item1.HttpStatusCode, billStartResult.Item1.ErrorMessage), billStartResult.Item2);
            }

            // The budget is measured from here, after the start request has returned, so the start
            // request's own duration does not count against timeBudget. Because the loop is a
            // do-while, at least one status read happens even with a zero or negative budget.
            var startMoment = DateTime.UtcNow;
            
            do
            {
                var currentOrderStatusResult = await GetStatusAsync(orderId).ConfigureAwait(false);
                
                // A failed status read does not end the loop; the next read follows without the
                // delay.
                if (currentOrderStatusResult.Success)
                {
                    switch (currentOrderStatusResult.Value.Status)
                    {
                        case StatusType.Created:
                        // Error comes back as a successful result, so callers must check
                        // Value.Status to tell a failed bill from a created one.
                        case StatusType.Error:
                            return (currentOrderStatusResult, billStartResult.Item2);
                        default:
                            // Any other status waits one gap before the next read. With the
                            // defaults that allows at most about 1200 reads in two minutes, and
                            // fewer because each request also takes time.
                            await Task.Delay(retryTimeGap.Value).ConfigureAwait(false);
                            break;
                    }
                }
            } while (DateTime.UtcNow - startMoment < timeBudget);

            // Reaching this line means the budget passed without Created or Error. The outcome is
            // a RequestTimeout failure result, not an exception.
            return (OrdersApiResult<OrderStatusModel>.Failure(System.Net.HttpStatusCode.RequestTimeout, "Не дождались результата выставления счёта, но он продолжит выставляться"), billStartResult.Item2);
        }
        
        /// <inheritdoc/>
        public async Task<OrdersApiResult<OrderStatusModel>> GetStatusAsync(Guid orderId)
        {
            var response = await networkCommandFactory.CreateGet($"{baseUrlPart}/{orderId}/status", serializer.Accept)
                                                      .SetTimeout(requestTimeoutMills)
                                                      .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
                                                      .Build()
                                                      .SendAndGetNetworkResponseAsync()
                                                      .ConfigureAwait(false);
            
            return serializer.SafeParseResponse<OrderStatusModel>(response);
        }
    }
}
