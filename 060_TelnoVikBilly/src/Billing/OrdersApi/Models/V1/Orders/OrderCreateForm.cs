/*
 * Exposes the V0 order creation form, unchanged, under the V1 namespace.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;

public class OrderCreateForm : V0.Orders.OrderCreateForm
{
}
