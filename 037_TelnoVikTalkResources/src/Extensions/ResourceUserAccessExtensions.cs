/*
 * Removes accesses that belong to kiosk users. The async overload looks up all users by id in one
 * call, maps them by id, and passes the map to the synchronous filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceUserAccessExtensions
    {
        public static async Task<IReadOnlyCollection<ResourceUserAccess>> ExcludeKiosks(this IReadOnlyCollection<ResourceUserAccess> userAccesses, IUsersService usersService)
        {
            var usersMap = (await usersService.GetByIds(userAccesses.Select(user => user.UserId).ToArray(), false)).ToDictionary(user => user.Id);
            return userAccesses.ExcludeKiosks(usersMap).ToArray();
        }

        /// <summary>
        /// Accesses whose user is not in the map are kept, so only users known to be kiosks are
        /// dropped. The result is lazily evaluated.
        /// </summary>
        public static IEnumerable<ResourceUserAccess> ExcludeKiosks(this IEnumerable<ResourceUserAccess> userAccesses, Dictionary<string, User> usersMap) =>
            userAccesses.Where(member => !usersMap.TryGetValue(member.UserId, out var user) || user.Type != UserType.Kiosk);
    }
}
