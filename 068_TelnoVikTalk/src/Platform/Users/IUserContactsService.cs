/*
 * Declares asynchronous operations to obtain, add and remove a user's contacts.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users
{
    public interface IUserContactsService
    {
        Task<UserContact[]> EnsureContactsByUserId(string userId);

        Task<UserContact> AddContact(User user, string contactTitle, string contactUserId, string phoneNumber, string email);

        /// <summary>
        /// Removal identifies the contact by a single reference string.
        /// </summary>
        Task RemoveContact(User user, string contactRef);
    }
}
