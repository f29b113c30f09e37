/*
 * Holds the settings of one SIP bridge call: the SIP server, session id, contact, call limits,
 * caller identity, domain, room and optional video parameters. SipBridgeTasksService reads them to
 * issue a sign-in token and to build the bridge URL, and SipBridgeTask keeps them as its Options.
 * Setters are private, so within this class only the constructors assign values.
 */
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Rooms.Utils;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

public class SipBridgeOptions
{
    public SipBridgeOptions(
        HostAddress server,
        string bridgeSessionId,
        bool isVideoCall,
        string? sipContact,
        TimeSpan maxCallDuration,
        string? pendingTicketId,
        string? userId,
        string? anonymousId,
        string? pinCode,
        string domainId,
        ConferenceRoom room,
        int? fps,
        DisplayResolution? displayResolution,
        string? traceId)
    {
        MaxCallDuration = maxCallDuration;
        Server = server;
        SipContact = sipContact;
        PendingTicketId = pendingTicketId;
        UserId = userId;
        AnonymousId = anonymousId;
        PinCode = pinCode;
        DomainId = domainId;
        ConferenceRoom = room;
        Fps = fps;
        DisplayResolution = displayResolution;
        BridgeSessionId = bridgeSessionId;
        IsVideoCall = isVideoCall;
        TraceId = traceId;
    }

    /// <summary>
    /// Audio-only form: Fps and DisplayResolution stay null and IsVideoCall stays false, so the
    /// built URL carries sipGwAudio=1 and no fps; sipContact is non-nullable here.
    /// </summary>
    public SipBridgeOptions(
        HostAddress server,
        string bridgeSessionId,
        string sipContact,
        TimeSpan maxCallDuration,
        string? pendingTicketId,
        string? userId,
        string? anonymousId,
        string? pinCode,
        string domainId,
        ConferenceRoom room,
        string? traceId)
    {
        MaxCallDuration = maxCallDuration;
        Server = server;
        SipContact = sipContact;
        PendingTicketId = pendingTicketId;
        UserId = userId;
        AnonymousId = anonymousId;
        PinCode = pinCode;
        DomainId = domainId;
        ConferenceRoom = room;
        BridgeSessionId = bridgeSessionId;
        TraceId = traceId;
    }

    public string BridgeSessionId { get; private set; }
    public ConferenceRoom ConferenceRoom { get; private set; }
    public DisplayResolution? DisplayResolution { get; private set; }
    public string DomainId { get; private set; }
    public int? Fps { get; private set; }
    /// <summary>
    /// Switches between video and audio mode; Fps reaches the bridge URL only when this is true.
    /// </summary>
    public bool IsVideoCall { get; private set; }
    public TimeSpan MaxCallDuration { get; private set; }
    public string? PendingTicketId { get; private set; }
    public string? PinCode { get; private set; }
    public HostAddress Server { get; private set; }
    public string? SipContact { get; private set; }
    /// <summary>
    /// When empty, the service issues an anonymous sign-in token based on AnonymousId instead of a
    /// user token.
    /// </summary>
    public string? UserId { get; private set; }
    public string? AnonymousId { get; private set; }
    public string? TraceId { get; private set; }
}
