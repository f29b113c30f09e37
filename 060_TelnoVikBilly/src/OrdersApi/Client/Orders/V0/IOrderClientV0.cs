/*
 * First-version order operations: create an order, read it, bill it, and add or remove tariffs.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;

namespace TelnoVik.Billy.OrdersApi.Client.Orders.V0
{
    public interface IOrderClientV0
    {
        /// <summary>
        /// Billing and creation also return a location string next to the result.
        /// </summary>
        Task<(OrdersApiResult<Guid> result, string location)> BillByOrderAsync(Guid orderId, Guid billId);
        Task<(OrdersApiResult<Guid> result, string location)> CreateAsync(Guid orderId, OrderCreateForm orderForm);
        Task<OrdersApiResult<Order>> GetOrderByIdAsync(Guid orderId);
        /// <summary>
        /// Adds one position per call, whereas V1's AddTariffsAsync takes an array.
        /// </summary>
        Task<OrdersApiResult<Guid>> AddTariffAsync(Guid orderId, OrderPositionForm orderPositionForm);
        Task<OrdersApiResult<Guid[]>> DeleteTariffsFromOrderAsync(Guid orderId, DeleteOrderTariffsForm deleteForm);
    }
}
