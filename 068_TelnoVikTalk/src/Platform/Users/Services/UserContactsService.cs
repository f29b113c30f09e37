/*
 * Reads and edits a user's contact list through the users repository. Lookup by id returns the
 * stored contacts. Adding or removing first changes the User object in memory, then writes its
 * whole Contacts array with a fresh UTC Modified time in one UpdateOne call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Data;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services
{
	public class UserContactsService : IUserContactsService
	{
		public UserContactsService(IUsersRepository users)
		{
			_users = users;
		}

		public async Task<UserContact[]> EnsureContactsByUserId(string userId)
		{
			// An id with no matching user falls through to NotFoundException.
			var user = await _users.GetAll().Where(u => u.Id == userId).FirstOrDefaultAsync();
			if (user == null)
				throw new NotFoundException($"Пользователь {userId} не найден", LogLevel.Error, "Пользователь {userId} не найден для возврата контактов", userId);
			// Null Contacts becomes an empty array, so callers never receive null.
			return user.Contacts ?? Array.Empty<UserContact>();
		}

		public async Task<UserContact> AddContact(User user, string contactTitle, string contactUserId, string phoneNumber, string email)
		{
			var userContact = new UserContact(contactTitle, contactUserId, phoneNumber, email);
			// The full array from this object overwrites the stored one, so contacts changed since
			// it was loaded are lost.
			user.AddContact(userContact);
			await _users.UpdateOne(user.Id, new[]
			{
				new KeyValuePair<Expression<Func<User, object?>>, object?>(x => x.Contacts, user.Contacts),
				new KeyValuePair<Expression<Func<User, object?>>, object?>(x => x.Modified, DateTime.UtcNow)
			});
			return userContact;
		}

		public async Task RemoveContact(User user, string contactRef)
		{
			// Same overwrite as AddContact: the in-memory list after removal replaces the stored
			// list.
			user.RemoveContact(contactRef);
			await _users.UpdateOne(user.Id, new[]
			{
				new KeyValuePair<Expression<Func<User, object?>>, object?>(x => x.Contacts, user.Contacts),
				new KeyValuePair<Expression<Func<User, object?>>, object?>(x => x.Modified, DateTime.UtcNow)
			});
		}

		private readonly IUsersRepository _users;
	}
}
