/*
 * Loads a domain's users whose Key is among keys, leaving out removed users unless includeRemoved
 * is true. Keys with no match are skipped, and no ordering is applied.
 */
using Backyard.Data.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services
{
    public partial class UsersService
    {
        public async Task<User[]> GetByKeys(string domainId, string[] keys, bool includeRemoved = false)
        {
            if (!includeRemoved)
                return await _users.GetAll().Where(x => x.DomainId == domainId && keys.Contains(x.Key) && !x.Removed).ToArrayAsync();
            return await _users.GetAll().Where(x => x.DomainId == domainId && keys.Contains(x.Key)).ToArrayAsync();
        }
    }
}
