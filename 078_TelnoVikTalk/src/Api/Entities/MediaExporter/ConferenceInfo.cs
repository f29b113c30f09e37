/*
 * Identifies a conference by room and domain; both must be set when the object is created.
 */
namespace TelnoVik.Talk.Api.Entities.MediaExporter;

public class ConferenceInfo
{
    public required string RoomName { get; set; }
    public required string DomainId { get; set; }
    public string? SessionHall {get;set;}
    public string? ConferenceKey { get; set; }
}
