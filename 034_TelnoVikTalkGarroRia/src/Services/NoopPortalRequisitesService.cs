/*
 * Makes no portal calls: no email is ever reported as existing, and every user gets an empty
 * merged-entities list.
 */
namespace TelnoVik.Talk.GarroRia.Services;

public class NoopPortalRequisitesService : IPortalRequisitesService
{
    public Task<bool> ContainsUserWithEmail(string email)
    {
        return Task.FromResult(false);
    }

    public Task<IList<string>> GetMergedEntities(string userKey)
    {
        return Task.FromResult<IList<string>>(new List<string>());
    }
}
