/*
 * Holds the filter, page-size and ordering fields shared by both recordings search request
 * versions; each derived record adds only its own paging field.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Models;

public abstract record RecordingsSearchRequestBase
{
    public UserDomain? Domain { get; init; }

    public string? Query { get; init; }

    public string? RoomName { get; init; }

    public string? Title { get; init; }

    public DateTime? StartFrom { get; init; }

    public DateTime? StartTo { get; init; }

    public bool ExcludeNotFinished { get; init; }

    /// <summary>
    /// When a caller sets neither, Top is 30 and OrderMode is newest first.
    /// </summary>
    public int Top { get; init; } = 30;

    public RecordingsOrderMode OrderMode { get; init; } = RecordingsOrderMode.ByTimeNewFirst;
}
