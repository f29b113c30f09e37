/*
 * Kinds of signalling messages: screen sharing events, ICE candidates, session descriptions, ping
 * and pong, hangup, permissions and DTMF tones.
 */
namespace TelnoVik.Talk.SipGateway.Signalling;

internal enum SignalType
{
    ScreenSharingStarted,
    ScreenSharingStopped,

    IceCandidate,

    Description,
    Ping,
    Pong,
    Hangup,
    Permissions,
    ScreenSharingTrackParams,
    
    DtmfTone
}
