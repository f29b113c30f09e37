/*
 * Holds the filters for listing one user's recordings in one domain: optional key sets and date
 * range, participant user IDs grouped by name, and a page size.
 */
namespace TelnoVik.Talk.Recordings.Models;

public record AiAssistantRecordingsListRequest
{
    public required string DomainId { get; init; }

    public required string UserId { get; init; }

    public IReadOnlyCollection<string>? RecordingKeys { get; init; }

    public IReadOnlyCollection<string>? ConferenceKeys { get; init; }

    public DateTime? DateFrom { get; init; }

    public DateTime? DateTo { get; init; }

    /// <summary>
    /// Defaults to an empty map, so readers need not null-check it.
    /// </summary>
    public IReadOnlyDictionary<string, string[]> ParticipantUserIdsByName { get; init; } = new Dictionary<string, string[]>();

    public int Limit { get; init; } = 30;
}
