/*
 * Holds one host's settings, lockout times and an estimated CPU load as a document with a version
 * and a primary key. GetApproximatePercent turns a per-call CPU weight into a share of the host's
 * total CPU. NewAllocation adds that share to CurrentCpuUsage, capped at 100, and starts a short
 * statistics lockout. UpdateStress replaces the estimate with a given value, and Update overwrites
 * all settings at once.
 */
using System;
using System.Collections.Generic;
using Backyard.Data;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.HostPool.Domain;

public class BroadcastingHostInfo : IHasVersion<string>, IHasPrimaryKey<string>
{
    private const int DefaultApproximateAudioCpu = 50;
    private const int DefaultApproximateVideoCpu = 200;

    public BroadcastingHostInfo(
        string address,
        bool active,
        int maxCpuToUse,
        int totalCpuPercent,
        int approximateVideoCpuPercent,
        int approximateAudioCpuPercent,
        List<string> tags,
        string hostName)
    {
        DockerHostAddress = address;
        Active = active;
        MaxCpuToUse = maxCpuToUse;
        TotalCpuPercent = totalCpuPercent;
        ApproximateVideoCpuPercent = approximateVideoCpuPercent;
        ApproximateAudioCpuPercent = approximateAudioCpuPercent;
        Tags = tags;
        // An empty or null name leaves HostName unset here, while Update assigns whatever it is
        // given.
        if (!string.IsNullOrEmpty(hostName))
            HostName = hostName;
    }

    [Obsolete]
    internal BroadcastingHostInfo()
    {
    }

    /// <summary>
    /// A lockout counts only while its date is still ahead of now, so a past date reads as unlocked
    /// without being cleared.
    /// </summary>
    public bool IsLockout => LockoutDate.HasValue && LockoutDate.Value > DateTime.UtcNow;
    public bool Active { get; private set; }
    public int ApproximateAudioCpuPercent { get; internal set; }
    public int ApproximateVideoCpuPercent { get; internal set; }
    public int CurrentCpuUsage { get; private set; }
    public string DockerHostAddress { get; private set; }
    public string Id { get; private set; }
    public DateTime? LockoutDate { get; internal set; }
    public int MaxCpuToUse { get; private set; }
    public DateTime? StatisticLockoutDate { get; internal set; }
    public IReadOnlyCollection<string> Tags { get; internal set; }
    public int TotalCpuPercent { get; internal set; }
    public long Version { get; set; }
    public string HostName { get; set; }
    public bool IsConnectedClient { get; set; }
    public DateTime? StatisticsUpdateTime { get; set; }
    public int ExecutionTasksCount { get; private set; }

    public int GetApproximatePercent(bool isVideoCall)
    {
        // A stored zero means the weight was never set, so the defaults of 200 for video and 50
        // for audio apply.
        var videoCpuWeight = ApproximateVideoCpuPercent == 0 ? DefaultApproximateVideoCpu : ApproximateVideoCpuPercent;
        var audioCpuWeight = ApproximateAudioCpuPercent == 0 ? DefaultApproximateAudioCpu : ApproximateAudioCpuPercent;

        var costCpu = isVideoCall ? videoCpuWeight : audioCpuWeight;

        // The weight is scaled to a percent of the total, rounded up: a 200 weight on a total of
        // 400 costs 50, and 50 on 800 gives 6.25, which becomes 7. Math.Max stops a zero total
        // from dividing by zero, though it then yields 20000 for video.
        var percentCost = (int)Math.Ceiling(costCpu * 100 / (double)Math.Max(TotalCpuPercent, 1));
        return percentCost;
    }

    public void NewAllocation(bool isVideoCall)
    {
        var approximatePercent = GetApproximatePercent(isVideoCall);
        CurrentCpuUsage += approximatePercent;
        // The cap keeps the estimate within the 0 to 100 range that UpdateStress also enforces.
        if (CurrentCpuUsage > 100)
            CurrentCpuUsage = 100;
        // The statistics lockout is set 10 seconds ahead of each allocation.
        StatisticLockoutDate = DateTime.UtcNow.Add(_statisticLockoutTime);
    }

    public void Unlock()
    {
        LockoutDate = null;
    }

    public void Update(
        string address,
        int totalCpu,
        int maxCpuToUse,
        bool active,
        int approximateVideoCpuPercent,
        int approximateAudioCpuPercent,
        List<string> tags,
        string hostName)
    {
        DockerHostAddress = address;
        TotalCpuPercent = totalCpu;
        Active = active;
        MaxCpuToUse = maxCpuToUse;

        ApproximateVideoCpuPercent = approximateVideoCpuPercent;
        ApproximateAudioCpuPercent = approximateAudioCpuPercent;
        Tags = tags;
        HostName = hostName;
    }

    public void UpdateStress(int stress)
    {
        // Both ends, 0 and 100, are allowed.
        if (stress < 0 || stress > 100)
            throw new ArgumentOutOfRangeException(nameof(stress));
        CurrentCpuUsage = stress;
    }

    private static readonly TimeSpan _statisticLockoutTime = TimeSpan.FromSeconds(10);
}
