/*
 * Abstract generic wrapper; every derived class must supply a required Item of type T.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3;

public abstract class Box<T>
{
    public abstract required T Item { get; set; }
}
