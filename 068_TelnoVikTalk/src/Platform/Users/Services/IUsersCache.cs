/*
 * Cached User lookup by id or by domain and key, each with its own invalidation. Lookups may
 * return null.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services;

public interface IUsersCache
{
    Task<User?> Get(string userId);
    ValueTask Invalidate(string userId);
    Task<User?> GetByKey(string domainId, string userKey);
    ValueTask InvalidateByKey(string domainId, string userKey);
}
