/*
 * Holds per-recording view counters for a domain: total views and distinct viewers. Every setter
 * and the only constructor are private, and no code here writes them.
 */
using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Recordings.Domain;

public class RecordingViewsStatistics : IHasPrimaryKey<string>
{
    [UsedAsBsonConstructor]
    private RecordingViewsStatistics()
    {
    }

    public string Id { get; private set; } = null!;
    public string DomainId { get; private set; } = null!;
    public string RecordingKey { get; private set; } = null!;
    public int ViewsCount { get; private set; }
    public int UniqueViewersCount { get; private set; }
}
