/*
 * Declares the asynchronous operations on the host pool: creating, reading and deleting hosts,
 * choosing one for a video or audio call, locking hosts out for a time span, saving statistics and
 * client connection state, and counting available and active hosts.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Talk.Broadcasting.HostPool.Domain;

namespace TelnoVik.Talk.Broadcasting.HostPool;

public interface IBroadcastingHostPoolService
{
    Task<BroadcastingHostInfo> CreateHost(BroadcastingHostInfo host);
    Task DeleteHost(BroadcastingHostInfo host);
    /// <summary>
    /// By default no priority tag is given and only push communication hosts are considered,
    /// whereas GetActiveHosts defaults to including all.
    /// </summary>
    Task<BroadcastingHostInfo> FindHostToRecord(bool isVideoCall, string priorityTag = null, bool onlyPushCommunication = true);
    Task<BroadcastingHostInfo[]> GetActiveHosts(bool onlyPushCommunication = false);
    Task<BroadcastingHostInfo[]> GetAllHosts();
    Task<BroadcastingHostInfo[]> FindHostsByHostName(string[] hostNames);
    Task<BroadcastingHostInfo> GetById(string id);
    Task<BroadcastingHostInfo> GetByHostName(string hostName);
    Task LockHost(BroadcastingHostInfo host, TimeSpan timeSpan);
    Task MarkUnavailable(BroadcastingHostInfo host, TimeSpan lockoutTimeSpan);
    Task PatchHostProperties(BroadcastingHostInfo host);
    Task UpdateStatistics(BroadcastingHostInfo host, BroadcastingHostStatistics statistics);
    Task SetActiveProperties(BroadcastingHostInfo host, bool active);
    Task SetAsConnectedClientHost(string hostName);
    Task SetAsDisconnectedClientHost(string hostName);
    Task<BroadcastingHostInfo[]> GetConnectedClientHosts();
    Task<int> CalculateAvailableMcuCount();
    Task<int> CalculateActiveMcuCount();
}
