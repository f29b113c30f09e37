/*
 * Identifies a registered user by domain id and key.
 */
namespace TelnoVik.Talk.Platform.Users.Domain;

public interface IRegisteredUserKey
{
    string DomainId { get; }
    string Key { get; }
}
