/*
 * Decides whether the lobby applies to users who lack the create-conference permission, by reading
 * a domain's conferencing features through the domains cache.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Services;

namespace TelnoVik.Talk.Rooms.Services;

public class RoomGlobalConfigProvider : IRoomGlobalConfigProvider
{
    public RoomGlobalConfigProvider(IDomainsCache domainsCache)
    {
        _domainsCache = domainsCache;
    }

    public async Task<bool> IsEnabledLobbyForUsersWithoutPermissions(string domainId)
    {
        var domain = await _domainsCache.Get(domainId);

        // A domain with no Conferencing section counts as inactive, so the answer is false.
        bool isLobbyActive = domain.Features.Conferencing?.IsActive ?? false;
        bool lobbyWithUsersFilter = domain.Features.Conferencing?.EnableCreateConferencePermission ?? false;
        
        return isLobbyActive && lobbyWithUsersFilter;
    }

    private readonly IDomainsCache _domainsCache;
}
