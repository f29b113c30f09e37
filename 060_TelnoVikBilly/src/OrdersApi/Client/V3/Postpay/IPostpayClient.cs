/*
 * Bills postpay usage for a recipient and product up to an exclusive end date, under the given
 * bill and order ids.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Postpay;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Postpay;

public interface IPostpayClient
{
    /// <summary>
    /// sendScriptsEnabled is false unless the caller passes true.
    /// </summary>
    Task<OrdersApiResult<PostpayResult, OrdersApiBaseError>> BillAsync(
        Guid recipientId,
        string productId,
        DateTime exclusiveEndDate,
        Guid billId,
        Guid orderId,
        bool sendScriptsEnabled = false);
}
