/*
 * Debug overrides for incoming SIP calls, copied into SipCallDebugConfig by an extension method.
 */
namespace TelnoVik.Talk.SipAdapter.Configuration;

public class IncomingSipCallDebugConfiguration
{
    public string? SipNumberPrefix { get; set; }
    public string? StaticRoomName { get; set; }
}
