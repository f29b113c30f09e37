/*
 * Bad request error that refuses activation of an order that has bills. It carries those bill ids
 * along with the message.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderWithBillsActivationNotAllowed : BadRequest
{
    public override string Type { get; protected init; } = "OrderWithBillsActivationNotAllowed:BadRequest:OrdersApiBaseError";

    public OrderWithBillsActivationNotAllowed(string message, Guid[] billIds)
        : base(message)
    {
        BillIds = billIds;
    }

    public Guid[] BillIds { get; init; }
}
