/*
 * Implements IRegisteredUserRefInfo. The constructor stores its three arguments unchanged, and the
 * private setters allow changes only inside the class.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Domain
{
    [PublicAPI]
    public class UserRefInfo : IRegisteredUserRefInfo
    {
        public UserRefInfo(string domainId, string key, string id)
        {
            DomainId = domainId;
            Key = key;
            Id = id;
        }

        public string DomainId { get; private set; }
        public string Key { get; private set; }
        public string Id { get; private set; }
    }
}
