/*
 * Query parameters for listing conferences and for counting them. Both share the base filters, and
 * only the list request adds paging, ordering and key exclusion. The list returns at most 100
 * items from offset zero by default, with ascending order off.
 */
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.ConferencesHistory.Models
{
    public class GetConferencesCountRequest : GetConferencesRequestBase
    {
    }

    public class GetConferencesRequest : GetConferencesRequestBase
    {
        public int Limit { get; init; } = 100;
        public int Offset { get; init; }
        public bool AscendingOrder { get; init; }
        public string[]? ExcludeKeys { get; init; }
    }

    public abstract class GetConferencesRequestBase
    {
        public required string DomainId { get; init; }
        public string[]? RoomNames { get; init; }
        public UserRef? User { get; init; }
        public DateTime? FromDate { get; init; }
        public DateTime? ToDate { get; init; }
        /// <summary>
        /// Both flags default to true, so callers must opt out to include running or empty
        /// conferences.
        /// </summary>
        public bool OnlyFinished { get; init; } = true;
        public bool OnlyNotEmpty { get; init; } = true;
        public string? Filter { get; init; }
        public bool? ContainsDeepFakeDetections { get; init; }
        public bool IncludeInvited { get; init; }
    }
}
