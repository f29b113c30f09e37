/*
 * Settings for the international store; ApiUrl and ApiKey feed InternationalStoreClient requests.
 */
namespace TelnoVik.Talk.Platform.Billing.Configuration;

public class InternationalStoreConfiguration
{
    public string Url { get; init; } = string.Empty;
    public string ApiUrl { get; init; } = string.Empty;
    public string ApiKey { get; init; } = string.Empty;
}
