/*
 * Holds the fixed settings for relaying a conference room: the relay key, relay servers, display
 * resolution, room, domain and trace id. Values are set only in the constructor.
 */
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Rooms.Utils;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

public class RelayOptions
{
    public RelayOptions(
        string relayKey,
        HostAddress[] relayServers,
        DisplayResolution displayResolution,
        ConferenceRoom room,
        string domainId,
        string? traceId)
    {
        RelayKey = relayKey;
        RelayServers = relayServers;
        DisplayResolution = displayResolution;
        ConferenceRoom = room;
        DomainId = domainId;
        TraceId = traceId;
    }

    public ConferenceRoom ConferenceRoom { get; private set; }
    public DisplayResolution DisplayResolution { get; private set; }
    public string DomainId { get; private set; }
    public string RelayKey { get; private set; }
    /// <summary>
    /// RelayTasksService calls Single() on this array, so starting a relay needs exactly one
    /// server. An empty array or more than one entry makes that call throw.
    /// </summary>
    public HostAddress[] RelayServers { get; private set; }
    public string? TraceId { get; private set; }
}
