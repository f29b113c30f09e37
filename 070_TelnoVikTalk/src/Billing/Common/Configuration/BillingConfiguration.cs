/*
 * Holds the billing service API URL, empty unless set.
 */
namespace TelnoVik.Talk.Billing.Common.Configuration;

public class BillingConfiguration
{
    public string ApiUrl { get; set; } = string.Empty;
}
