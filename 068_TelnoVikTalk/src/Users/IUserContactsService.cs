/*
 * Contract for reading and changing a user's contact list: ensuring contacts by user id, adding
 * one contact, and removing one by reference.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users
{
    public interface IUserContactsService
    {
        Task<UserContact[]> EnsureContactsByUserId(string userId);
        Task<UserContact> AddContact(User user, string contactTitle, string contactUserId, string phoneNumber, string email);
        Task RemoveContact(User user, string contactRef);
    }
}
