/*
 * One page of conference records, together with a total count, the offset that was used and a next
 * offset for paging.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Models;

public record AiAssistantConferencesListResult
{
    public required int Total { get; init; }
    public required int Offset { get; init; }
    public required int NextOffset { get; init; }
    public IReadOnlyCollection<ConferenceHistory> Conferences { get; init; } = [];
}
