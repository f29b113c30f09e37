/*
 * Decides which domain features each user may use and manages the grant records behind that
 * decision. A feature must first be enabled in the user's domain. If the domain has no UserFeature
 * rows for that feature, every user gets it. Once any row exists for it, only users with their own
 * row do. The add and remove methods maintain those rows, check the domain setting first and write
 * an audit event. GetUserFeatures applies the same rule to every feature at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Extentions;

using JetBrains.Annotations;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Platform.UserDomains.UsersFeatures;

[UsedImplicitly]
internal class UsersFeaturesService : IUsersFeaturesService
{
    public UsersFeaturesService(IUserDomainsService domainsService,
                                IRepository<UserFeature> usersFeatures,
                                IUsersService usersService,
                                IAuditLogWriter auditLogWriter,
                                ILogger<UsersFeaturesService> logger)
    {
        _domainsService = domainsService;
        _usersFeatures = usersFeatures;
        _usersService = usersService;
        _auditLogWriter = auditLogWriter;
        _logger = logger;
    }

    /// <summary>
    /// The order matters: the domain setting is checked first, then the all-users case, and only
    /// then the per-user row.
    /// </summary>
    public async Task<bool> IsFeaturesAvailable(User user, FeatureType featureType)
    {
        var domain = await _domainsService.EnsureDomainById(user.DomainId, enrich: true);
        var featureSettings = FeatureIdentifier.FindInDomain(featureType, domain);
        // Reading uses IsActive, while the add, remove and listing methods check Available
        // instead.
        if (featureSettings == null || !featureSettings.IsActive)
            return false;
        if (await IsFeatureForAllUsers(domain, featureType))
            return true;
        // This lookup matches domain, user and feature, like the other grant queries.
        return await _usersFeatures.GetAll()
                                   .AnyAsync(x => x.DomainId == domain.Id && x.UserId == user.Id && x.FeatureType == featureType);
    }

    /// <summary>
    /// Deletes the user's rows in every domain, because only UserId is matched.
    /// </summary>
    public async Task RemoveUserFeatures(string userId)
    {
        await _usersFeatures.DeleteAllAsync(userFeature => userFeature.UserId == userId);
    }

    /// <summary>
    /// Throws before touching storage when the feature is missing or not Available in the admin's
    /// domain.
    /// </summary>
    public async Task AddUsersToFeature([NotNull] Actor admin, FeatureType featureType, [NotNull] User[] users)
    {
        var domain = await _domainsService.EnsureDomainById(admin.DomainId, enrich: true);
        var featureSettings = FeatureIdentifier.FindInDomain(featureType, domain);
        if (featureSettings == null || !featureSettings.Available)
            throw new DomainFeatureForbiddenException(domain, featureType.ToString(), "Feature not available");

        // Only users without an existing row get a new one. Re-adding a granted user writes
        // nothing for them, but the audit event still lists every passed user.
        var userFeatures = await FindExpectUsersFeatures(domain, admin, users, featureType);
        await _usersFeatures.AddAllAsync(userFeatures);
        LogAuditFeatureChange(domain.Id, featureType, users, null);
    }

    /// <summary>
    /// Removing the last rows for a feature in a domain makes it available to all users again,
    /// because the all-users rule only looks at whether any row exists.
    /// </summary>
    public async Task RemoveUsersFeature(Actor admin, FeatureType featureType, User[] users)
    {
        var domain = await _domainsService.EnsureDomainById(admin.DomainId, enrich: true);
        var featureSettings = FeatureIdentifier.FindInDomain(featureType, domain);
        if (featureSettings == null || !featureSettings.Available)
            throw new DomainFeatureForbiddenException(domain, featureType.ToString(), "Feature not available");

        var userIds = users.Select(s => s.Id);
        var userFeatures = await _usersFeatures.GetAll()
                                               .Where(x => x.DomainId == domain.Id && userIds.Contains(x.UserId)
                                                                                   && x.FeatureType == featureType)
                                               .ToArrayAsync();
        await _usersFeatures.DeleteAllAsync(userFeatures);
        LogAuditFeatureChange(domain.Id, featureType, null, users);
    }

    /// <summary>
    /// Returns a copy of the domain's features in which each one the user may not use has been
    /// passed to Modify(false). Edits go to the DeepClone copy, not to domain.Features.
    /// </summary>
    public async Task<DomainFeatures> GetUserFeatures(User user, UserDomain domain)
    {
        // The user's rows are loaded lazily and at most once. When every active feature is open to
        // all users, the query never runs.
        var lazyUserFeatures =
            new Lazy<Task<List<UserFeature>>>(() => Task.Run(async () => await _usersFeatures.GetAll()
                                                                                             .Where(x => x.DomainId == domain.Id && x.UserId == user.Id)
                                                                                             .ToListAsync()));
        // One grouped query lists the feature types that have any grant in the domain, instead of
        // one query per feature.
        var featuresWithPersonalOnlyAccess = await GetFeaturesWithPersonalOnlyAccess(domain.Id);
        var features = domain.Features.DeepClone();
        foreach (var featureType in (FeatureType[])Enum.GetValues(typeof(FeatureType)))
        {
            var feature = FeatureIdentifier.FindInFeatures(featureType, features);
            if (feature == null)
                continue;
            // Example: feature A is active with no grants, so it is skipped and kept. Feature B
            // has grants but none for this user, so it falls through to the next check and is
            // switched off.
            if (feature.IsActive && IsFeatureForAllUsers(featuresWithPersonalOnlyAccess, featureType))
                continue;
            var hasUserFeature = (await lazyUserFeatures.Value).Any(x => x.FeatureType == featureType);
            if (!feature.IsActive || !hasUserFeature)
                feature.Modify(false);
        }
        return features;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the found settings are not of type T.
    /// </summary>
    public async Task<T> EnsureUserFeature<T>(User user, FeatureType featureType)
        where T : FeatureSettings
    {
        return (T)await EnsureUserFeature(user, featureType);
    }

    /// <summary>
    /// Follows the same steps as IsFeaturesAvailable, but it throws DomainFeatureForbiddenException
    /// instead of returning false, and on success it returns the domain's settings object.
    /// </summary>
    public async Task<FeatureSettings> EnsureUserFeature(User user, FeatureType featureType)
    {
        var domain = await _domainsService.EnsureDomainById(user.DomainId, enrich: true);
        var feature = FeatureIdentifier.FindInDomain(featureType, domain);
        if (feature == null || !feature.IsActive)
            throw new DomainFeatureForbiddenException(domain, featureType.ToString(), "Feature not available");
        if (await IsFeatureForAllUsers(domain, featureType))
            return feature;
        if (!await _usersFeatures.GetAll()
                                 .AnyAsync(x => x.DomainId == domain.Id && x.UserId == user.Id && x.FeatureType == featureType))
            throw new DomainFeatureForbiddenException(domain, featureType.ToString(), "Feature not available");
        return feature;
    }

    /// <summary>
    /// Users come back disabled first, then by surname. Example: skip 30 with no top gives items 31
    /// to 60, because top defaults to MaxUsersTop.
    /// </summary>
    public async Task<User[]> GetFeatureUsers(UserDomain domain, FeatureType featureType, int? skip = null, int? top = null)
    {
        var featureSettings = FeatureIdentifier.FindInDomain(featureType, domain);
        if (featureSettings == null || !featureSettings.Available)
            return [];
        var userIds = await _usersFeatures.GetAll()
                                          .Where(x => x.DomainId == domain.Id && x.FeatureType == featureType)
                                          .Select(s => s.UserId)
                                          .ToArrayAsync();
        // Paging happens in memory after every granted user is loaded, so the order and skip cover
        // the whole list.
        var foundUsers = await _usersService.GetByIds(userIds);
        foundUsers = [.. foundUsers.OrderByDescending(x => x.Disabled)
                                   .ThenBy(x => x.Surname)];
        if (skip != null)
            foundUsers = [.. foundUsers.Skip(skip.Value)];
        return [.. foundUsers.Take(top ?? MaxUsersTop)];
    }

    /// <summary>
    /// Except also drops duplicate ids, so a user passed twice gets a single record.
    /// </summary>
    private async Task<UserFeature[]> FindExpectUsersFeatures(UserDomain domain, Actor admin, IEnumerable<User> users, FeatureType featureType)
    {
        var userIds = users.Select(s => s.Id);
        var existingUserFeatures = await _usersFeatures.GetAll()
                                                       .Where(x => x.DomainId == domain.Id && userIds.Contains(x.UserId)
                                                                                           && x.FeatureType == featureType)
                                                       .Select(s => s.UserId)
                                                       .ToArrayAsync();
        return [.. userIds.Except(existingUserFeatures).Select(userId => ToUserFeature(domain, admin, featureType, userId))];
    }

    private static UserFeature ToUserFeature(UserDomain domain, Actor admin, FeatureType featureType, string userId)
    {
        return UserFeature.Create(domain.Id, featureType, userId, admin.Id);
    }

    /// <summary>
    /// True when the domain has no rows at all for this feature, so no one has been singled out.
    /// </summary>
    private async Task<bool> IsFeatureForAllUsers(UserDomain domain, FeatureType featureType)
    {
        return !await _usersFeatures.GetAll()
                                    .AnyAsync(x => x.DomainId == domain.Id && x.FeatureType == featureType);
    }

    /// <summary>
    /// In-memory form of the same test, against the feature list from
    /// GetFeaturesWithPersonalOnlyAccess.
    /// </summary>
    private static bool IsFeatureForAllUsers(FeatureType[] domainUsersFeatureTypes, FeatureType featureType)
    {
        return domainUsersFeatureTypes.All(f => f != featureType);
    }

    /// <summary>
    /// Each feature type appears once, and only if at least one user in the domain has a row for
    /// it.
    /// </summary>
    private async Task<FeatureType[]> GetFeaturesWithPersonalOnlyAccess(string domainId)
    {
        return await _usersFeatures.GetAll()
                                   .Where(f => f.DomainId == domainId)
                                   .GroupBy(f => f.FeatureType)
                                   .Select(g => g.Key)
                                   .ToArrayAsync();
    }

    /// <summary>
    /// A null or empty list adds no key. Non-empty lists are joined as user keys separated by ", ".
    /// </summary>
    private void LogAuditFeatureChange(string domainId, FeatureType featureType, User[]? addUsers, User[]? removeUsers)
    {
        var eventData = new Dictionary<string, object>
            {
                {"FeatureType", featureType}
            };
        if (addUsers != null && addUsers.Any())
        {
            var userKeys = addUsers.Select(x => x.Key);
            eventData["AddUserKeys"] = string.Join(", ", userKeys);
        }
        if (removeUsers != null && removeUsers.Any())
        {
            var userKeys = removeUsers.Select(x => x.Key);
            eventData["RemoveUserKeys"] = string.Join(", ", userKeys);
        }
        var param = new WriteEventParams(AuditLogEventType.UpdateFeature, domainId)
            {UserDataEvent = eventData};
        _auditLogWriter.WriteEvent(param, _logger);
    }

    private const int MaxUsersTop = 30;

    private readonly IUserDomainsService _domainsService;
    private readonly IRepository<UserFeature> _usersFeatures;
    private readonly IUsersService _usersService;
    private readonly IAuditLogWriter _auditLogWriter;
    private readonly ILogger<UsersFeaturesService> _logger;
}
