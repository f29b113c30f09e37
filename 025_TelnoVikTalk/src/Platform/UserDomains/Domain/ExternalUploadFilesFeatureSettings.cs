/*
 * Defines the external file upload feature's options (an enabled flag) and its settings (available
 * plus enabled). Settings are built either from explicit flags or from a billing limit paired with
 * options. CreateLimit and CreateOptions split them back apart, so a settings object and its
 * limit-plus-options pair convert both ways. Unlike the domain report feature, the default here is
 * not available.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class ExternalUploadFilesFeatureOptions : FeatureOptions, IFeatureOptions<ExternalUploadFilesFeatureOptions>
{
    public ExternalUploadFilesFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    /// <summary>
    /// Options on their own default to enabled.
    /// </summary>
    public static ExternalUploadFilesFeatureOptions CreateDefault() => new(enabled: true);
}

/// <summary>
/// Binds these settings to FeatureType.ExternalUploadFiles for the default Vcs product.
/// </summary>
[FeatureIdentity(FeatureType.ExternalUploadFiles)]
public class ExternalUploadFilesFeatureSettings : FeatureSettings,
                                                  IFeatureSettings<ExternalUploadFilesFeatureSettings, ExternalUploadFilesFeatureLimit, ExternalUploadFilesFeatureOptions>
{
    /// <summary>
    /// JSON deserialization uses this internal constructor; code outside the assembly goes through
    /// Create.
    /// </summary>
    [JsonConstructor]
    internal ExternalUploadFilesFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    /// <summary>
    /// Default is unavailable but enabled, so turning it on needs only Available set true.
    /// </summary>
    public static ExternalUploadFilesFeatureSettings CreateDefault() => Create(available: false, enabled: true);

    public static ExternalUploadFilesFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    /// <summary>
    /// Available is taken from the limit, Enabled from the options.
    /// </summary>
    public static ExternalUploadFilesFeatureSettings Create(ExternalUploadFilesFeatureLimit limit, ExternalUploadFilesFeatureOptions options) => new(limit.Available, options.Enabled);

    public ExternalUploadFilesFeatureOptions CreateOptions() => new ExternalUploadFilesFeatureOptions(Enabled);

    public ExternalUploadFilesFeatureLimit CreateLimit() => new ExternalUploadFilesFeatureLimit(Available);
}
