/*
 * Reads, creates and changes user records through a repository over MongoDB, mostly scoped by
 * domain id. Lookups by id, registered key and email go through three five-minute bulk caches set
 * up in the constructor, while the other queries go straight to the repository. Mutating methods
 * stamp Modified, drop some cache entries, write an audit success event through WriteSuccessEvent
 * and, on the single-user update, permission, remove and self-delete paths, publish a removed,
 * disabled or restored message through SendPostEditUserEvents. Last-activity dates are queued into
 * a bulk updater that Dispose disposes.
 */
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;

using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Messaging;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Data.Collections;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Data;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Events;
using TelnoVik.Talk.Platform.Users.Exception;
using TelnoVik.Talk.Platform.Users.Extensions;
using TelnoVik.Talk.Users.FeatureLimits.Entities;

namespace TelnoVik.Talk.Platform.Users.Services
{
    public partial class UsersService : IUsersService, IDisposable
    {
        /// <summary>
        /// Default page size for SupportSearch when the caller passes no top.
        /// </summary>
        private const int MaxUsersTop = 30;
        private readonly Regex _splitRegex = new Regex("\\s+", RegexOptions.Compiled);
        /// <summary>
        /// Users keyed by Id; GetByIds fills it, and SetUserPermission and RemoveUser invalidate
        /// entries.
        /// </summary>
        private readonly BulkKeyCache<string, User> _usersByIdCache;
        /// <summary>
        /// Users keyed by domain id plus lower-cased email through GetEmailCacheKey; GetByEmails
        /// fills it.
        /// </summary>
        private readonly BulkKeyCache<UserEmailCacheKey, User> _usersByEmailCache;
        /// <summary>
        /// Users keyed by RegisteredUserKey; GetByKeys(RegisteredUserKey[]) fills it, and
        /// UpdateUser, UpdateUsers, SetUserPermission and RemoveUser invalidate entries.
        /// </summary>
        private readonly BulkKeyCache<RegisteredUserKey, User> _usersByKeyCache;
        private readonly IUsersRepository _users;
        private readonly ILogger<UsersService> _logger;
        /// <summary>
        /// Receives ids from UpdateLastActivityDate and is built to write LastActivityDate; it
        /// lives as long as the service and is released in Dispose.
        /// </summary>
        private readonly EntityBulkUpdater<User> _userLastActivityBulkUpdater;
        private readonly IAuditLogWriter _auditLogWriter;
        private readonly IMessageSender _messageSender;
        private readonly IExtendedRepository<UserFeatureLimit> _userFeatureLimitRepository;

        /// <summary>
        /// Each keyed ITalkInMemoryCache must be registered under the exact key named here, because
        /// each one backs a different BulkKeyCache.
        /// </summary>
        public UsersService(
            IUsersRepository users,
            IAuditLogWriter auditLogWriter,
            ILogger<UsersService> logger,
            IMessageSender messageSender,
            [FromKeyedServices("UsersServiceById")] ITalkInMemoryCache usersByIdCache,
            [FromKeyedServices("UsersServiceByEmail")] ITalkInMemoryCache usersByIdEmail,
            [FromKeyedServices("UsersServiceByKey")] ITalkInMemoryCache usersByKey,
            IExtendedRepository<UserFeatureLimit> userFeatureLimitRepository
        )
        {
            _users = users;
            _logger = logger;
            _messageSender = messageSender;
            _userFeatureLimitRepository = userFeatureLimitRepository;
            _auditLogWriter = auditLogWriter;
            // The selector names LastActivityDate as the field this updater writes through the
            // same users repository.
            _userLastActivityBulkUpdater = new EntityBulkUpdater<User>(_users, _logger, null, c => c.LastActivityDate);
            // All three caches share a five-minute lifetime, and each lambda derives a key from a
            // loaded user, so freshly fetched users can be stored under the same kind of key the
            // caller asked with.
            _usersByIdCache = new BulkKeyCache<string, User>(usersByIdCache, TimeSpan.FromMinutes(5), u => u.Id);
            _usersByEmailCache = new BulkKeyCache<UserEmailCacheKey, User>(usersByIdEmail, TimeSpan.FromMinutes(5), u => u.GetEmailCacheKey());
            _usersByKeyCache = new BulkKeyCache<RegisteredUserKey, User>(usersByKey, TimeSpan.FromMinutes(5), u => u.ToRegisteredUserKey());
        }

