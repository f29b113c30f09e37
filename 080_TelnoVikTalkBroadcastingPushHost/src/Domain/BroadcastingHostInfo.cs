/*
 * Holds one broadcasting host's record as stored in MongoDB: its address, name, tags, CPU capacity
 * settings, active flag, lockout dates and an estimate of current CPU load. NewAllocation raises
 * the load estimate by a per-call cost from GetApproximatePercent and caps it at 100. It also sets
 * a short statistic lockout. UpdateStress replaces the estimate with a measured value. Update
 * rewrites only the configuration fields and leaves load, lockouts, Id and Version as they were.
 */
using System;
using System.Collections.Generic;

using Backyard.Data;

using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Push.HostPool.Domain
{
    public class BroadcastingHostInfo : IHasVersion<string>, IHasPrimaryKey<string>
    {
        /// <summary>
        /// These fallbacks are used whenever the configured per-call estimate is zero, including
        /// records that never set it.
        /// </summary>
        private const int DefaultApproximateAudioCpu = 50;
        private const int DefaultApproximateVideoCpu = 200;

        public BroadcastingHostInfo(string address, bool active, int maxCpuToUse, int totalCpuPercent, int approximateVideoCpuPercent, int approximateAudioCpuPercent, List<string> tags, string hostName)
        {
            DockerHostAddress = address;
            Active = active;
            MaxCpuToUse = maxCpuToUse;
            TotalCpuPercent = totalCpuPercent;
            ApproximateVideoCpuPercent = approximateVideoCpuPercent;
            ApproximateAudioCpuPercent = approximateAudioCpuPercent;
            Tags = tags;
            HostName = hostName;
        }

        [Obsolete] //mongo ctor
        internal BroadcastingHostInfo()
        {
        }

        public string HostName { get; set; }

        /// <summary>
        /// The host counts as locked only while LockoutDate lies in the future. A null or past date
        /// both mean unlocked, so an expired lock needs no cleanup.
        /// </summary>
        public bool IsLockout => LockoutDate.HasValue && LockoutDate.Value > DateTime.UtcNow;

        public bool IsConnectedClient { get; set; }

        public bool Active { get; private set; }

        public int ApproximateAudioCpuPercent { get; internal set; }

        public int ApproximateVideoCpuPercent { get; internal set; }

        public int CurrentCpuUsage { get; private set; }

        public string DockerHostAddress { get; private set; }

        public string Id { get; private set; }

        public DateTime? LockoutDate { get; internal set; }

        public int MaxCpuToUse { get; private set; }

        public DateTime? StatisticsUpdateTime { get; set; }

        public DateTime? StatisticLockoutDate { get; internal set; }

        public IReadOnlyCollection<string> Tags { get; internal set; }

        public int TotalCpuPercent { get; internal set; }

        public int ExecutionTasksCount { get; private set; }

        public long Version { get; set; }

        /// <summary>
        /// Turns a per-call cost into a share of this host's capacity, rounded up. For example,
        /// video at 200 with TotalCpuPercent 800 gives 200*100/800 = 25, and audio at 50 with total
        /// 300 gives 16.67, so 17. A TotalCpuPercent of zero or less is treated as 1, which gives a
        /// huge value that NewAllocation caps at 100.
        /// </summary>
        public int GetApproximatePercent(bool isVideoCall)
        {
            var videoPercent = ApproximateVideoCpuPercent == 0 ? DefaultApproximateVideoCpu : ApproximateVideoCpuPercent;
            var audioPercent = ApproximateAudioCpuPercent == 0 ? DefaultApproximateAudioCpu : ApproximateAudioCpuPercent;

            return (int)Math.Ceiling((double)((isVideoCall ? videoPercent : audioPercent) * 100)
                                     / Math.Max(TotalCpuPercent, 1));
        }

        /// <summary>
        /// Increases the load estimate in memory and marks StatisticLockoutDate ten seconds ahead
        /// of now.
        /// </summary>
        public void NewAllocation(bool isVideoCall)
        {
            var resourceUsage = GetApproximatePercent(isVideoCall);

            CurrentCpuUsage += resourceUsage;
            if (CurrentCpuUsage > 100)
                CurrentCpuUsage = 100;

            StatisticLockoutDate = DateTime.UtcNow.Add(_statisticLockoutTime);
        }

        public void Unlock()
        {
            LockoutDate = null;
        }

        /// <summary>
        /// CurrentCpuUsage, ExecutionTasksCount, LockoutDate, Id and Version are not touched here.
        /// </summary>
        public void Update(string address, int totalCpu, int maxCpuToUse, bool active, int approximateVideoCpuPercent, int approximateAudioCpuPercent, List<string> tags, string hostName)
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

        /// <summary>
        /// Accepts only 0 to 100 and overwrites the accumulated estimate rather than adding to it.
        /// </summary>
        public void UpdateStress(int stress)
        {
            if (stress is < 0 or > 100)
                throw new ArgumentOutOfRangeException(nameof(stress));

            CurrentCpuUsage = stress;
        }

        private static readonly TimeSpan _statisticLockoutTime = TimeSpan.FromSeconds(10);
    }
}
