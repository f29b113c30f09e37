/*
 * Holds a process-wide RTP port range. SetCurrentPortRange overrides the default of 49152 to
 * 65535, and passing null restores that default.
 */
using SIPSorcery.Sys;

namespace TelnoVik.Talk.Common.WebRtc;

public static class RtpPortRangeConfiguration
{
    public static PortRange DynamicPortRange => _customPortRange ?? DefaultDynamicPortRange;

    public static void SetCurrentPortRange(PortRange range) => _customPortRange = range;

    private static PortRange DefaultDynamicPortRange { get; } = new PortRange(49152, 65535);

    private static PortRange? _customPortRange = null;
}
