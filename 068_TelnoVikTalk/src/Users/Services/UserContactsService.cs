/*
 * Reads and edits a user's contact list through the users repository. EnsureContactsByUserId loads
 * the user by id and throws NotFoundException when none exists. AddContact and RemoveContact
 * change the User object the caller passes in, then save only its Contacts and Modified
 * properties. If that save fails, the object in memory already holds the change while the stored
 * document does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Users.Data;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    public class UserContactsService : IUserContactsService
    {
        public UserContactsService(IUsersRepository users)
        {
            _users = users;
        }

        public async Task<UserContact[]> EnsureContactsByUserId(string userId)
        {
            // FirstOrDefaultAsync gives null when no user has this id, which the check below turns
            // into NotFoundException.
            var user = await _users.GetAll().Where(u => u.Id == userId).FirstOrDefaultAsync();

            if (user == null)
                throw new NotFoundException($"Пользователь {userId} не найден",
                                            LogLevel.Error,
                                            "Пользователь {userId} не найден для возврата контактов",
                                            userId);

            // A user whose Contacts is null gets an empty array, so callers never receive null.
            return user.Contacts ?? Array.Empty<UserContact>();
        }

        public async Task<UserContact> AddContact(User user, string contactTitle, string contactUserId, string phoneNumber, string email)
        {
            var userContact = new UserContact(contactTitle, contactUserId, phoneNumber, email);
            user.AddContact(userContact);
            // The whole Contacts array is written back, not just the new entry, together with a
            // UTC timestamp in Modified.
            await _users.UpdatePropertiesAsync(user.Id, new[]
            {
                new KeyValuePair<Expression<Func<User, object>>, object>(x => x.Contacts, user.Contacts),
                new KeyValuePair<Expression<Func<User, object>>, object>(x => x.Modified, DateTime.UtcNow)
            });
            return userContact;
        }

        public async Task RemoveContact(User user, string contactRef)
        {
            user.RemoveContact(contactRef);
            // The same two-property update as in AddContact, run after the contact has been
            // removed in memory.
            await _users.UpdatePropertiesAsync(user.Id, new[]
            {
                new KeyValuePair<Expression<Func<User, object>>, object>(x => x.Contacts, user.Contacts),
                new KeyValuePair<Expression<Func<User, object>>, object>(x => x.Modified, DateTime.UtcNow)
            });
        }

        private readonly IUsersRepository _users;
    }
}
