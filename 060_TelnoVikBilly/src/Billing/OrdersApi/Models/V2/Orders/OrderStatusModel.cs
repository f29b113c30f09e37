/*
 * Status of order processing: the order id and an optional bill id, the current status, optional
 * start and end times, and an error that keeps the last seen status and a message.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V2.Orders;

public class OrderStatusModel
{
    public Guid OrderId { get; set; }
    public Guid? BillId { get; set; }
    public StatusType Status { get; set; }
    public DateTimeOffset? StartTime { get; set; }
    public DateTimeOffset? EndTime { get; set; }
    public OrderStatusErrorModel Error { get; set; }
}

public class OrderStatusErrorModel
{
    public StatusType LastSeenStatus { get; set; }
    public string ErrorMessage { get; set; }
}
