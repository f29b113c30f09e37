/*
 * Defines the request shapes for domain-wide recording searches. A shared base holds the text
 * filters, the participant cap, the result size and the ordering. Two variants add a start-time
 * window: one pages with a numeric skip offset, the other with an opaque page token. The base
 * rejects any request that sets both query and title.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Models;

public abstract record
    TalkDomainRecordingsSearchRequestBase : IValidatableObject
{
    public string? Query { get; init; }
    public string? Title { get; init; }

    [DefaultValue(6)]
    [Range(0, 10)]
    public int MaxParticipantCount { get; init; } = 6;

    [DefaultValue(30)]
    [Range(1, 1000)]
    public int Top { get; init; } = 30;

    [DefaultValue(RecordingsOrderMode.ByTimeNewFirst)]
    public RecordingsOrderMode OrderMode { get; init; } = RecordingsOrderMode.ByTimeNewFirst;

    /// <summary>
    /// Yields one error tied to both members only when Query and Title each contain non-whitespace
    /// text, so Query "a" with Title "  " still passes.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (!string.IsNullOrWhiteSpace(Query) && !string.IsNullOrWhiteSpace(Title))
            yield return new ValidationResult("Параметры query и title нельзя использовать одновременно", [nameof(Query), nameof(Title)]);
    }
}

public record TalkDomainRecordingsSearchRequestV1 : TalkDomainRecordingsSearchRequestBase
{
    public DateTime? StartFrom { get; init; }
    public DateTime? StartTo { get; init; }

    [DefaultValue(0)]
    [Range(0, 10000, ErrorMessage = "Max skip - 10000")]
    public int Skip { get; init; }
}

public record TalkDomainRecordingsSearchRequestV2 : TalkDomainRecordingsSearchRequestBase
{
    public DateTime? StartFrom { get; init; }
    public DateTime? StartTo { get; init; }
    public string? PageTokenString { get; init; }
}
