/*
 * Holds the fixed settings for one SIP gateway call into a conference room. These include the SIP
 * account and registrar details, call limits, transport switches, the callee and the room. The
 * constructor copies each argument to a property with a private setter, so code outside the class
 * cannot change a value after construction. Only the SIP number is changed on the way in.
 * SipGatewayTasksService reads these values to issue a sign-in token, build the room URL and fill
 * StartSipGatewayParams.
 */
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Helpers;
using TelnoVik.Talk.Rooms.Utils;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

public class SipGatewayOptions
{
    public SipGatewayOptions(
        string initiatorId,
        string sipGatewayAddress,
        string sipDomain,
        string sipUsername,
        string sipPassword,
        HostAddress? sipHost,
        string sipNumber,
        string sipRegistrar,
        bool isVideoCall,
        string calleeId,
        TimeSpan maxCallDuration,
        string sipOutboundProxy,
        ConferenceRoom room,
        string domainId,
        string ticketId,
        bool disableSrtp,
        bool disableTcp,
        string? sipAuthName,
        int? outgoingPort,
        string? traceId)
    {
        SipGatewayAddress = sipGatewayAddress;
        SipDomain = sipDomain;
        SipUsername = sipUsername;
        SipPassword = sipPassword;
        SipRegistrar = sipRegistrar;
        IsVideoCall = isVideoCall;
        CalleeId = calleeId;
        MaxCallDuration = maxCallDuration;

        // The number is cleaned once here, so every reader sees the cleaned form, including the
        // name given to the anonymous sign-in token. For example, "+7 (495) 123-45-67" becomes
        // "+74951234567".
        SipNumber = SipHelper.SanitizeSipNumber(sipNumber);
        InitiatorId = initiatorId;
        SipOutboundProxy = sipOutboundProxy;
        TicketId = ticketId;
        DisableSrtp = disableSrtp;
        DisableTcp = disableTcp;
        ConferenceRoom = room;
        DomainId = domainId;
        SipAuthName = sipAuthName;

        OutgoingPort = outgoingPort;
        SipHost = sipHost;
        TraceId = traceId;
    }

    /// <summary>
    /// When this is null, the service issues an anonymous sign-in token and leaves calleeKey out of
    /// the URL. Otherwise it issues a token bound to this user.
    /// </summary>
    public string? CalleeId { get; private set; }
    public ConferenceRoom ConferenceRoom { get; private set; }
    public bool DisableSrtp { get; private set; }
    public bool DisableTcp { get; private set; }
    public string DomainId { get; private set; }
    public string? InitiatorId { get; private set; }
    public bool IsVideoCall { get; private set; }
    public TimeSpan MaxCallDuration { get; private set; }
    public int? OutgoingPort { get; private set; }
    public string? SipAuthName { get; private set; }
    public string SipDomain { get; private set; }
    public string SipGatewayAddress { get; private set; }
    /// <summary>
    /// When this has a value, it is added to the gateway URL as the sipGwHost and sipGwPort query
    /// values.
    /// </summary>
    public HostAddress? SipHost { get; private set; }
    public string SipNumber { get; private set; }
    public string? SipOutboundProxy { get; private set; }
    public string SipPassword { get; private set; }
    public string? SipRegistrar { get; private set; }
    public string? SipUsername { get; private set; }
    public string? TicketId { get; private set; }
    public string? TraceId { get; private set; }
}
