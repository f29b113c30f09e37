/*
 * Declares operations to read, set and roll back the broadcasting version, for a task on a domain
 * or as overall version information.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Version
{
    public interface IBroadcastingVersionService
    {
        Task<string> GetVersion(string taskId, string domainUrl);
        Task<bool> RollbackVersion();
        Task<BroadcastingVersionInfo> GetVersionInfo();
        Task SetVersion(BroadcastingVersion broadcastingVersion);
    }
}
