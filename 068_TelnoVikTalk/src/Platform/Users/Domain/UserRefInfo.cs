/*
 * Holds domain id, key and stored id, set once by the constructor and read-only from outside.
 */
namespace TelnoVik.Talk.Platform.Users.Domain;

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
