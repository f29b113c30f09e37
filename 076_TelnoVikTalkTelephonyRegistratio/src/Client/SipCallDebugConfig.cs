/*
 * Holds the number prefix the proxy strips and the room name it forces.
 */
namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

public class SipCallDebugConfig
{
    public string SipNumberPrefix { get; set; }
    public string StaticRoomName { get; set; }
}
