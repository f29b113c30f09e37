/*
 * States of a package; Unknown, value zero, is what an unset field holds.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

public enum PackageState
{
    Unknown = 0,
    Inactive = 1,
    Active = 2,
    Deactivated = 3,
}
