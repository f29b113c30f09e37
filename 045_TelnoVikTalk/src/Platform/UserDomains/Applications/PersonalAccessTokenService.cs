/*
 * Looks up a personal access token by domain id and exact token value through the repository's
 * queryable, and returns the first match or null.
 */
using Backyard.Data.Extensions;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Applications;

public interface IPersonalAccessTokenService
{
    Task<PersonalAccessToken?> FindByToken(string domainId, string token);
}

/// <summary>Finds a user's personal token; a removed or expired one is not found.</summary>
public class PersonalAccessTokenService(IExtendedRepository<PersonalAccessToken> repository) : IPersonalAccessTokenService
{
    public async Task<PersonalAccessToken?> FindByToken(string domainId, string token)
    {
        // Captured once so the query compares ExpiredAt against a single instant; a token whose
        // ExpiredAt equals now already counts as expired.
        var now = DateTime.UtcNow;
        return await repository.GetAll()
                               .Where(x => x.DomainId == domainId && x.Token == token && !x.IsRemoved && x.ExpiredAt > now)
                               .FirstOrDefaultAsync();
    }
}
