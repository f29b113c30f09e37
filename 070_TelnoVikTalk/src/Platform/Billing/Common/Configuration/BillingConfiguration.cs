/*
 * Holds the billing API address, empty unless set at object initialization.
 */
namespace TelnoVik.Talk.Platform.Billing.Common.Configuration;

public class BillingConfiguration
{
    public string ApiUrl { get; init; } = string.Empty;
}