        /// <summary>
        /// Threshold above which GetByIds and GetIds log the request size; it does not cap any
        /// query.
        /// </summary>
        public int MaxQuerySize => 400;

        public void Dispose()
        {
            _userLastActivityBulkUpdater.Dispose();
        }

        /// <summary>
        /// Both branches return the first match or null; includeRemoved only controls the !Removed
        /// condition, and disabled users are returned either way.
        /// </summary>
        public Task<User> GetByKey(string domainId, string key, bool includeRemoved)
        {
            if (!includeRemoved)
                return _users.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId && x.Key == key && !x.Removed);
            return _users.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId && x.Key == key);
        }

        /// <summary>
        /// Turns a null from GetByKey into NotFoundException at Warning level, passing key and
        /// domain as structured log arguments.
        /// </summary>
        public async Task<User> EnsureByKey(string domainId, string key, bool includeRemoved)
        {
            var user = await GetByKey(domainId, key, includeRemoved);
            if (user == null)
                throw new NotFoundException($"Пользователь с ключом {key} не найден в пространстве {domainId}", LogLevel.Warning, "Пользователь с ключом {userKey} не найден в пространстве {domainId}", key, domainId);
            return user;
        }

        public async Task<User> GetById(string id)
        {
            // No domain or Removed filter, so removed users and users of any domain can be
            // returned.
            return await _users.GetAll().FirstOrDefaultAsync(x => x.Id == id);
        }

        public async Task<User> GetByPortalId(string portalId)
        {
            return await _users.GetAll()
                               .FirstOrDefaultAsync(x => x.PortalUserId == portalId);
        }

        public Task<User[]> GetByKeys(UserDomain domain, string[] keys, bool includeRemoved)
        {
            // Delegates using domain.Id to the overload that takes a domain id string.
            return GetByKeys(domain.Id, keys, includeRemoved);
        }

        public async Task<User[]> GetByIds(string[] ids, bool includeRemoved = false)
        {
            // The delegate receives only the ids it must load and queries them with a single
            // Contains filter; it has no Removed condition, so cached entries include removed
            // users.
            var res = await _usersByIdCache.FetchUncached(ids, async idsToFetch =>
            {
                return await _users.GetAll()
                                   .Where(x => idsToFetch.Contains(x.Id))
                                   .ToListAsync();
            });

            // Logging happens after the fetch and only above 400 ids, e.g. 401 ids logs the count
            // and the first id; ids[0] always exists when this branch runs.
            if (ids.Length > MaxQuerySize)
                _logger.LogInformation("Query large users by ids, length={Length}, FirstId={FirstId}", ids.Length, ids[0]);

            // Removed users are filtered after the cache step, so cached and freshly loaded users
            // are treated alike.
            return !includeRemoved ? res.Where(u => !u.Removed).ToArray() : res.ToArray();
        }

        public async Task<User> FindByNumber(string domainId, PhoneNumber number)
        {
            // Compares number.Normalized with inner, mobile and town phone; a user matching any
            // one of the three counts, only the first match is returned, and removed users are
            // included.
            return await _users.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId && (x.InnerPhone == number.Normalized || x.MobilePhone == number.Normalized || x.TownPhone == number.Normalized));
        }

        /// <summary>
        /// Order: stamp Modified, drop the key cache entry, persist, audit, then publish the state
        /// event that SendPostEditUserEvents picks from the user's flags.
        /// </summary>
        public async Task UpdateUser(User userToUpdate)
        {
            userToUpdate.Modified = DateTime.UtcNow;
            _usersByKeyCache.Invalidate(userToUpdate.ToRegisteredUserKey());
            await _users.UpdateAsync(userToUpdate);
            WriteSuccessEvent(userToUpdate.DomainId, AuditLogEventType.UpdateUser, userToUpdate);
            await SendPostEditUserEvents(userToUpdate);
        }

        public Task<bool> HasDomainUsers(UserDomain domain)
        {
            // Counts a user as present only when neither removed nor disabled.
            return _users.GetAll().AnyAsync(x => x.DomainId == domain.Id && !x.Removed && !x.Disabled);
        }

        public Task<int> CountDomainUsers(string domainId)
        {
            return _users.GetAll().CountAsync(x => x.DomainId == domainId && !x.Removed && !x.Disabled);
        }

        public async Task<User[]> FindProfilesByKey(string key)
        {
            // Not scoped by domain, so it returns every user with that key across all domains,
            // removed and disabled ones included.
            return await _users.GetAll().Where(u => u.Key == key).ToArrayAsync();
        }

        public Task<User[]> FindProfilesByEmail(string email)
        {
            // Null or empty input throws instead of returning an empty array.
            if (string.IsNullOrEmpty(email))
                throw new ArgumentException("email is required", nameof(email));

            // Lower-cased with the current culture; the equality match only finds users whose
            // stored Email is already in this lower-cased form.
            var normalizedEmail = email.ToLower();
            return _users.GetAll().Where(u => u.Email == normalizedEmail).ToArrayAsync();
        }

        public async Task<User[]> GetByKeys(RegisteredUserKey[] registeredUserKeys)
        {
            // An empty input returns at once without touching the cache or the database.
            if (!registeredUserKeys.Any())
                return Array.Empty<User>();
            var users = await _usersByKeyCache.FetchUncached(registeredUserKeys, async keys =>
            {
                // One filter per key still to load, each matching domain id and key, joined with
                // Or into a single aggregate Match; e.g. keys (d1, "a") and (d2, "b") become
                // (DomainId=d1 AND Key="a") OR (DomainId=d2 AND Key="b").
                var filters = keys.Select(key =>
                {
                    return Builders<User>.Filter.Where(x => x.DomainId == key.DomainId && x.Key == key.Key);
                }).ToArray();
                return await _users.Aggregate()
                                   .Match(Builders<User>.Filter.Or(filters))
                                   .ToListAsync();
            });
            // Removed and disabled users are not filtered out here.
            return users.ToArray();
        }

        /// <summary>
        /// Creation writes an audit event but touches no cache and publishes no message.
        /// </summary>
        public async Task CreateUser(User userToCreate)
        {
            userToCreate.Modified = DateTime.UtcNow;
            await _users.AddAsync(userToCreate);
            WriteSuccessEvent(userToCreate.DomainId, AuditLogEventType.AddUser, userToCreate);
        }

        /// <summary>
        /// Users are handled one at a time: stamp, drop key cache entry, update, audit. No messages
        /// are published, and if one update throws, earlier users stay updated while later ones are
        /// skipped.
        /// </summary>
        public async Task UpdateUsers(User[] users)
        {
            foreach (var user in users)
            {
                user.Modified = DateTime.UtcNow;
                _usersByKeyCache.Invalidate(user.ToRegisteredUserKey());
                await _users.UpdateAsync(user);
                WriteSuccessEvent(user.DomainId, AuditLogEventType.UpdateUser, user);
            }
        }

        /// <summary>
        /// Timestamps are set before the single AddAllAsync call, and audit events are written only
        /// after that batch insert returns.
        /// </summary>
        public async Task CreateUsers(User[] createdUsers)
        {
            foreach (var user in createdUsers)
                user.Modified = DateTime.UtcNow;
            await _users.AddAllAsync(createdUsers);
            foreach (var user in createdUsers)
                WriteSuccessEvent(user.DomainId, AuditLogEventType.AddUser, user);
        }

        public void UpdateLastActivityDate(string userId)
        {
            // Only queues the id; nothing is written to the database in this call.
            _userLastActivityBulkUpdater.AddEntityIdToUpdate(userId);
        }

        public async Task UpdateAvatar(string userId, string avatarUrl, AvatarInfo? avatarInfo = null)
        {
            // Partial update of three fields by id, with no audit, cache invalidation or event;
            // passing a null avatarInfo clears the stored info.
            KeyValuePair<Expression<Func<User, object>>, object>[] updates =
            {
                new(x => x.AvatarUrl, avatarUrl),
                new(x => x.AvatarInfo, avatarInfo),
                new(x => x.Modified, DateTime.UtcNow),
            };
            await _users.UpdateOne(userId, updates);
        }

        public async Task RemoveAvatar(string userId)
        {
            // Sets both avatar fields to null, whereas DeleteBySelf blanks AvatarUrl to an empty
            // string.
            KeyValuePair<Expression<Func<User, object>>, object>[] updates =
            {
                new(x => x.AvatarUrl, null),
                new(x => x.AvatarInfo, null),
                new(x => x.Modified, DateTime.UtcNow),
            };
            await _users.UpdateOne(userId, updates);
        }

        /// <summary>
        /// Exact match on email or key, not a substring search. An empty query returns an empty
        /// array, and top defaults to 30; e.g. skip 30 with no top returns matches 31 to 60 in
        /// database order.
        /// </summary>
        public async Task<User[]> SupportSearch(string query, int? skip = null, int? top = null)
        {
            if (string.IsNullOrEmpty(query))
                return Array.Empty<User>();
            query = query.ToLower();
            var dbQuery = _users.GetAll()
                                .Where(u => u.Email == query || u.Key == query);
            if (skip.HasValue)
                dbQuery = dbQuery.Skip(skip.Value);
            return await dbQuery.Take(top ?? MaxUsersTop).ToArrayAsync();
        }

        public async Task SetUserPermission(Owner owner, string userId, bool disabled)
        {
            // Clears Removed and RemoveDate on every call, so disabled=false restores a removed
            // user; DisableDate is set only when disabling.
            var updates = new KeyValuePair<Expression<Func<User, object>>, object>[]
            {
                new(x => x.Disabled, disabled),
                new(x => x.DisableDate, disabled ? DateTime.UtcNow : null),
                new(x => x.ChangedBy, owner),
                new(x => x.Modified, DateTime.UtcNow),
                new(x => x.Removed, false),
                new(x => x.RemoveDate, null),
            };

            // The returned document reflects the state after the update, and it feeds the cache
            // keys, the audit entry and the event choice.
            var user = await EnsureOneAndUpdate(userId, updates);

            // The audit payload carries the new Disabled flag; WriteSuccessEvent adds UserKey and
            // TargetActorType to it.
            var userDataEvent = new Dictionary<string, object?>
            {
                ["Disabled"] = disabled,
            };
            _usersByIdCache.Invalidate(user.Id);
            _usersByKeyCache.Invalidate(user.ToRegisteredUserKey());
            WriteSuccessEvent(user.DomainId, AuditLogEventType.UpdateUser, user, userDataEvent);
            // With Removed now false, this publishes UserRemovedEvent only if DeletedBySelf is
            // set, otherwise UserDisabledEvent or UserRestoredEvent according to disabled.
            await SendPostEditUserEvents(user);
        }

        public async Task<User[]> Get(UserDomain domain, GetUsersOptions? options = null, CancellationToken cancellationToken = default)
        {
            // UsersFilter turns the domain and options into the user predicate and, on demand, the
            // feature-limit filter.
            var filter = new UsersFilter(domain, options);
            var users = _users.GetAll().Where(filter.BuildUserPredicate());
            // Left-joins each user to the feature limits whose OwnerId equals the user Id; only
            // the feature-limit branch reads this join.
            var userLicences = users
                .GroupJoin(
                    _userFeatureLimitRepository.GetAll(),
                    u => u.Id,
                    l => l.OwnerId,
                    (user, licenses) => new { User = user, Licenses = licenses.ToArray() }
                )
                .Where(features => features.User.DomainId == domain.Id);

            // With a feature-limit filter, each user is tested against only their first license,
            // and no Top limit is applied to the result.
            if (options?.UserFeatureLimitFilter != null)
            {
                // A user with no licenses gets a null License in the pair.
                var result = await userLicences.Select(features => new UserWithLicense(features.User, features.Licenses.FirstOrDefault()))
                    .Where(BuildUserFeatureLimitPredicate(filter.CreateUserFeatureLimitFilter()))
                    .Select(license => license.User)
                    .ToArrayAsync(cancellationToken: cancellationToken);

                return result;
            }

            // `options?.Top ?? 20 + 1` reads as Top ?? 21: with no options or no Top, 21 users are
            // read; with Top = 50, exactly 50 are read.
            var usersOnly = await users
                .Take(options?.Top ?? 20 + 1)
                .ToArrayAsync(cancellationToken: cancellationToken);

            return usersOnly;
        }

        /// <summary>
        /// Only the Whiteboard type is handled: IsEnabled chooses whether UnlimitedWhiteboards must
        /// be true or false, and any other type throws NotSupportedException while Get builds its
        /// query.
        /// </summary>
        private static Expression<Func<UserWithLicense, bool>> BuildUserFeatureLimitPredicate(UserFeatureLimitFilter filter)
        {
            return filter.Type switch
            {
                UserFeatureLimitType.Whiteboard => filter.IsEnabled
                    ? l => ((WhiteboardsUserFeatureLimitDefinition)l.License.Limit).UnlimitedWhiteboards
                    : l => !((WhiteboardsUserFeatureLimitDefinition)l.License.Limit).UnlimitedWhiteboards,
                _ => throw new NotSupportedException($"Неизвестный тип {filter.Type}"),
            };
        }

        /// <summary>
        /// Pairs a user with one feature limit so the predicate can be written over a single
        /// record.
        /// </summary>
        private record UserWithLicense(User User, UserFeatureLimit? License);

        private static Expression<Func<User, bool>> GetKioskUsersFilterByQuery(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                return u => u.Type == UserType.Kiosk;

            var queryHex = Convert.ToHexString(Encoding.UTF8.GetBytes(query.ToLower()));
            return u => u.Type == UserType.Kiosk && (u.EmailHex.Contains(queryHex) || u.FirstnameHex.Contains(queryHex));
        }

        /// <summary>
        /// Always limits to the domain and drops removed and kiosk users; disabled users and guests
        /// are dropped unless their flags are set.
        /// </summary>
        public async Task<User[]> Scan(UserDomain domain, string? offset = null, int? top = null, bool includeDisabled = false, bool includeGuests = false, string?[]? userIds = null)
        {
            var query = _users.GetAll().Where(x => x.DomainId == domain.Id);
            query = query.Where(x => x.Removed == false);
            query = query.Where(x => x.Type != UserType.Kiosk);
            if (!includeDisabled)
                query = query.Where(x => x.Disabled == false);
            if (!includeGuests)
                query = query.Where(x => x.Type != UserType.Guest);
            if (userIds != null)
                query = query.Where(x => userIds.Contains(x.Id));
            // The offset acts as a prefix filter, not a position: it is lower-cased, UTF-8 encoded
            // and hex-encoded, e.g. "ab" becomes "6162", which then has to start the stored email,
            // surname or first-name hex.
            if (!string.IsNullOrWhiteSpace(offset))
            {
                var offsetHex = Convert.ToHexString(Encoding.UTF8.GetBytes(offset.ToLower()));
                query = query.Where(x => x.EmailHex.StartsWith(offsetHex) || x.SurnameHex.StartsWith(offsetHex) || x.FirstnameHex.StartsWith(offsetHex));
            }
            // Without top, every match is returned; no ordering is applied.
            if (top != null)
                query = query.Take(top.Value);
            return await query.ToArrayAsync();
        }

        public async Task RemoveUser(Owner owner, string userId)
        {
            // Sets both the disabled and removed flags with timestamps, so SendPostEditUserEvents
            // publishes UserRemovedEvent for the returned user.
            var updates = new KeyValuePair<Expression<Func<User, object>>, object>[]
            {
                new(x => x.Disabled, true),
                new(x => x.DisableDate, DateTime.UtcNow),
                new(x => x.ChangedBy, owner),
                new(x => x.Removed, true),
                new(x => x.RemoveDate, DateTime.UtcNow),
                new(x => x.Modified, DateTime.UtcNow),
            };

            var user = await EnsureOneAndUpdate(userId, updates);
            _usersByIdCache.Invalidate(user.Id);
            _usersByKeyCache.Invalidate(user.ToRegisteredUserKey());
            WriteSuccessEvent(user.DomainId, AuditLogEventType.RemoveUser, user);
            await SendPostEditUserEvents(user);
        }

        public async Task<string[]> GetIds(UserDomain domain, string? query = null, bool includeRemoved = false)
        {
            var users = _users.GetAll()
                              .Where(u => u.DomainId == domain.Id);

            if (!includeRemoved)
                users = users.Where(x => x.Removed == false);

            // Keeps only users whose Type equals 0, which also drops kiosk and guest users where
            // those types are non-zero.
            users = users.Where(x => x.Type == 0);
            if (!string.IsNullOrEmpty(query))
            {
                // Same lower-case, UTF-8, hex prefix search as in Scan.
                var queryHex = Convert.ToHexString(Encoding.UTF8.GetBytes(query.ToLower()));
                users = users.Where(x => x.EmailHex.StartsWith(queryHex)
                                         || x.SurnameHex.StartsWith(queryHex)
                                         || x.FirstnameHex.StartsWith(queryHex));
            }

            var userIds = await users.Select(u => u.Id).ToArrayAsync();
            // The size is checked after loading; a large result is logged but still returned in
            // full.
            if (userIds.Length > MaxQuerySize)
                _logger.LogInformation("Query large users ids list, length={Length}, DomainId={DomainId}", userIds.Length, domain.Id);
            return userIds;
        }

        public async Task<User[]?> GetByEmailsWithoutCache(UserDomain domain, string?[]? emails, bool includeRemoved, bool includeDisabled)
        {
            // Only the first entry of emails is used, and a null or empty first entry returns
            // null.
            if (string.IsNullOrEmpty(emails[0]))
                return null;
            var sanitizeEmail = emails[0].ToLowerInvariant();
            // The query keeps only users who are neither disabled nor removed in the given domain.
            return await _users.GetAll()
                .Where(e => e.DomainId == domain.Id && e.Email == sanitizeEmail && !e.Disabled && !e.Removed)
                .ToArrayAsync();
        }

        public async Task<User[]> GetByEmail(UserDomain domain, string? email)
        {
            // Returns null, not an empty array, for an empty email; removed and disabled users are
            // included in results.
            if (string.IsNullOrEmpty(email))
                return null;
            var sanitizeEmail = email.ToLowerInvariant();
            return await _users.GetAll()
                .Where(u => u.DomainId == domain.Id && u.Email == sanitizeEmail)
                .ToArrayAsync();
        }

        public async Task<User[]> GetByEmails(UserDomain domain, string[] emails)
        {
            // Empty entries are dropped, and Distinct runs on the raw strings before lower-casing,
            // so ["A@x", "a@x"] still yields two equal keys.
            var keysToGet = emails.Where(x => !string.IsNullOrEmpty(x))
                                  .Distinct()
                                  .Select(s => new UserEmailCacheKey(domain.Id, s.ToLowerInvariant()))
                                  .ToArray();
            var users = await _usersByEmailCache.FetchUncached(keysToGet, async keysToFetch =>
            {
                // The loader reads every non-disabled user in all domains, then keeps in memory
                // those whose domain and lower-cased email form one of the requested keys; removed
                // users pass, and the cost grows with the total number of users.
                var queryableUsers = _users.GetAll();
                var filteredUsers = await queryableUsers.Where(e => e.Disabled == false).ToListAsync();
                return filteredUsers.Where(user =>
                {
                    var findKey = new UserEmailCacheKey(user.DomainId, user.Email?.ToLowerInvariant());
                    return keysToFetch.Contains(findKey);
                }).ToArray();
            });
            return users.ToArray();
        }

        public async Task<User> EnsureByEmail(UserDomain domain, string? email)
        {
            // Matches only a user who is neither disabled nor removed, and throws
            // UserNotFoundException carrying the domain id and the email as given.
            var sanitizeEmail = email.ToLowerInvariant();
            var user = await _users.GetAll().FirstOrDefaultAsync(e => e.DomainId == domain.Id && e.Email == sanitizeEmail && !e.Disabled && !e.Removed);
            if (user == null)
                throw new UserNotFoundException(domain.Id, email, "Пользователь с email = {email} не найден", email);
            return user;
        }

        /// <summary>
        /// Marks the user removed, disabled and DeletedBySelf, blanks personal fields and sets the
        /// surname placeholder. Email stays, and UnlockDeletedBySelf clears it later. No cache
        /// entry is dropped, and DeletedBySelf makes the published event UserRemovedEvent.
        /// </summary>
        public async Task DeleteBySelf(Owner owner, string userId)
        {
            var updates = new KeyValuePair<Expression<Func<User, object>>, object>[]
            {
                new(x => x.DeletedBySelf, true),
                new(x => x.Removed, true),
                new(x => x.RemoveDate, DateTime.UtcNow),
                new(x => x.Disabled, true),
                new(x => x.DisableDate, DateTime.UtcNow),
                new(x => x.Login, string.Empty),
                new(x => x.Firstname, string.Empty),
                new(x => x.Surname, "User deleted"),
                new(x => x.Patronymic, string.Empty),
                new(x => x.InnerPhone, string.Empty),
                new(x => x.MobilePhone, string.Empty),
                new(x => x.AvatarUrl, string.Empty),
                new(x => x.ProfileUrl, string.Empty),
                new(x => x.LyncPhone, string.Empty),
                new(x => x.TownPhone, string.Empty),
                new(x => x.Telegram, string.Empty),
                new(x => x.Slack, string.Empty),
                new(x => x.Post, string.Empty),

                new(x => x.ChangedBy, owner),
                new(x => x.Modified, DateTime.UtcNow),
            };

            var user = await EnsureOneAndUpdate(userId, updates);
            WriteSuccessEvent(user.DomainId, AuditLogEventType.SelfRemoveUser, user);
            await SendPostEditUserEvents(user);
        }

        public async Task UnlockDeletedBySelf(Owner owner, User unlockUser)
        {
            // Only users already deleted by themselves can be unlocked; anyone else gets
            // UserBadRequestException.
            if (!unlockUser.DeletedBySelf)
                throw new UserBadRequestException("User must be disabled by self");
            // Only Email is blanked here, while Removed and Disabled keep their values.
            var updates = new KeyValuePair<Expression<Func<User, object>>, object>[]
            {
                new(x => x.Email, string.Empty),
                new(x => x.ChangedBy, owner),
                new(x => x.Modified, DateTime.UtcNow)
            };
            // The audit entry uses the object the caller passed in, not a reloaded document, and
            // no message is published.
            await _users.UpdateOne(unlockUser.Id, updates);
            WriteSuccessEvent(unlockUser.DomainId, AuditLogEventType.UnlockSelfRemovedUser, unlockUser);
        }

        public async Task<bool> HasDomainAnotherUsers(User user)
        {
            // True when the domain has another user besides this one who is neither disabled nor
            // removed.
            return await _users.GetAll().AnyAsync(x => x.DomainId == user.DomainId && x.Id != user.Id && !x.Disabled && !x.Removed);
        }

        /// <summary>
        /// A caller-supplied dictionary is modified in place: UserKey and TargetActorType are
        /// added, and any existing values under those keys are overwritten.
        /// </summary>
        private void WriteSuccessEvent(string domainId, AuditLogEventType auditLogEventType, User modifyUser, Dictionary<string, object?>? userDataEvent = null)
        {
            userDataEvent ??= new();
            userDataEvent["UserKey"] = modifyUser.Key;
            userDataEvent["TargetActorType"] = modifyUser.GetActorType();
            var writeEventParams = new WriteEventParams(auditLogEventType, domainId)
            {
                UserDataEvent = userDataEvent,
            };
            _auditLogWriter.WriteSuccessEvent(writeEventParams, _logger);
        }

        private async Task SendPostEditUserEvents(User user)
        {
            // Priority order: DeletedBySelf or Removed gives a removed event, otherwise Disabled
            // gives a disabled event, otherwise a restored event, so UpdateUser on an active user
            // publishes UserRestoredEvent.
            if (user.DeletedBySelf || user.Removed)
                await _messageSender.PublishEventAsync(new UserRemovedEvent {DomainId = user.DomainId, UserId = user.Id});
            else if (user.Disabled)
                await _messageSender.PublishEventAsync(new UserDisabledEvent {DomainId = user.DomainId, UserId = user.Id});
            else
                await _messageSender.PublishEventAsync(new UserRestoredEvent {DomainId = user.DomainId, UserId = user.Id});
        }

        /// <summary>
        /// Finds the user by id and updates them in one atomic call, returning the state after the
        /// update; throws NotFoundException when no user has that id, so callers can use the
        /// result's DomainId, Key and flags directly.
        /// </summary>
        private async Task<User> EnsureOneAndUpdate(string userId, IEnumerable<KeyValuePair<Expression<Func<User, object>>, object>> expressionsKeyValues)
        {
            var user = await _users.FindOneAndUpdate(x => x.Id == userId, expressionsKeyValues, new FindOneAndUpdateOptions<User>() {ReturnDocument = ReturnDocument.After});
            if (user == null)
                throw new NotFoundException("Пользователь не найден", LogLevel.Warning, "При попытке обновления пользователь {userId} не найден", userId);
            return user;
        }
    }
}
