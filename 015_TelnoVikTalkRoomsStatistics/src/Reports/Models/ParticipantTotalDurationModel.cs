/*
 * Plain row holding a participant's name, type, guest flag, email, session hall and an already
 * formatted duration string.
 */
namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models;

public class ParticipantTotalDurationModel
{
    public string? ParticipantName { get; set; }

    public string? Participant { get; set; }

    public bool IsGuest { get; set; }

    public string? ParticipantEmail { get; set; }

    public string? SessionHall { get; set; }

    public string? Duration { get; set; }
}
