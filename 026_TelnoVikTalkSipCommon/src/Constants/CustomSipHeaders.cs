/*
 * Holds the name of a custom SIP header that carries a room name.
 */
namespace TelnoVik.Talk.Sip.Common.Constants;

public static class CustomSipHeaders
{
    public const string RoomName = "Kontur-Talk-Room-Name";
}
