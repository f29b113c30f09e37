/*
 * Describes one JSON signalling message: a signal type plus an optional ICE candidate, session
 * description, room permission, display resolution and DTMF event id, each bound to a fixed JSON
 * key.
 */
using System.Text.Json.Serialization;

using SIPSorcery.Net;

using TelnoVik.Talk.Sip.Common.Codecs;

namespace TelnoVik.Talk.SipGateway.Signalling;

internal class SignallingMessage
{
    /// <summary>
    /// The wire key is spelled signalizationtype, and JSON binding goes by these attribute names,
    /// so renaming a C# property leaves the format unchanged.
    /// </summary>
    [JsonPropertyName("signalizationtype")]
    public SignalType SignalType { get; init; }

    [JsonPropertyName("candidate")]
    public RTCIceCandidateInit Candidate { get; init; }

    [JsonPropertyName("description")]
    public RTCSessionDescriptionInit Description { get; init; }

    [JsonPropertyName("roompermission")]
    public RoomPermission RoomPermission { get; init; }

    [JsonPropertyName("trackparams")]
    public DisplayResolution TrackParams { get; set; }

    [JsonPropertyName("dtmfEventId")]
    public int DtmfEventId { get; set; }
}

internal class RoomPermission
{
    [JsonPropertyName("canshareScreen")]
    public bool CanShareScreen { get; set; }
}
