/*
 * Contract for kiosk groups in a domain, addressed by group key with an optional parent and
 * position. GetPathsToGroupsByGroupKeys returns a dictionary from strings to path strings for the
 * requested keys.
 */
using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk
{
    public interface IKioskGroupService
    {
        Task<KioskGroup> Create(UserDomain domain, string title, string parentKey, int? position);
        Task<IReadOnlyCollection<KioskGroup>> Find(string domainId);
        Task<KioskGroup> Update(UserDomain domain, string groupKey, string title, string parentKey, int? position);
        Task Remove(UserDomain domain, string groupKey);
        Task<IDictionary<string, string>> GetPathsToGroupsByGroupKeys(string domainId, IEnumerable<string> groupKeys);
    }
}
