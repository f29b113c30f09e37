/*
 * Query parameter names for the SIP gateway; they match the keys that BuildIncomingSipUrl writes
 * as literals.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Constants;

public class SipGatewayParams
{
    public const string SipTypeMarker = "sipGw";
    public const string SipGwSessionId = "sipGwSessionId";
    public const string SipGwHost = "sipGwHost";
    public const string SipGwPort = "sipGwPort";
    public const string SipGwAudio = "sipGwAudio";
    public const string SipGwFps = "sipGwFps";
}
