/*
 * Recording search criteria sent without a domain. The attributes limit participants to 10, skip
 * to 10,000 and top to 1–1000, and these limits are checked only where data-annotation validation
 * runs.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Models;

public record TalkDomainRecordingsSearchRequest
{
    public string Query { get; init; }
    public string Title { get; init; }

    public DateTime? StartFrom { get; init; }

    public DateTime? StartTo { get; init; }

    /// <summary>
    /// DefaultValue only describes the default; the initializer sets the real value of 6.
    /// </summary>
    [DefaultValue(6)]
    [Range(0, 10, ErrorMessage = "Max participant count - 10")]
    public int MaxParticipantCount { get; init; } = 6;

    [DefaultValue(0)]
    [Range(0, 10_000, ErrorMessage = "Max skip - 10000")]
    public int Skip { get; init; } = 0;

    [DefaultValue(30)]
    [Range(1, 1000, ErrorMessage = "Max top - 1000")]
    public int Top { get; init; } = 30;

    public RecordingsOrderMode OrderMode { get; init; } = RecordingsOrderMode.ByTimeNewFirst;
}
