/*
 * Stores private file storage settings: the two flags plus a host, an API key and a fallback
 * switch. Settings are built from options and a limit. Modify lets the owner change the flag, host
 * and key, and SystemModify overwrites the connection fields from another settings object. The key
 * is encrypted only when it is set through Modify; Create and SystemModify copy it as given.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class PrivateFileStorageFeatureOptions : FeatureOptions, IFeatureOptions<PrivateFileStorageFeatureOptions>
{
    public PrivateFileStorageFeatureOptions(bool enabled, string host, string apiKey, bool enableFallback)
        : base(enabled)
    {
        Host = host;
        ApiKey = apiKey;
        EnableFallback = enableFallback;
    }

    public string Host { get; set; }

    public string ApiKey { get; set; }

    public bool EnableFallback { get; set; }

    public static PrivateFileStorageFeatureOptions CreateDefault()
    {
        // Options default to disabled, with an empty host and key and no fallback.
        return new PrivateFileStorageFeatureOptions(false, string.Empty, string.Empty, false);
    }
}

[FeatureIdentity(FeatureType.PrivateFileStorage, ProductType.Vcs)]
public class PrivateFileStorageFeatureSettings : FeatureSettings, IFeatureSettings<PrivateFileStorageFeatureSettings, PrivateFileStorageFeatureLimit, PrivateFileStorageFeatureOptions>
{
    /// <summary>
    /// A private JSON constructor, so all other instances come from CreateDefault or Create.
    /// </summary>
    [JsonConstructor]
    private PrivateFileStorageFeatureSettings(bool available, bool enabled, string host, string apiKey, bool enableFallback)
        : base(available, enabled)
    {
        Host = host;
        ApiKey = apiKey;
        EnableFallback = enableFallback;
    }

    public string Host { get; private set; }
    public string ApiKey { get; private set; }

    public bool EnableFallback { get; private set; }

    public static PrivateFileStorageFeatureSettings CreateDefault()
    {
        // Neither available nor enabled by default.
        return new PrivateFileStorageFeatureSettings(false, false, string.Empty, string.Empty, false);
    }

    /// <summary>
    /// Copies Host, ApiKey and EnableFallback.
    /// </summary>
    public override void SystemModify(FeatureSettings settings)
    {
        // The cast throws InvalidCastException for any other settings type.
        var privateFileStorage = (PrivateFileStorageFeatureSettings)settings;

        Host = privateFileStorage.Host;
        ApiKey = privateFileStorage.ApiKey;
        EnableFallback = privateFileStorage.EnableFallback;
        base.SystemModify(settings);
    }

    /// <summary>
    /// A null host or key leaves the stored value unchanged. A new key is encrypted with
    /// hidingSecreteKey before it is stored. Available and EnableFallback are not touched.
    /// </summary>
    public void Modify(bool enabled, string? host, string? apiKey, string hidingSecreteKey)
    {
        Enabled = enabled;
        if (host != null)
            Host = host;
        if (apiKey != null)
            ApiKey = HidingSecrete.EncryptStringToBytes(hidingSecreteKey, apiKey);
    }

    public static PrivateFileStorageFeatureSettings Create(PrivateFileStorageFeatureLimit limit, PrivateFileStorageFeatureOptions options)
    {
        return new PrivateFileStorageFeatureSettings(limit.Available, options.Enabled, options.Host, options.ApiKey, options.EnableFallback);
    }

    public PrivateFileStorageFeatureOptions CreateOptions()
    {
        // Passes ApiKey as stored, so after Modify the options hold the encrypted value.
        return new PrivateFileStorageFeatureOptions(Enabled, Host, ApiKey, EnableFallback);
    }

    public PrivateFileStorageFeatureLimit CreateLimit()
    {
        return new PrivateFileStorageFeatureLimit(Available);
    }
}
