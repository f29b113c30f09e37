/*
 * Exposes one shared SIPSorcery port range covering ports 49152 through 65535.
 */
using SIPSorcery.Sys;

namespace TelnoVik.Talk.ConferenceTools.Session;

internal static class DefaultPortRange
{
    public static PortRange DynamicPortRange { get; } = new(49152, 65535);
}
