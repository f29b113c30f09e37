/*
 * Lifecycle states of an order; Inactive has value zero and so is the default.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

public enum OrderStatus
{
    Inactive = 0,
    Activated = 1,
    Deactivated = 2,
    Suspended = 3,
}
