/*
 * Adds the stored Id to a user's domain and key identity.
 */
namespace TelnoVik.Talk.Platform.Users.Domain;

public interface IRegisteredUserRefInfo : IRegisteredUserKey
{
    string Id { get; }
}
