/*
 * Third order API version: bill an order, optionally wait for billing to complete, and read the
 * order's status model.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V2.Orders;

namespace TelnoVik.Billy.OrdersApi.Client.Orders.V2
{
    public interface IOrderClientV2
    {
        Task<(OrdersApiResult, string)> BillByOrderAsync(Guid orderId, Guid billId);
        /// <summary>
        /// timeBudget and retryTimeGap are optional and are null when omitted.
        /// </summary>
        Task<(OrdersApiResult<OrderStatusModel>, string)> BillByOrderAndWaitForCompletionAsync(Guid orderId, Guid billId, TimeSpan? timeBudget = null, TimeSpan? retryTimeGap = null);
        Task<OrdersApiResult<OrderStatusModel>> GetStatusAsync(Guid orderId);
    }
}
