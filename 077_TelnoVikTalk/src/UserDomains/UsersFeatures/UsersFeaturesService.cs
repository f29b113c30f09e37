/*
 * Decides which users of a domain may use each feature and manages the per-user grant records
 * behind that decision. A feature must first be on in the domain's own settings; then, if the
 * usersFeatures collection holds no record for that domain and feature, every user gets it,
 * otherwise only users with a record do. AddUsersToFeature and RemoveUsersFeature edit those
 * records and write an audit event, while the check, ensure and listing methods read them through
 * the same domain, user and feature filters.
 */
using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Extentions;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Exceptions;
using TelnoVik.Talk.UserDomains.Services;
using TelnoVik.Talk.UserDomains.UsersFeatures.Domain;
using TelnoVik.Talk.Users.Domain;
using TelnoVik.Talk.Users.Services;

namespace TelnoVik.Talk.UserDomains.UsersFeatures
{
    internal class UsersFeaturesService : IUsersFeaturesService
    {
        public UsersFeaturesService(IUserDomainsService domainsService,
                                    IRepository<UserFeature> usersFeatures,
                                    IUsersService usersService,
                                    IAuditLogWriter auditLogWriter, ILogger<UsersFeaturesService> logger)
        {
            _domainsService = domainsService;
            _usersFeatures = usersFeatures;
            _usersService = usersService;
            _auditLogWriter = auditLogWriter;
            _logger = logger;
        }

        /// <summary>
        /// Returns false when the domain setting is missing, unavailable or disabled, true when the
        /// feature has no grants in the domain, and otherwise whether this user has a grant.
        /// </summary>
        public async Task<bool> IsFeaturesAvailable(User user, FeatureType featureType)
        {
            var domain = await _domainsService.EnsureDomainById(user.DomainId);
            var feature = FeatureIdentifier.FindInDomain(featureType, domain);
            if (!IsFeatureAvailable(feature))
                return false;

            if (await IsFeatureForAllUsers(domain, featureType))
                return true;
            // This lookup matches domain, user and feature, like the other grant queries.
            return await _usersFeatures.GetAll()
                                       .AnyAsync(x => x.DomainId == domain.Id && x.UserId == user.Id && x.FeatureType == featureType);
        }

        /// <summary>
        /// Adding the first grant for a feature moves the whole domain from all-users mode to
        /// per-user mode, so users without a grant lose access.
        /// </summary>
        public async Task AddUsersToFeature(User admin, FeatureType featureType, User[] users)
        {
            var domain = await _domainsService.EnsureDomainById(admin.DomainId);
            var currentFeature = FeatureIdentifier.FindInDomain(featureType, domain);
            // Only Available is checked here, not Enabled, so grants can be edited while the
            // feature is switched off.
            if (!currentFeature.Available)
                throw new DomainFeatureForbiddenException(domain, currentFeature.GetType().Name, "Feature not available");

            // Only users not yet granted get new records, so repeating a call adds no duplicates.
            var userFeatures = await FindExpectUsersFeatures(domain, admin, users, featureType);
            await _usersFeatures.AddAllAsync(userFeatures);
            // The audit event lists every user passed in, including those who already had the
            // grant.
            LogAuditFeatureChange(domain.Id, featureType, users, null);
        }

        /// <summary>
        /// Deleting the last grant for a feature puts it back into all-users mode, where every user
        /// of the domain has it again.
        /// </summary>
        public async Task RemoveUsersFeature(User admin, FeatureType featureType, User[] users)
        {
            var domain = await _domainsService.EnsureDomainById(admin.DomainId);
            var currentFeature = FeatureIdentifier.FindInDomain(featureType, domain);
            if (!currentFeature.Available)
                throw new DomainFeatureForbiddenException(domain, currentFeature.GetType().Name, "Feature not available");

            var userIds = users.Select(s => s.Id);
            var features = await _usersFeatures.GetAll()
                                               .Where(x => x.DomainId == domain.Id && userIds.Contains(x.UserId) && x.FeatureType == featureType)
                                               .ToArrayAsync();

            await _usersFeatures.DeleteAllAsync(features);
            LogAuditFeatureChange(domain.Id, featureType, null, users);
        }

