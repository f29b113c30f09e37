/*
 * Contract for asynchronous portal lookups: checking whether an email exists and listing merged
 * entities.
 */
namespace TelnoVik.Talk.GarroRia.Services;

public interface IPortalRequisitesService
{
    Task<bool> ContainsUserWithEmail(string email);
    Task<IList<string>> GetMergedEntities(string userKey);
}
