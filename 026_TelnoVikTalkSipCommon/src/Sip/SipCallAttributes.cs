/*
 * String keys for an API key and a room name.
 */
namespace TelnoVik.Talk.Sip.Common.Sip;

public static class SipCallAttributes
{
    public const string ApiKey   = "ApiKey";
    public const string RoomName = "RoomName";
}