        /// <summary>
        /// Returns a deep copy of the domain's feature settings with each feature switched off when
        /// this user may not use it, leaving the domain's own settings unchanged.
        /// </summary>
        public async Task<DomainFeatures> GetUserFeatures(User user, UserDomain domain)
        {
            // The user's grants are loaded at most once, and only when a feature is unavailable or
            // restricted; Lazy makes every later access reuse the same task.
            var lazyUserFeatures = new Lazy<Task<List<UserFeature>>>(() => Task.Run(async () => await _usersFeatures.GetAll()
                                                                                                                    .Where(x => x.DomainId == domain.Id && x.UserId == user.Id)
                                                                                                                    .ToListAsync()));
            // One query fetches every restricted feature type, so the per-feature all-users check
            // below runs in memory.
            var featuresWithPersonalOnlyAccess = await GetFeaturesWithPersonalOnlyAccess(domain.Id);

            var features = domain.Features.DeepClone();
            foreach (var featureType in (FeatureType[])Enum.GetValues(typeof(FeatureType)))
            {
                var feature = FeatureIdentifier.FindInFeatures(featureType, features);
                if (feature == null)
                    continue;

                // Example: a feature that is available and enabled and has grants stays on only if
                // this user has a grant; one that is unavailable or disabled is always switched
                // off.
                if (!IsFeatureAvailable(feature) || !IsFeatureForAllUsers(featuresWithPersonalOnlyAccess, featureType))
                {
                    var userHaveFeature = (await lazyUserFeatures.Value).Any(x => x.FeatureType == featureType);
                    if (!IsFeatureAvailable(feature) || !userHaveFeature)
                        feature.SwitchOff();
                }
            }

            return features;
        }

        public async Task<T> EnsureUserFeature<T>(User user, FeatureType featureType) where T : FeatureSettings
        {
            // Throws InvalidCastException when the settings found are not a T.
            return (T)await EnsureUserFeature(user, featureType);
        }

        public async Task<FeatureSettings> EnsureUserFeature(User user, FeatureType featureType)
        {
            var domain = await _domainsService.EnsureDomainById(user.DomainId);
            var feature = FeatureIdentifier.FindInDomain(featureType, domain);
            if (!IsFeatureAvailable(feature))
                throw new DomainFeatureForbiddenException(domain, feature?.GetType().Name ?? featureType.ToString(), "Feature not available");
            if (await IsFeatureForAllUsers(domain, featureType))
                return feature;

            if (!await _usersFeatures.GetAll()
                                     .AnyAsync(x => x.DomainId == domain.Id && x.UserId == user.Id && x.FeatureType == featureType))
                throw new DomainFeatureForbiddenException(domain, feature.GetType().Name, "Feature not available");

            return feature;
        }

        /// <summary>
        /// Lists only users who hold an explicit grant; a feature in all-users mode has no records,
        /// so it yields an empty array.
        /// </summary>
        public async Task<User[]> GetFeatureUsers(UserDomain domain, FeatureType featureType, int? skip = null, int? top = null)
        {
            var featureSettings = FeatureIdentifier.FindInDomain(featureType, domain);
            if (featureSettings.Available == false)
                return Array.Empty<User>();

            var userIds = await _usersFeatures.GetAll()
                                              .Where(x => x.DomainId == domain.Id && x.FeatureType == featureType)
                                              .Select(s => s.UserId)
                                              .ToArrayAsync();
            // Paging happens in memory after every granted user is loaded.
            var users = await _usersService.GetByIds(userIds);
            // Disabled users sort first because true orders after false and the order is
            // descending; surname breaks ties.
            users = users.OrderByDescending(x => x.Disabled)
                         .ThenBy(x => x.Surname)
                         .ToArray();
            if (skip != null)
                users = users.Skip(skip.Value)
                             .ToArray();

            // Example: 45 granted users, skip 20, top null gives users 21 to 45, which is 25,
            // under the cap of 30.
            return users.Take(top ?? MaxUsersTop)
                        .ToArray();
        }

