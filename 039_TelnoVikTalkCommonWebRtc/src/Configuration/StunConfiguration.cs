/*
 * Optional STUN server host and port; either may stay unset.
 */
namespace TelnoVik.Talk.Common.WebRtc.Configuration;

public class StunConfiguration
{
    public string? StunServer { get; set; }
    public int? StunPort { get; set; }
}
