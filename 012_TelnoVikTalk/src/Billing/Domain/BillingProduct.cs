/*
 * Lists billing products; Unknown is first, so it is the enum's default value (zero).
 */
namespace TelnoVik.Talk.Billing.Domain
{
    public enum BillingProduct
    {
        Unknown,
        VCS,
        Stream
    }
}
