/*
 * Status of cart finalization: the cart id, optional bill and order ids, the current status, the
 * times, and an error with the last seen status and a message. AsyncProcessLaunchModel wraps a
 * Guid and overrides Item as required, so initializers must set it.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts.CartWorkflowFinalization;

public class CartWorkflowFinalizationStatusModel
{
    public Guid CartId { get; set; }
    public Guid? BillId { get; set; }
    public Guid? OrderId { get; set; }
    public StatusType Status { get; set; }
    public DateTimeOffset? StartTime { get; set; }
    public DateTimeOffset? EndTime { get; set; }
    public CartWorkflowFinalizationStatusError Error { get; set; }
}

public class CartWorkflowFinalizationStatusError
{
    public StatusType LastSeenStatus { get; set; }
    public string ErrorMessage { get; set; }
}

public class AsyncProcessLaunchModel : Box<Guid>
{
    public override required Guid Item { get; set; }
}
