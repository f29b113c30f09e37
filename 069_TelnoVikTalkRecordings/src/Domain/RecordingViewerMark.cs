/*
 * Links one viewer to one recording inside a domain by holding the three identifiers; outside code
 * builds objects through Create, since the parameterless constructor is private.
 */
using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Recordings.Domain;

public class RecordingViewerMark : IHasPrimaryKey<string>
{
    [UsedAsBsonConstructor]
    private RecordingViewerMark()
    {
    }

    public string Id { get; private set; } = null!;

    public string DomainId { get; set; } = null!;
    public string RecordingKey { get; set; } = null!;
    public string ViewerId { get; set; } = null!;

    /// <summary>
    /// Id is not assigned here and stays null.
    /// </summary>
    public static RecordingViewerMark Create(string domainId, string recordingKey, string viewerId) =>
        new() { DomainId = domainId, RecordingKey = recordingKey, ViewerId = viewerId };
}
