/*
 * Desktop MCP feature state holds only the base availability and enabled flags. Create(limit,
 * options) takes availability from the tariff limit and the enabled flag from options, and
 * CreateOptions and CreateLimit split them back out.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[FeatureIdentity(FeatureType.DesktopMcp, ProductType.Vcs)]
public class DesktopMcpFeatureSettings : FeatureSettings, IFeatureSettings<DesktopMcpFeatureSettings, DesktopMcpFeatureLimit, DesktopMcpFeatureOptions>
{
    [JsonConstructor]
    private DesktopMcpFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static DesktopMcpFeatureSettings CreateDefault() => new(false, false);

    public static DesktopMcpFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    /// <summary>
    /// A null limit is read as unavailable.
    /// </summary>
    public static DesktopMcpFeatureSettings Create(DesktopMcpFeatureLimit limit, DesktopMcpFeatureOptions options) =>
        new(limit?.Available ?? false, options.Enabled);

    public DesktopMcpFeatureOptions CreateOptions() => new(Enabled);

    public DesktopMcpFeatureLimit CreateLimit() => new(Available);
}
