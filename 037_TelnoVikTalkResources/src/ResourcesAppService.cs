/*
 * Generic base for resource application services that resolves user references on resources into
 * user lookups through the users service. Derived services choose user ids from resources with a
 * projection. The id lookup drops nulls and duplicates, queries in batches, and indexes the result
 * by user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Resources;

[PublicAPI]
public class ResourcesAppService<T> : IResourcesAppService<T>
    where T : Resource
{
    protected readonly IUsersService UsersService;
    protected ResourcesAppService(
        IUsersService usersService)
    {
        UsersService = usersService;
    }

    protected async Task<Dictionary<string, User>> GetUsers(
        IEnumerable<ResourceUserRole> userRoles
    )
    {
        // Each role becomes a registered user key made from its domain and user key. All keys go
        // out in one call without batching, and the result is indexed by each user's Key.
        var users = await UsersService.GetByKeys(userRoles
                                                 .Select(u => new RegisteredUserKey(
                                                             u.DomainId,
                                                             u.UserKey
                                                         )
                                                     )
                                                 .ToArray()
            );
        return users.ToDictionary(u => u.Key);
    }

    private async Task<Dictionary<string, User>> GetUsers(
        IEnumerable<string> userIds
    )
    {
        var ids = userIds
                  .Where(u => u != null)
                  .Distinct()
                  .ToArray();

        var users = new List<User>();
        // Chunking keeps each request within MaxQuerySize. For example, 250 ids with a size of 100
        // make three calls of 100, 100 and 50.
        foreach (var chunk in ids.Chunk(UsersService.MaxQuerySize))
            users.AddRange(await UsersService.GetByIds(chunk, true));

        // Ids the service does not return are simply absent from the map. ToDictionary throws if
        // the same id comes back twice.
        return users.ToDictionary(u => u.Id);
    }

    protected Task<Dictionary<string, User>> GetUsers(
        Func<Resource, IEnumerable<string>> projection,
        params T[] resources
    )
    {
        // The projection sees each resource as the base Resource type, for example r => r.UserIds.
        return GetUsers(resources.SelectMany(projection));
    }
}
