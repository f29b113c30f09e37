/*
 * Loads a user's contacts by user id, adds one with a title, linked user, phone and email, and
 * removes one by reference.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services;

public interface IUserContactsService
{
    Task<UserContact[]> EnsureContactsByUserId(string userId);
    Task<UserContact> AddContact(User user, string contactTitle, string contactUserId, string phoneNumber, string email);
    Task RemoveContact(User user, string contactRef);
}
