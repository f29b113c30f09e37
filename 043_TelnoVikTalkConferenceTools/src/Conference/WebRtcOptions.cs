/*
 * Peer-connection switches. ReceiveVideo also enables raw video forwarding, and SendLocalTracks
 * defaults to on.
 */
namespace TelnoVik.Talk.ConferenceTools.Conference;

public class WebRtcOptions
{
    public bool ReceiveVideo { get; init; }
    public bool SendLocalTracks { get; init; } = true;
}
