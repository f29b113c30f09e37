/*
 * Input for postpaying a bill: recipient, product, bill and order ids, an exclusive end date and a
 * script-sending flag.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Postpay;

[Serializable]
public class BillPostpayArgument
{
    public Guid RecipientId { get; init; }
    public string ProductId { get; init; } = null!;
    public DateTime ExclusiveEndDate { get; init; }
    public Guid BillId { get; init; }
    public Guid OrderId { get; init; }
    public bool SendScriptsEnabled { get; init; }
}
