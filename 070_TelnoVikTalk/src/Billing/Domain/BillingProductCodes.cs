/*
 * Numeric product codes referenced by the attributes on BillingProduct members.
 */
namespace TelnoVik.Talk.Billing.Domain;

public class BillingProductCodes
{
    public const int Vcs = 141;
    public const int Stream = 156;
}
