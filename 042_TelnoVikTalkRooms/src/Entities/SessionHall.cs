/*
 * Describes a session hall by id, title and colour, with an optional array of participant
 * references.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public class SessionHall
{
    public string Id { get; set; } = null!;

    public string Title { get; set; } = null!;
    public string Color { get; set; } = null!;

    public SessionHallUserRef[]? ParticipantsUsersRefs { get; set; }
}