        /// <summary>
        /// Builds new grant records only for users who lack one; Except also drops repeated ids, so
        /// users a, b, a with b already granted yields one record for a.
        /// </summary>
        private async Task<UserFeature[]> FindExpectUsersFeatures(UserDomain domain, User admin, IEnumerable<User> users, FeatureType featureType)
        {
            var userIds = users.Select(s => s.Id);
            var expectedUserIds = await _usersFeatures.GetAll()
                                                      .Where(x => x.DomainId == domain.Id && userIds.Contains(x.UserId) && x.FeatureType == featureType)
                                                      .Select(s => s.UserId)
                                                      .ToArrayAsync();
            return userIds.Except(expectedUserIds)
                          .Select(userId => ToUserFeature(domain, admin, featureType, userId))
                          .ToArray();
        }

        private static UserFeature ToUserFeature(UserDomain domain, User admin, FeatureType featureType, string userId)
        {
            // The admin's id is stored as the creator of the grant.
            return UserFeature.Create(domain.Id, featureType, userId, admin.Id);
        }

        private static bool IsFeatureAvailable(FeatureSettings? feature)
        {
            // A null setting fails the pattern and counts as unavailable.
            return feature is { Available: true, Enabled: true };
        }

        /// <summary>
        /// Если указанной фичи нет в коллекции, значит фича бесгранична по пользователям
        /// </summary>
        private async Task<bool> IsFeatureForAllUsers(UserDomain domain, FeatureType featureType)
        {
            // A grant for any user in the domain is enough to make the feature per-user.
            return !await _usersFeatures.GetAll()
                                        .AnyAsync(x => x.DomainId == domain.Id && x.FeatureType == featureType);
        }

        private static bool IsFeatureForAllUsers(FeatureType[] domainUsersFeatureTypes, FeatureType featureType)
        {
            // True when featureType is not in the restricted list, including when that list is
            // empty.
            return domainUsersFeatureTypes.All(f => f != featureType);
        }

        private async Task<FeatureType[]> GetFeaturesWithPersonalOnlyAccess(string domainId)
        {
            // Distinct feature types that have at least one grant in the domain, meaning those in
            // per-user mode.
            return await _usersFeatures.GetAll()
                                       .Where(f => f.DomainId == domainId)
                                       .Select(f => f.FeatureType)
                                       .Distinct()
                                       .ToArrayAsync();
        }

        private void LogAuditFeatureChange(string domainId, FeatureType featureType, User[]? addUsers, User[]? removeUsers)
        {
            // FeatureType is always recorded; the user-key entries are added only for non-empty
            // arrays, so an add call logs only AddUserKeys.
            var userDataEventProps = new Dictionary<string, object?> { ["FeatureType"] = featureType };
            if (addUsers is {Length: > 0})
            {
                var addUserKeys = addUsers.Select(x => x.Key);
                // Keys are joined as "k1, k2".
                userDataEventProps["AddUserKeys"] = string.Join(", ", addUserKeys);
            }
            if (removeUsers is {Length: > 0})
            {
                var removeUserKeys = removeUsers.Select(x => x.Key);
                userDataEventProps["RemoveUserKeys"] = string.Join(", ", removeUserKeys);
            }

            // The event type is ChangingUserVideocallsFeature for every feature type; the actual
            // feature is told apart only by the FeatureType property.
            var param = new WriteEventParams(AuditLogEventType.ChangingUserVideocallsFeature, domainId) { UserDataEvent = userDataEventProps };
            _auditLogWriter.WriteEvent(param, _logger);
        }

        private readonly IUserDomainsService _domainsService;
        private readonly IRepository<UserFeature> _usersFeatures;
        private readonly IUsersService _usersService;
        private readonly IAuditLogWriter _auditLogWriter;
        private readonly ILogger<UsersFeaturesService> _logger;
        /// <summary>
        /// Page size used by GetFeatureUsers when top is not given.
        /// </summary>
        private const int MaxUsersTop = 30;
    }
}
