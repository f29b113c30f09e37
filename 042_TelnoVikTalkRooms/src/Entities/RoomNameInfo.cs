/*
 * Init-only holder for a nullable room name and an optional suffix.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public class RoomNameInfo
{
    public string? RoomName { get; init; }
    public string? Suffix { get; init; }
}
