/*
 * Identifies a conference participant by key, with display names and an avatar URL.
 */
namespace TelnoVik.Talk.Api.Entities.Dial;

public class ConferenceParticipant
{
    public string? Key { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? AvatarUrl { get; set; }
}
