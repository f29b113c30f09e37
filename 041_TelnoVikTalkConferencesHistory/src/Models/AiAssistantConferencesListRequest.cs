/*
 * A request for a page of one user's conferences within a domain. It can be filtered by keys, date
 * range, title, whether a recording exists and matched user names, and Limit and Offset page
 * through the results.
 */
namespace TelnoVik.Talk.ConferencesHistory.Models;

public record AiAssistantConferencesListRequest
{
    public required string DomainId { get; init; }
    public required string UserId { get; init; }

    public IReadOnlyCollection<string>? ConferenceKeys { get; init; }
    public DateTime? FromDate { get; init; }
    public DateTime? ToDate { get; init; }
    public string? Title { get; init; }
    public required IReadOnlyDictionary<string, string[]> UserNameToUserIdsMatches { get; init; }
    public bool? HasRecording { get; init; }
    public required int Limit { get; init; }
    public required int Offset { get; init; }
}
