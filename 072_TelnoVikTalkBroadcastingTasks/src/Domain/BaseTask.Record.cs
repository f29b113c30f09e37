/*
 * Base record for every broadcasting task: a string id, two UTC timestamps that default to the
 * moment of construction, a state, an optional session token, labels and a retry count that
 * subtypes build on.
 */
using System;
using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;

namespace TelnoVik.Talk.Broadcasting.Tasks.Domain;

public record BaseTask
{
    public string Id { get; init; } = null!; // MongoDB ObjectId
    public DateTime CreatedAt { get; init; } = DateTime.UtcNow;
    public DateTime LastActivityDate { get; init; } = DateTime.UtcNow;
    public BroadcastingTaskState State { get; init; }
    public string? SessionToken { get; init; } = null;
    public IReadOnlyCollection<KeyValuePair<string, string>> Labels { get; init; } = [];
    public int RetriesCount { get; init; }
}
