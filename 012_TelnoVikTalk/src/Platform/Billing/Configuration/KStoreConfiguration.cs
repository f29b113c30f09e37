/*
 * Settings for the KStore: its Url and per-product scenario configuration.
 */
namespace TelnoVik.Talk.Platform.Billing.Configuration;

public class KStoreConfiguration
{
    public string Url { get; init; } = string.Empty;
    public List<KStoreProductConfiguration> KStoreProductConfigurations { get; init; } = new();
}
