/*
 * Declares the user store contract. It covers lookups by key, id, portal id, phone number and
 * email; creating, updating and removing single users or batches; avatar and activity updates; and
 * listing, scanning and counting users within a domain. It also covers self-deletion and its
 * unlocking.
 */
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Backyard.Data.MongoDb.Filtering.Implementation;
using Backyard.Data.MongoDb.Filtering.Implementation.Core;
using Backyard.Data.MongoDb.Core.Collections;
using Backyard.Data.Extensions;

using MongoDB.Driver;
using MongoDB.Bson;

using Vostok.Commons.Time;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Models;

namespace TelnoVik.Talk.Platform.Users.Services
{
    public interface IUsersService
    {
        int MaxQuerySize { get; }
        Task<User> GetByKey(string domainId, string key, bool includeRemoved);
        Task<User> EnsureByKey(string domainId, string key, bool includeRemoved);
        /// <summary>
        /// The domain is given either as a UserDomain or by its id. includeRemoved defaults to
        /// false, so callers that omit it pass false.
        /// </summary>
        Task<User[]> GetByKeys(UserDomain domain, string[] keys, bool includeRemoved = false);
        Task<User[]> GetByKeys(string domainId, string[] keys, bool includeRemoved = false);
        Task<User[]> GetByKeys(RegisteredUserKey[] registeredUserKeys);
        Task<User[]> GetByIds(string[] ids, bool includeRemoved = false);
        Task<User> GetById(string id);
        Task<User> GetByPortalId(string portalId);
        Task<User> FindByNumber(string domainId, PhoneNumber number);
        Task<User> EnsureByEmail(UserDomain domain, string email);
        Task UpdateUser(User userToUpdate);
        /// <summary>
        /// The removal, permission and self-deletion calls take an Owner alongside the target user.
        /// </summary>
        Task RemoveUser(Owner owner, string userId);
        Task CreateUser(User createdUser);
        Task UpdateUsers(User[] users);
        Task CreateUsers(User[] createdUsers);
        /// <summary>
        /// This is the only write that returns void instead of a Task, so callers cannot await it.
        /// </summary>
        void UpdateLastActivityDate(string userId);
        Task UpdateAvatar(string userId, string avatarUrl, AvatarInfo avatarInfo = null);
        Task RemoveAvatar(string userId);
        /// <summary>
        /// This is the only member here that accepts a CancellationToken. Options default to null.
        /// </summary>
        Task<User[]> Get(UserDomain domain, GetUsersOptions options = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The offset is a string and top is nullable. Disabled users and guests are excluded
        /// unless their flags are set to true.
        /// </summary>
        Task<User[]> Scan(UserDomain domain, string offset = null, int? top = null, bool includeDisabled = false, bool includeGuests = false, string[] userIds = null);
        Task<string[]> GetIds(UserDomain domain, string query = null, bool includeRemoved = false);
        Task SetUserPermission(Owner owner, string userId, bool disabled);
        Task<User[]> GetByEmails(UserDomain domain, string[] emails);
        /// <summary>
        /// Both flags must be passed explicitly here, whereas GetByEmails takes neither.
        /// </summary>
        Task<User[]> GetByEmailsWithoutCache(UserDomain domain, string[] emails, bool includeRemoved, bool includeDisabled);
        /// <summary>
        /// Returns an array even though only one email is given.
        /// </summary>
        Task<User[]> GetByEmail(UserDomain domain, string email);
        Task<User[]> SupportSearch(string query, int? skip = null, int? top = null);
        Task<bool> HasDomainUsers(UserDomain domain);
        Task<int> CountDomainUsers(string domainId);
        Task<User[]> FindProfilesByKey(string key);
        Task<User[]> FindProfilesByEmail(string email);
        Task DeleteBySelf(Owner owner, string userId);
        Task UnlockDeletedBySelf(Owner owner, User unlockUser);
        Task<bool> HasDomainAnotherUsers(User user);
    }
}
