/*
 * Optional, init-only inputs that CreateMetric turns into event variables. Each non-null string or
 * bool becomes a string variable, with bools written as "True" or "False", and each non-null int
 * becomes an integer variable. Null fields are left out of the event entirely.
 */
namespace TelnoVik.Talk.Metrics;

public class MetricsParameters
{
    public string? RoomName { get; init; }
    public string? ConferenceKey { get; init; }
    public string? Value { get; init; }
    public int?    ExpirationInHours { get; init; }
    public string? DomainId { get; init; }

    public string? PollId { get; init; }
    public bool?   PollAnonymous { get; init; }
    public bool?   PollPublished { get; init; }
    public int?    PollOptionsCount { get; init; }
    public bool?   PollMultiSelection { get; init; }
    public bool?   PollQuiz { get; init; }

    public string? ApplicationId { get; init; }

    public string? HttpRequestMethod { get; init; }
    public string? Url               { get; init; }
    public int?    StatusCode        { get; init; }

    public string? Title { get; init; }
    public string? Tariff { get; init; }
    public bool?   HasAnonymousInRoom { get; init; }

    public string? NameMaskingMode { get; init; }
    public string? PostMaskingMode { get; init; }

    public bool?   ShowAdditionalInfo { get; init; }
}
