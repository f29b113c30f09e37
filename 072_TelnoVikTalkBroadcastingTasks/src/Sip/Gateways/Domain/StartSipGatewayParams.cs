/*
 * Gathers everything needed to start one SIP gateway call.
 * SipGatewayTasksService.CreateStartSipGatewayParams fills it from the task's SipGatewayOptions,
 * the built room URL and the key of a fresh sign-in token. Most values are passed through
 * unchanged, but some names differ from the option they come from. Unlike the options, every
 * property has a public setter.
 */
using TelnoVik.Talk.Broadcasting.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

public class StartSipGatewayParams
{
    public StartSipGatewayParams(
        string sipGatewayUrl,
        string sipNumber,
        string sipServerAddress,
        string sipDomain,
        string sipUsername,
        string sipPassword,
        string sipRegistrar,
        bool isVideoCall,
        TimeSpan maxDuration,
        string outboundProxy,
        string authName,
        bool disableTcp,
        bool disableSrtp,
        int? outgoingPort,
        string signInToken)
    {
        SipGatewayUrl = sipGatewayUrl;
        SipNumber = sipNumber;
        SipServerAddress = sipServerAddress;
        SipDomain = sipDomain;
        SipUsername = sipUsername;
        SipPassword = sipPassword;
        SipRegistrar = sipRegistrar;
        IsVideoCall = isVideoCall;
        MaxDuration = maxDuration;
        OutboundProxy = outboundProxy;
        AuthName = authName;
        DisableTcp = disableTcp;
        DisableSrtp = disableSrtp;
        OutgoingPort = outgoingPort;
        SignInToken = signInToken;
    }

    /// <summary>
    /// Filled from SipGatewayOptions.SipAuthName, which may be null.
    /// </summary>
    public string AuthName { get; set; }
    public bool DisableSrtp { get; set; }
    public bool DisableTcp { get; set; }
    public bool IsVideoCall { get; set; }
    public TimeSpan MaxDuration { get; set; }
    public string OutboundProxy { get; set; }
    public int? OutgoingPort { get; set; }
    public string SipDomain { get; set; }
    /// <summary>
    /// The room URL with its query string, built by SipGatewayTasksService.BuildSipGatewayUrl.
    /// </summary>
    public string SipGatewayUrl { get; set; }
    public string SipNumber { get; set; }
    public string SipPassword { get; set; }
    public string SipRegistrar { get; set; }
    /// <summary>
    /// Filled from SipGatewayOptions.SipGatewayAddress, not from SipDomain or SipRegistrar.
    /// </summary>
    public string SipServerAddress { get; set; }
    public string SipUsername { get; set; }
    /// <summary>
    /// Holds the key of the token issued for this start, not the token object.
    /// </summary>
    public string SignInToken { get; set; }
}
