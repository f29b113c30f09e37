/*
 * Provides the per-domain lobby setting for users who lack permissions.
 */
namespace TelnoVik.Talk.Rooms.Services
{
    public interface IRoomGlobalConfigProvider
    {
        Task<bool> IsEnabledLobbyForUsersWithoutPermissions(string domainId);
    }
}
