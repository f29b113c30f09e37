/*
 * Identifies a registered user by domain id and key. IRegisteredUserRefInfo adds the stored Id.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Domain
{
    [PublicAPI]
    public interface IRegisteredUserKey
    {
        string DomainId { get; }
        string Key { get; }
    }

    public interface IRegisteredUserRefInfo : IRegisteredUserKey
    {
        string Id { get; }
    }
}
