/*
 * Payload-free success marker; Value creates one instance on first read and returns it afterwards.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class Success
{
    public Success()
    {
    }

    public static Success Value => value ?? (value = new Success());

    private static Success value;
}
