/*
 * Carries a conference's room name and stream key, fixed at initialization.
 */
namespace TelnoVik.Talk.Kiosk.Domain;

public class KioskConferenceStatus
{
    public KioskConferenceStatus()
    {
    }

    public string RoomName { get; init; }
    public string StreamKey { get; init; }
}
