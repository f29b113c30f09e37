/*
 * Immutable record describing one broadcasting host: its identity, address and name, tags, active
 * and lockout flags, CPU figures and running task count. Members marked required must be set in
 * the object initializer when the record is created.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Api.Entities.Broadcasting
{
    public record TalkBroadcastingHostInfo
    {
        public required string HostAddress { get; init; }
        public required string Id { get; init; }
        public bool Active { get; init; }
        public required IReadOnlyCollection<string> Tags { get; init; }
        public bool IsLockout { get; init; }
        public int TotalCpuPercent { get; init; }
        public int CurrentCpuUsage { get; init; }
        public int MaxCpuToUse { get; init; }
        public int ApproximateVideoCpuPercent { get; init; }
        public int ApproximateAudioCpuPercent { get; init; }
        public required string HostName { get; init; }
        public int ExecutionTasksCount { get; init; }
    }
}
