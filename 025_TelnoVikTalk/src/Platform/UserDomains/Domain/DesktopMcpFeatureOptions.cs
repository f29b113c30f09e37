/*
 * Options for the desktop MCP feature hold only the enabled flag, and the default is disabled.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DesktopMcpFeatureOptions(bool enabled) : FeatureOptions(enabled), IFeatureOptions<DesktopMcpFeatureOptions>
{
    public static DesktopMcpFeatureOptions CreateDefault() => new(false);
}
