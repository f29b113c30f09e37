/*
 * Manages user domains and their addresses in MongoDB repositories. It finds domains by id, url or
 * billing account, creates and updates them, changes features, options and the subscription cache,
 * manages primary and extra addresses, runs admin searches and resolves per-product tariffs. Url,
 * billing-account, address and root-domain lookups go through one shared in-memory cache under
 * string keys with the prefixes "url.", "billingAccount." and "domainId.", plus the key
 * "root_domains". Changing the primary address and deleting an address both remove the "domainId."
 * entry, so the next cached read reloads that domain's addresses. Loads can run every registered
 * enricher; an enrichment failure is logged and the domain is returned as it is. Several mutations
 * write an audit event after the database write, and some publish messages afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data.Extensions;
using Backyard.Extentions;
using Backyard.Messaging;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using static MoreLinq.Extensions.BatchExtension;
using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Common.Compare.Model;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Platform.UserDomains.Configuration;
using TelnoVik.Talk.Platform.UserDomains.Data;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Events;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;
using TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache;

namespace TelnoVik.Talk.Platform.UserDomains.Services
{
    internal partial class UserDomainsService : IUserDomainsService
    {
        /// <summary>
        /// Lifetime for cached url mappings, billing-account lookups and address arrays. It is set
        /// once in the constructor from the configured minutes, so 15 configured minutes gives
        /// 00:15:00.
        /// </summary>
        private readonly TimeSpan cacheDomainsPeriod;
        /// <summary>
        /// Short lifetime for a "url." entry that resolved to no domain. Such a null result expires
        /// after two seconds, so the url is looked up in the database again soon after.
        /// </summary>
        private readonly TimeSpan cacheNullDomainsPeriod = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Shared cache for all lookups in this class. Keys are plain strings built from a prefix
        /// and an id, url or account.
        /// </summary>
        private readonly ITalkInMemoryCache cache;
        /// <summary>
        /// Address documents. Each one links a url to a DomainId and carries the Primary,
        /// IsAutoGenerated and ValidUntil flags.
        /// </summary>
        private readonly IExtendedRepository<UserDomainAddress> domainAddresses;
        private readonly IUserDomainRepository domains;
        private readonly ILogger<IUserDomainsService> logger;
        /// <summary>
        /// Enrichers run one after another, in enumeration order, on every load that asks for
        /// enrichment.
        /// </summary>
        private readonly IEnumerable<IDomainEnricher> domainEnrichers;
        private readonly IAuditLogWriter auditLogWriter;
        private readonly IObjectComparer objectComparer;
        private readonly ISubscriptionsCacheMaker subscriptionsCacheMaker;
        private readonly IMessageSender messageSender;
        private readonly RegistryAppHostConfiguration registryAppHostConfiguration;
        private readonly ICachedTariffsService tariffsService;
        /// <summary>
        /// The root-domain list is cached under one key for a day. A domain newly flagged as root
        /// can take up to that long to be recognised.
        /// </summary>
        private readonly TimeSpan rootDomainsCachePeriod = TimeSpan.FromDays(1);
        private readonly IDomainExternalAddressesAccessor externalAddressesAccessor;
        private readonly INewDomainFeaturesEnricher newDomainFeaturesEnricher;

        public UserDomainsService(
            IUserDomainRepository domains,
            IExtendedRepository<UserDomainAddress> domainAddresses,
            ILogger<UserDomainsService> logger,
            IEnumerable<IDomainEnricher> domainEnrichers,
            DomainCacheConfiguration configuration,
            IAuditLogWriter auditLogWriter,
            IObjectComparer objectComparer,
            ISubscriptionsCacheMaker subscriptionsCacheMaker,
            IMessageSender messageSender,
            RegistryAppHostConfiguration registryAppHostConfiguration,
            ICachedTariffsService cachedTariffsService,
            ITalkInMemoryCache cache,
            IDomainExternalAddressesAccessor externalAddressesAccessor,
            INewDomainFeaturesEnricher newDomainFeaturesEnricher)
        {
            this.domains = domains;
            this.domainAddresses = domainAddresses;
            this.logger = logger;
            this.domainEnrichers = domainEnrichers;
            this.auditLogWriter = auditLogWriter;
            this.objectComparer = objectComparer;
            this.subscriptionsCacheMaker = subscriptionsCacheMaker;
            this.messageSender = messageSender;
            this.registryAppHostConfiguration = registryAppHostConfiguration;
            tariffsService = cachedTariffsService;
            this.externalAddressesAccessor = externalAddressesAccessor;
            this.newDomainFeaturesEnricher = newDomainFeaturesEnricher;
            this.cache = cache;
            // The configuration is read only here. A later change to CacheDomainsPeriodInMinutes
            // does not affect an instance that already exists.
            cacheDomainsPeriod = TimeSpan.FromMinutes(configuration.CacheDomainsPeriodInMinutes);
        }

        /// <summary>
        /// includeRemoved keeps its default of true, so a soft-removed domain is still returned.
        /// Only an id with no document throws ArgumentException.
        /// </summary>
        public async Task<UserDomain> EnsureDomainById(string id, bool enrich, bool primaryPreferred = false)
        {
            var domain = await GetDomainById(id, enrich, primaryPreferred: primaryPreferred);
            if (domain == null)
                throw new ArgumentException($"Пространство не найдено: {id}");
            return domain;
        }

        /// <summary>
        /// FindDomain runs with defaultIfEmpty true. An unknown url therefore falls back to the
        /// default domain, and this throws only when there is no default domain or the url is the
        /// registry host.
        /// </summary>
        public async Task<UserDomain> EnsureDomainByUrl(string url, bool enrich)
        {
            var domain = await FindDomain(url, enrich);
            if (domain == null)
                throw new ArgumentException($"Пространство с адресом {url} не найдено");
            return domain;
        }

        /// <summary>
        /// The primary address comes through the cached path and throws when the domain has none.
        /// External addresses come from a separate accessor and are fetched after it.
        /// </summary>
        public async Task<UserDomainAddresses> EnsureDomainAddresses(string domainId)
        {
            var primaryAddress = await EnsurePublicDomainAddress(domainId, true);
            var externalAddresses = await externalAddressesAccessor.Get(domainId);
            return new UserDomainAddresses
            {
                Address = primaryAddress,
                ExternalAddresses = externalAddresses,
            };
        }

        /// <summary>
        /// Rejects the registry host url, an existing address and a taken friendly name before
        /// writing. The domain document is written before its primary address. If the address
        /// insert fails with a MongoException, the domain is deleted again, the error is logged
        /// and rethrown to the caller.
        /// </summary>
        public async Task Create(UserDomain createDomain, string url)
        {
            // The comparison ignores case, so a url that differs from the registry host only in
            // letter case is rejected too.
            if (registryAppHostConfiguration.Url.Equals(url, StringComparison.InvariantCultureIgnoreCase))
                throw new ArgumentException("Нельзя создать пространство с таким адресом");
            // GetDomainAddressByUrl compares the url string exactly as it was passed, with no
            // lower-casing.
            if (await GetDomainAddressByUrl(url) != null)
                throw new ArgumentException($"Пространство с адресом {url} уже существует");
            if (await domains.GetAll().FirstOrDefaultAsync(x => x.FriendlyName == createDomain.FriendlyName) != null)
                throw new ArgumentException($"Пространство c именем {createDomain.FriendlyName} уже существует");

            await domains.AddAsync(createDomain);
            try
            {
                await domainAddresses.AddAsync(UserDomainAddress.Create(createDomain.Id, url, prime: true, isAutoGenerated: true));
            }
            catch (MongoException e)
            {
                await domains.DeleteAsync(createDomain);
                logger.LogError(e, "Не удалось создать пространство {domainId}, url = {domainUrl}, error = {errorMessage}",
                    createDomain.Id,
                    url,
                    e.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads with enrichment, then drops removed domains unless includeRemoved is set. Ids with
        /// no document are simply absent from the dictionary.
        /// </summary>
        public async Task<Dictionary<string, UserDomain>> GetByIds(string[] domainIds, bool includeRemoved = false)
        {
            var usersDomains = await GetDomainsByIds(domainIds, true);
            return usersDomains.Where(x => includeRemoved || !x.IsRemoved)
                               .ToDictionary(x => x.Id, x => x);
        }

        /// <summary>
        /// Reloads the domain only to make sure it exists. Title, EditableUserProfile and
        /// AccessByEmail are always written. Each optional argument is written only when it is
        /// non-null, so a null leaves the stored value as it is.
        /// </summary>
        public async Task Update(UserDomain modifyDomain,
                                 string title,
                                 bool editableUserProfile,
                                 bool accessByEmail,
                                 string? mainOrigin = null,
                                 UserPropertyType[]? editableUserProperties = null,
                                 RoomModeratorType? roomModeratorType = null)
        {
            var domain = await EnsureDomainById(modifyDomain.Id, enrich : false);
            var updates = new[]
                {
                    KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.Title, title),
                    KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.EditableUserProfile, editableUserProfile),
                    KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.AccessByEmail, accessByEmail),
                };
            // Each optional field rebuilds the array. With roomModeratorType and mainOrigin both
            // given, it grows from 3 entries to 4 and then 5.
            if (roomModeratorType.HasValue)
                updates = updates.Concat(new[] {KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.DefaultRoomModeratorType, roomModeratorType)}).ToArray();
            if (mainOrigin != null)
                updates = updates.Concat(new[] {KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.MainOrigin, mainOrigin)}).ToArray();
            if (editableUserProperties != null)
                updates = updates.Concat(new[] {KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.EditableUserProperties, editableUserProperties)}).ToArray();
            await domains.UpdateOne(domain.Id, updates);
            // The audit compares against the caller's modifyDomain, not the reloaded domain. It
            // catches its own errors, so an audit failure does not undo or fail the write that
            // already happened.
            LogAuditDomainChange(modifyDomain, title, editableUserProfile, accessByEmail, editableUserProperties, roomModeratorType);
        }

        /// <summary>
        /// Writes one field without loading the domain first. The audit entry records the enum
        /// member name as the new value.
        /// </summary>
        public async Task UpdateRoomDefaultModeratorType(UserDomain domain, RoomModeratorType roomModeratorType)
        {
            await domains.UpdateOne(
                domain.Id,
                new[] { KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.DefaultRoomModeratorType, roomModeratorType) });
            LogAuditDomainChangedProperties(domain, new Dictionary<string, string>
                {
                    {nameof(UserDomain.DefaultRoomModeratorType), roomModeratorType.ToString()},
                });
        }

        /// <summary>
        /// Writes a single flag. The audit stores the bool as the text "True" or "False".
        /// </summary>
        public async Task UpdateRedirectConference(UserDomain domain, bool redirectOnlyConferenceToMainOrigin)
        {
            await domains.UpdateOne(
                domain.Id,
                new[] { KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.RedirectOnlyConferenceToMainOrigin, redirectOnlyConferenceToMainOrigin) });
            LogAuditDomainChangedProperties(domain, new Dictionary<string, string>
                {
                    {nameof(UserDomain.RedirectOnlyConferenceToMainOrigin), redirectOnlyConferenceToMainOrigin.ToString()},
                });
        }

        /// <summary>
        /// Uses the uncached overload, so the database is always queried for the primary address.
        /// </summary>
        public async Task<UserDomainAddress> EnsurePublicDomainAddress(UserDomain domain)
        {
            return await EnsurePublicDomainAddress(domain.Id);
        }

        /// <summary>
        /// With useCache, every id goes through the cached EnsurePublicDomainAddress, which throws
        /// for a domain that has no primary address. Without it, the ids go to
        /// GetPublicDomainAddressesWithCache, which still uses cached address arrays and simply
        /// leaves out domains that have no primary address.
        /// </summary>
        public async Task<Dictionary<string, UserDomainAddress>> GetPublicDomainAddresses(string[] domainIds, bool useCache = false)
        {
            var addresses = new Dictionary<string, UserDomainAddress>();

            if (useCache)
            {
                // domainIds must not repeat on this path, because Dictionary.Add throws on a
                // second identical key.
                foreach (var domainId in domainIds)
                    addresses.Add(domainId, await EnsurePublicDomainAddress(domainId, true));
            }

            // On the cached path every id is already a key after the loop, so Except gives an
            // empty array and the method returns at the next check. For example, ["a","b"] with
            // both added leaves [].
            var noCachedDomains = useCache
                                      ? domainIds.Except(addresses.Keys).ToArray()
                                      : domainIds;
            if (noCachedDomains.Length == 0)
                return addresses;
            var dbAddresses = await GetPublicDomainAddressesWithCache(noCachedDomains);
            foreach (var domainAddress in dbAddresses)
                addresses.TryAdd(domainAddress.Key, domainAddress.Value);

            return addresses;
        }

        /// <summary>
        /// Returns the domain's single primary address and throws when there is none. With
        /// useCache, the domain's address array is cached under the "domainId." key for cacheDomainsPeriod.
        /// </summary>
        public async Task<UserDomainAddress> EnsurePublicDomainAddress(string domainId, bool useCache = false)
        {
            UserDomainAddress? result;
            if (useCache)
            {
                // GetPublicDomainAddressesWithCache uses the same key format, so an address array
                // cached by either method is reused by the other.
                var key = CreateDomainAddressesCacheKey(domainId);
                // The factory loads all addresses of the domain, not just the primary one, so the
                // cached array is complete. The primary address is picked out after the read.
                var cachedAddresses = await cache.GetOrCreate(
                    key,
                    async t => await domainAddresses.GetAll()
                                                    .Where(x => x.DomainId == domainId)
                                                    .ToArrayAsync(t),
                    cacheDomainsPeriod);
                result = cachedAddresses?.FirstOrDefault(x => x.Primary);
            }
            else
            {
                // The uncached path filters on Primary in the database query itself and reads at
                // most one document.
                result = await domainAddresses.GetAll()
                                              .Where(x => x.DomainId == domainId && x.Primary)
                                              .FirstOrDefaultAsync();
            }

            if (result == null)
                throw new ArgumentException($"Публичные адреса домена {domainId} не найдены");
            return result;
        }

        /// <summary>
        /// The domain is reloaded, and currentFeatures is taken before SetFeatures is called, so
        /// the diff and the calendar check compare old features against modifyFeatures. Features
        /// and FeatureOptions are then written together, followed by a possible event and the audit
        /// entry.
        /// </summary>
        public async Task ModifyFeatures(FeatureType featureType,
                                         UserDomain modifyDomain,
                                         DomainFeatures modifyFeatures,
                                         DomainFeatureOptions? modifiedFeatureOptions)
        {
            var domain = await EnsureDomainById(modifyDomain.Id, enrich : false);
            var currentFeatures = domain.Features;
            var changedProperties = GetChangedPropertiesMap(currentFeatures, modifyFeatures);
            domain.SetFeatures(modifyFeatures);
            domain.SetFeatureOptions(modifiedFeatureOptions);
            // Writes both the Features and FeatureOptions fields in one UpdateOne call.
            await UpdateFeatures(domain);
            await NotifyFeatureChanged(modifyDomain.Id, featureType, currentFeatures, modifyFeatures);
            LogAuditFeatureChange(modifyDomain.Id, featureType, changedProperties);
        }

        /// <summary>
        /// setFeature changes a deep clone, so currentFeatures keeps the old values for the diff
        /// and the notification. The returned feature object is written at updatePath, which must
        /// point to the same property that setFeature changed.
        /// </summary>
        public async Task ModifyFeature(FeatureType featureType,
                                        string domainId,
                                        Func<DomainFeatures, FeatureSettings> setFeature,
                                        Expression<Func<UserDomain, object?>> updatePath)
        {
            var domain = await EnsureDomainById(domainId, enrich : false);
            var currentFeatures = domain.Features;
            var modifyFeatures = domain.Features.DeepClone();
            var feature = setFeature(modifyFeatures);
            var changedProperties = GetChangedPropertiesMap(currentFeatures, modifyFeatures);

            KeyValuePair<Expression<Func<UserDomain, object?>>, object?>[] updates =
            {
                new(updatePath, feature)
            };

            // Only the single field at updatePath is updated; the rest of the domain document is
            // left alone.
            await domains.UpdateOne(domain.Id, updates);
            await NotifyFeatureChanged(domain.Id, featureType, currentFeatures, modifyFeatures);
            LogAuditFeatureChange(domain.Id, featureType, changedProperties);
        }

        /// <summary>
        /// Does nothing for domains whose subscription is not migrated. setOption gets the loaded
        /// FeatureOptions and returns the value to write. No audit entry or event follows.
        /// </summary>
        public async Task ModifyOptions(string domainId, Func<DomainFeatureOptions, FeatureOptions> setOption, Expression<Func<UserDomain, object?>> updatePath)
        {
            var domain = await EnsureDomainById(domainId, enrich : false);
            if (!domain.IsSubscriptionMigrated)
                return;

            var feature = setOption(domain.FeatureOptions);

            KeyValuePair<Expression<Func<UserDomain, object?>>, object?>[] updates =
            {
                new(updatePath, feature)
            };

            await domains.UpdateOne(domain.Id, updates);
        }

        /// <summary>
        /// includeSubscription and excludeSubscription are passed to the maker unchanged. A null
        /// cache from the maker means nothing is written and no event is published.
        /// </summary>
        public async Task UpdateSubscriptionsCache(string domainId, BillingSubscription? includeSubscription = null, BillingSubscription? excludeSubscription = null, bool notifyDomainChanged = true)
        {
            var subscriptionsCache = await subscriptionsCacheMaker.MakeAsync(domainId, includeSubscription, excludeSubscription);
            if (subscriptionsCache != null)
            {
                // The private overload reloads the domain and throws when it is missing, before
                // anything is written.
                await UpdateSubscriptionsCache(domainId, subscriptionsCache);
                if (notifyDomainChanged)
                    await messageSender.PublishEventAsync(new DomainSubscriptionChangedEvent {DomainId = domainId});
            }
        }

        /// <summary>
        /// Sets the flag on the loaded entity and then writes only the IsCorpAuto field.
        /// </summary>
        public async Task ModifyIsCorpAuto(string domainId, bool isCorpAuto)
        {
            var domain = await EnsureDomainById(domainId, enrich: false);
            domain.SetIsCorpAuto(isCorpAuto);
            await UpdateIsCorpAuto(domain);
        }

        /// <summary>
        /// Runs one domain at a time. SafeEnrichDomainAsync logs and swallows an error for one
        /// domain, so the remaining domains are still processed. Its return value is ignored, and
        /// the results are whatever the enrichers set on these same instances.
        /// </summary>
        public async Task EnrichDomains(UserDomain[] domains)
        {
            foreach (var domain in domains)
            {
                await SafeEnrichDomainAsync(domain);
            }
        }

        /// <summary>
        /// Passes the builder straight to the repository, with no existence check, audit entry or
        /// cache change.
        /// </summary>
        public Task Update(string domainId, Action<EntityUpdateBuilder<UserDomain>> configure)
        {
            return domains.UpdateOne(domainId, configure);
        }

        /// <summary>
        /// Lower-cases the url and loads all addresses. It then checks the limit and the friendly
        /// name, switches the primary flag, and may set an expiry on the old address. After that it
        /// updates MainOrigin and FriendlyName, writes an audit entry and publishes the change
        /// event.
        /// </summary>
        public async Task AddOrUpdatePrimaryAddress(UserDomain domain, string url, bool setExpirationDate, CancellationToken cancellationToken = default)
        {
            // Stored urls end up lower case, which matches the lower-cased keys and lookups in
            // FindDomainId.
            url = url.ToLowerInvariant();

            var userDomainAddresses = await GetDomainAddresses(domain.Id);
            var domainAddressWithNewUrl = userDomainAddresses.FirstOrDefault(x => string.Equals(x.Url, url, StringComparison.InvariantCultureIgnoreCase));
            // The limit applies only when a new address would be inserted. With MaxDomainAddresses
            // 3 and three stored addresses, a new url throws, but choosing one of the existing
            // three does not.
            if (domainAddressWithNewUrl == null)
                ThrowIfAddressLimitReached(domain, userDomainAddresses);
            var friendlyName = DomainUrlParser.GetDomainFriendlyName(url);
            // The friendly name is checked before any write, so a name that is already taken
            // leaves the addresses unchanged.
            await EnsureFriendlyNameFree(domain, friendlyName);

            // The current primary is read from the list loaded before the switch. This keeps its
            // url and flags after AddOrUpdatePrimaryAddressInternal clears its Primary flag.
            var currentPrimaryAddress = userDomainAddresses.FirstOrDefault(x => x.Primary);

            await AddOrUpdatePrimaryAddressInternal(domain, currentPrimaryAddress?.Url, url, cancellationToken);
            var isAutoGenerated = domainAddressWithNewUrl?.IsAutoGenerated == true;
            if (currentPrimaryAddress?.IsAutoGenerated == false && currentPrimaryAddress.Url != url && !isAutoGenerated && setExpirationDate)
                await SetDomainAddressExpirationDate(currentPrimaryAddress.Url, DateTime.UtcNow.AddMonths(2), cancellationToken);

            // MainOrigin is set to the same lower-cased url that became primary.
            await UpdateUserDomainMainOrigin(domain.Id, url);
            await UpdateFriendlyName(domain, friendlyName, cancellationToken);

            // previousUrl is null when the domain had no primary address before this call.
            var auditLogEvent = new WriteEventParams(AuditLogEventType.UpdateDomain, domain.Id)
                {
                    UserDataEvent = new Dictionary<string, object>
                        {
                            {"previousUrl", currentPrimaryAddress?.Url},
                            {"newUrl", url},
                        }
                };
            auditLogWriter.WriteEvent(auditLogEvent, logger);
            // The event is published last, after every database write and the audit entry.
            await messageSender.PublishEventAsync(new UserDomainAddressChanged {DomainId = domain.Id}, cancellationToken);
        }

        /// <summary>
        /// A domain that already holds the name is accepted when it is the current domain itself,
        /// for example when it re-selects its own address.
        /// </summary>
        private async Task EnsureFriendlyNameFree(UserDomain currentDomain, string friendlyName)
        {
            var domainWithFriendlyName = await domains.GetAll().FirstOrDefaultAsync(domain => domain.FriendlyName == friendlyName);
            if (domainWithFriendlyName != null && domainWithFriendlyName.Id != currentDomain.Id)
                throw new EntityAlreadyExistsException(
                    ErrorCodes.Domains.DuplicateFriendlyName,
                    "Не удалось добавить новый адрес. Указанный адрес уже используется",
                    LogLevel.Information,
                    "Не удалось добавить новый адрес пространству {currentDomainId}. FriendlyName {friendlyName} уже используется в пространстве {domainId}",
                    currentDomain.Id,
                    friendlyName,
                    domainWithFriendlyName.Id
                );
        }

        /// <summary>
        /// Only Calendars changes are inspected. The event is published when the runtime type of
        /// IntegrationSettings differs; the same type with different values publishes nothing. The
        /// null-forgiving operators mean Calendars and IntegrationSettings must be present on both
        /// sides, or a NullReferenceException is thrown.
        /// </summary>
        private async Task NotifyFeatureChanged(string domainId, FeatureType featureType, DomainFeatures oldFeatures, DomainFeatures newFeatures)
        {
            if (featureType == FeatureType.Calendars && oldFeatures.Calendars!.IntegrationSettings!.GetType() != newFeatures.Calendars!.IntegrationSettings!.GetType())
                await messageSender.PublishEventAsync(new CalendarTypeChangedEvent {DomainId = domainId});
        }

        private async Task UpdateFriendlyName(UserDomain domain, string friendlyName, CancellationToken cancellationToken)
        {
            await domains.TryUpdateOne(domain.Id, x => x.FriendlyName, () => friendlyName, cancellationToken);
        }

        /// <summary>
        /// Matches by url only, not by domain id, and sets ValidUntil on the first matching
        /// document.
        /// </summary>
        private async Task SetDomainAddressExpirationDate(string url, DateTime expirationDate, CancellationToken cancellationToken = default)
        {
            await domainAddresses.FindOneAndUpdate(x => x.Url == url,
                                                   new[]
                                                   {
                                                       new KeyValuePair<Expression<Func<UserDomainAddress, object?>>, object?>(x => x.ValidUntil, expirationDate),
                                                   },
                                                   cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Clears the old primary first and then upserts the new url as primary with ValidUntil
        /// cleared, so an address that was due to expire becomes permanent again. If no address of
        /// this domain has that url, the upsert inserts one.
        /// </summary>
        private async Task AddOrUpdatePrimaryAddressInternal(UserDomain domain, string? oldUrl, string newUrl, CancellationToken cancellationToken = default)
        {
            if (oldUrl != null)
                await SetPrimary(oldUrl, false, cancellationToken);
            try
            {
                // The filter uses both the domain id and the url. A url held by another domain
                // does not match, so the upsert tries an insert. MongoDB reports a duplicate-key
                // error for that with code 11000 when the url is unique in the collection.
                await domainAddresses.FindOneAndUpdate(x => x.DomainId == domain.Id && x.Url == newUrl,
                                                       new[]
                                                       {
                                                           new KeyValuePair<Expression<Func<UserDomainAddress, object?>>, object?>(x => x.Primary, true),
                                                           new KeyValuePair<Expression<Func<UserDomainAddress, object?>>, object?>(x => x.ValidUntil, null)
                                                       },
                                                       new FindOneAndUpdateOptions<UserDomainAddress> {IsUpsert = true},
                                                       cancellationToken);
                // The cached address array is dropped after the write, so the next cached
                // EnsurePublicDomainAddress reloads from the database.
                await cache.Remove(CreateDomainAddressesCacheKey(domain.Id), cancellationToken);
            }
            catch (Exception ex)
            {
                // Any failure puts the Primary flag back on the old address before the error
                // leaves this method.
                if (oldUrl != null)
                    await SetPrimary(oldUrl, true, cancellationToken);
                // A duplicate key becomes EntityAlreadyExistsException, logged at Information
                // level. Every other exception is rethrown unchanged.
                if (ex is MongoCommandException {Code : 11000})
                    throw new EntityAlreadyExistsException(ErrorCodes.Domains.DuplicateDomainAddress, "Не удалось добавить новый адрес. Указанный адрес уже используется", LogLevel.Information);
                throw;
            }
        }

        /// <summary>
        /// Counts all stored addresses of the domain, including ones with a ValidUntil set. When
        /// ChangeDomainName or its maximum is null, the lifted comparison int &gt;= null is false,
        /// so no limit applies. With count 5 and a maximum of 5, it throws.
        /// </summary>
        private static void ThrowIfAddressLimitReached(UserDomain domain, IReadOnlyCollection<UserDomainAddress> userDomainAddresses)
        {
            var maxDomainAddresses = domain.Features.ChangeDomainName?.MaxDomainAddresses;
            if (userDomainAddresses.Count >= maxDomainAddresses)
                throw new BadRequestException($"Нельзя иметь больше {maxDomainAddresses} активных адресов одновременно", LogLevel.Warning, "Нельзя иметь больше {maxDomainAddresses} активных адресов одновременно", maxDomainAddresses);
        }

        public async Task DeleteAddress(string domainId, string address)
        {
            var domainAddress = await domainAddresses.GetAll().FirstOrDefaultAsync(i => i.Url == address && i.DomainId == domainId);
            if (domainAddress == null)
                throw new NotFoundException($"Не найден адрес {address} для пространства {domainId}", LogLevel.Warning, "Не найден адрес {domainUrl} для пространства {domainId}", address, domainId);
            if (domainAddress.Primary || domainAddress.IsAutoGenerated)
                throw new BadRequestException("Нельзя удалить основной или автоматически сгенерированный адрес", LogLevel.Warning, "Нельзя удалить основной или автоматически сгенерированный адрес {domainUrl}", address);

            await domainAddresses.DeleteAsync(domainAddress);
            // Removes the cached address array for the domain so later reads no longer return the
            // deleted address.
            await cache.Remove(CreateDomainAddressesCacheKey(domainAddress.DomainId));
        }

        /// <summary>
        /// Resolves the url to an id, which is cached, and then loads the domain by id, which is
        /// not. includeRemoved defaults to true, so a removed domain can be returned.
        /// </summary>
        public async Task<UserDomain?> FindDomain(string url, bool enrich, bool defaultIfEmpty = true)
        {
            var domainId = await FindDomainId(url, defaultIfEmpty);
            if (domainId == null)
                return null;
            return await GetDomainById(domainId, enrich);
        }

        /// <summary>
        /// The registry host returns null without touching the cache. Other urls are lower-cased
        /// and used in the key, so "ABC" is looked up under "url.abc".
        /// </summary>
        public async Task<string?> FindDomainId(string url, bool defaultIfEmpty = true)
        {
            if (registryAppHostConfiguration.Url.Equals(url, StringComparison.InvariantCultureIgnoreCase))
                return null;

            url = url.ToLower();
            var cacheKey = "url." + url;

            // The factory returns the DomainId of the address with exactly this lower-cased url,
            // or null when there is none.
            var domainId = await cache.GetOrCreate(
                cacheKey,
                async _ =>
                    {
                        var domainAddress = await GetDomainAddressByUrl(url);
                        return domainAddress?.DomainId;
                    },
                cacheDomainsPeriod
            );
            if (domainId != null)
                return domainId;

            // When no address matches, the key is overwritten. It gets null for two seconds when
            // no fallback is wanted or no default domain exists, and the default domain's id for
            // the full period otherwise.
            if (!defaultIfEmpty)
            {
                await cache.Set<string?>(cacheKey, null, cacheNullDomainsPeriod);
                return null;
            }

            // The fallback is the first domain flagged IsDefaultDomain. Once written under the url
            // key, this mapping is served from the cache until cacheDomainsPeriod passes.
            var defaultDomain = await domains.GetAll().FirstOrDefaultAsync(d => d.IsDefaultDomain);
            if (defaultDomain == null)
            {
                await cache.Set<string?>(cacheKey, null, cacheNullDomainsPeriod);
                return null;
            }

            await cache.Set(cacheKey, defaultDomain.Id, cacheDomainsPeriod);
            return defaultDomain.Id;
        }

        /// <summary>
        /// The account is lower-cased before both the key and the query. The cached value is the
        /// whole domain, and only its Id is returned. Products other than VCS and Stream give null.
        /// </summary>
        public async Task<string?> FindDomainIdByBillingAccount(BillingProduct billingProduct, string billingAccount)
        {
            billingAccount = billingAccount.ToLower();
            var cacheKey = "billingAccount." + billingAccount;
            return (await cache.GetOrCreate(cacheKey,
                                            async t => billingProduct switch
                                                {
                                                    BillingProduct.VCS => await domains.GetAll().FirstOrDefaultAsync(d => d.BillingAccount == billingAccount, t),
                                                    BillingProduct.Stream => await domains.GetAll().FirstOrDefaultAsync(d => d.StreamBillingAccount == billingAccount, t),
                                                    _ => null,
                                                },
                                            cacheDomainsPeriod)
                   )?.Id;
        }

        /// <summary>
        /// A soft removal: MarkAsRemoved changes the entity, UpdateAsync stores it, and the audit
        /// entry follows the write.
        /// </summary>
        public async Task RemoveDomain(UserDomain domain, string removedBy)
        {
            domain.MarkAsRemoved(removedBy);
            await domains.UpdateAsync(domain);

            var auditLogEvent = new WriteEventParams(AuditLogEventType.RemoveDomain, domain.Id);
            auditLogWriter.WriteEvent(auditLogEvent, logger);
        }

        /// <summary>
        /// Reverses MarkAsRemoved on the entity, stores it, and writes a RestoreDomain audit entry.
        /// </summary>
        public async Task RestoreDomain(UserDomain domain)
        {
            domain.Restore();
            await domains.UpdateAsync(domain);

            var auditLogEvent = new WriteEventParams(AuditLogEventType.RestoreDomain, domain.Id);
            auditLogWriter.WriteEvent(auditLogEvent, logger);
        }

        /// <summary>
        /// Returns the first domain document with no filter at all.
        /// </summary>
        public virtual async Task<UserDomain?> GetOnPremDomain()
        {
            return await domains.GetAll().FirstOrDefaultAsync();
        }

        /// <summary>
        /// The list of root domains is loaded once and reused for a day. The check then looks for a
        /// matching Id in memory.
        /// </summary>
        public async Task<bool> IsRootDomainId(string domainId)
        {
            var rootDomains = await cache.GetOrCreate(
                "root_domains",
                async t => await domains.GetAll().Where(d => d.IsRootDomain).ToArrayAsync(t),
                rootDomainsCachePeriod,
                null,
                false);

            return rootDomains.Any(x => x.Id == domainId);
        }

        /// <summary>
        /// Enrichment is optional. When it runs, each domain is enriched in turn and errors are
        /// logged per domain.
        /// </summary>
        public async Task<UserDomain[]> GetDomainsByIds(string[] domainIds, bool enrich)
        {
            var usersDomains = await GetDomainsByIdsWithoutEnricher(domainIds);
            if (enrich)
                await EnrichDomains(usersDomains);
            return usersDomains;
        }

        private async Task<UserDomain[]> GetDomainsByIdsWithoutEnricher(string[] domainIds)
        {
            // Contains on the id array becomes one query matching any of the ids, with no
            // batching.
            return await domains.GetAll().Where(x => domainIds.Contains(x.Id)).ToArrayAsync();
        }

        /// <summary>
        /// Filters are combined with AND. The name filter matches FriendlyName or Title, ignoring
        /// case by lower-casing both sides, either as an exact match or as a substring.
        /// </summary>
        public async Task<UserDomain[]> SearchDomains(AdminDomainSearchParams searchParams)
        {
            var query = domains.GetAll();
            if (!string.IsNullOrWhiteSpace(searchParams.Name))
            {
                query = searchParams.NameExactMatch
                            ? query.Where(x => x.FriendlyName.ToLower() == searchParams.Name!.ToLower() || x.Title.ToLower() == searchParams.Name.ToLower())
                            : query.Where(x => x.FriendlyName.ToLower().Contains(searchParams.Name!.ToLower()) || x.Title.ToLower().Contains(searchParams.Name.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(searchParams.Url))
            {
                var url = searchParams.Url;
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                    url = uri.Host;

                var domainIds = new List<string>();
                // NameExactMatch also controls url matching. Off, it does a case-insensitive
                // prefix match on stored urls. On, it uses FindDomainId without the default
                // fallback, so an unknown url returns an empty result instead of the default
                // domain.
                if (!searchParams.NameExactMatch)
                {
                    domainIds = await domainAddresses.GetAll().Where(x => x.Url.StartsWith(url, StringComparison.CurrentCultureIgnoreCase)).Select(i => i.DomainId).ToListAsync();
                }
                else
                {
                    var domainId = await FindDomainId(url!, defaultIfEmpty: false);
                    if (domainId == null)
                        return Array.Empty<UserDomain>();
                    domainIds.Add(domainId);
                }

                // Limits the query to the collected ids. If the list is empty, no domain matches.
                query = query.Where(i => domainIds.Contains(i.Id));
            }

            // Removed domains are left out unless the caller asks for them.
            if (!searchParams.IncludeRemoved)
                query = query.Where(x => !x.IsRemoved);

            // Skip is applied after OrderBy, so paging runs over the ordered query.
            query = query.OrderBy(x => x.Id);
            if (searchParams.Skip.HasValue)
                query = query.Skip(searchParams.Skip.Value);

            // Take is always applied, so the page size comes from searchParams.Take.
            return await query.Take(searchParams.Take).ToArrayAsync();
        }

        /// <summary>
        /// Filters by url, case-insensitively, either exactly or as a substring. Ordering by Id
        /// gives stable pages for Skip and Take. There is no filter on removed domains here.
        /// </summary>
        public async Task<UserDomainAddress[]> SearchDomainAddresses(AdminDomainAddressSearchParams searchParams)
        {
            var query = domainAddresses.GetAll();

            if (!string.IsNullOrWhiteSpace(searchParams.Url))
            {
                query = searchParams.UrlExactMatch
                            ? query.Where(x => x.Url.ToLower() == searchParams.Url!.ToLower())
                            : query.Where(x => x.Url.ToLower().Contains(searchParams.Url!.ToLower()));
            }

            query = query.OrderBy(x => x.Id);

            if (searchParams.Skip.HasValue)
                query = query.Skip(searchParams.Skip.Value);

            return await query.Take(searchParams.Take).ToArrayAsync();
        }

        /// <summary>
        /// Delegates to the batched query, so any number of ids can be passed.
        /// </summary>
        public async Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddresses(params string[] domainIds)
        {
            return await GetDomainAddressesInternal(domainIds);
        }

        public async Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddressesByUrls(IEnumerable<string> urls)
        {
            var result = new List<UserDomainAddress>();
            // Queries at most 1000 urls at a time. 2500 urls take three queries of 1000, 1000 and
            // 500. An empty input runs no query and returns an empty list.
            foreach (var batchUrls in urls.Batch(1000))
            {
                var domainAddressesResult = await domainAddresses.GetAll()
                                                        .Where(x => batchUrls.Contains(x.Url))
                                                        .ToArrayAsync();
                result.AddRange(domainAddressesResult);
            }

            return result;
        }

        /// <summary>
        /// Writes the activation code exactly as it is on the passed entity, without reloading the
        /// domain.
        /// </summary>
        public async Task UpdateBillingActivationCode(UserDomain domain)
        {
            KeyValuePair<Expression<Func<UserDomain, object?>>, object?>[] updates =
            {
                new(x => x.BillingActivationCode, domain.BillingActivationCode)
            };

            await domains.UpdateOne(domain.Id, updates);
        }

        public async Task DisableTrial(UserDomain domain, BillingProduct billingProduct)
        {
            // Selects the trial flag for the product. An unknown product throws before anything is
            // written.
            Expression<Func<UserDomain, bool>> update = billingProduct switch
                {
                    BillingProduct.VCS => x => x.TrialRestrictions.VcsTrialDisabled,
                    BillingProduct.Stream => x => x.TrialRestrictions.StreamTrialDisabled,
                    BillingProduct.Messenger => x => x.TrialRestrictions.MessengerTrialDisabled,
                    _ => throw new ArgumentOutOfRangeException(nameof(billingProduct), "Неизвестный продукт для отключения триала"),
                };

            // The chosen flag is set to true. Nothing here sets it back to false.
            await domains.UpdateOne(domain.Id, new[]
                {
                    new KeyValuePair<Expression<Func<UserDomain, bool>>, bool>(update, true)
                });
        }

        public async Task DisableUpsale(UserDomain domain, BillingProduct billingProduct)
        {
            // Only Messenger has an upsale flag; any other product throws before writing.
            if (billingProduct != BillingProduct.Messenger)
                throw new ArgumentOutOfRangeException(nameof(billingProduct), "Неизвестный продукт для отключения апсейла");

            Expression<Func<UserDomain, bool>> update = x => x.UpsaleRestrictions.MessengerUpsaleRequestsDisabled;
            await domains.UpdateOne(domain.Id, new[]
                {
                    new KeyValuePair<Expression<Func<UserDomain, bool>>, bool>(update, true)
                });
        }

        private async Task UpdateUserDomainMainOrigin(string domainId, string url)
        {
            await domains.UpdateOne(domainId,
                                    new[] { KeyValuePair.Create<Expression<Func<UserDomain, object?>>, object?>(x => x.MainOrigin, url) });
        }

        /// <summary>
        /// Writes Features and FeatureOptions from the entity together in one update.
        /// </summary>
        private async Task UpdateFeatures(UserDomain domain)
        {
            KeyValuePair<Expression<Func<UserDomain, object?>>, object?>[] updates =
            {
                new(x => x.Features, domain.Features),
                new(x => x.FeatureOptions, domain.FeatureOptions),
            };

            await domains.UpdateOne(domain.Id, updates);
        }

        private async Task UpdateSubscriptionsCache(UserDomain domain)
        {
            KeyValuePair<Expression<Func<UserDomain, object?>>, object?>[] updates =
            {
                new(x => x.SubscriptionsCache, domain.SubscriptionsCache),
            };

            await domains.UpdateOne(domain.Id, updates);
        }

        /// <summary>
        /// Reloads the domain, throwing when it is gone, then sets the cache on the entity and
        /// writes only the SubscriptionsCache field.
        /// </summary>
        private async Task UpdateSubscriptionsCache(string domainId, BillingSubscriptionsCache subscriptionsCache)
        {
            logger.LogInformation("Обновление кэша подписок domainId={domainId}", domainId);
            var domain = await EnsureDomainById(domainId, enrich: false);
            domain.SetSubscriptionsCache(subscriptionsCache);
            await UpdateSubscriptionsCache(domain);
        }

        private async Task UpdateIsCorpAuto(UserDomain domain)
        {
            KeyValuePair<Expression<Func<UserDomain, object?>>, object?>[] updates =
            {
                new(x => x.IsCorpAuto, domain.IsCorpAuto),
            };

            await domains.UpdateOne(domain.Id, updates);
        }

        /// <summary>
        /// Returns the first address whose Url is exactly equal to the argument.
        /// </summary>
        private async Task<UserDomainAddress?> GetDomainAddressByUrl(string url)
        {
            return await domainAddresses.GetAll()
                                        .FirstOrDefaultAsync(x => x.Url == url);
        }

        public async Task<UserDomain?> GetDomainById(string domainId, bool enrich, bool includeRemoved = true, bool primaryPreferred = false)
        {
            // primaryPreferred is passed to the repository's GetAll. The removed flag is only
            // checked when includeRemoved is false.
            var domain = await domains.GetAll(primaryPreferred).FirstOrDefaultAsync(d => d.Id == domainId && (includeRemoved || !d.IsRemoved));
            // A null domain passes through enrichment and comes back as null.
            return enrich
                       ? await SafeEnrichDomainAsync(domain)
                       : domain;
        }

        /// <summary>
        /// Enrichers are awaited one after another, and a throwing enricher stops the ones after
        /// it. For migrated domains with CompareFeatureEnrichers set, a comparison follows that
        /// only writes to the log.
        /// </summary>
        private async Task<UserDomain?> EnrichDomainAsync(UserDomain? domain)
        {
            if (domain == null)
                return null;
            foreach (var domainEnricher in domainEnrichers)
                await domainEnricher.EnrichAsync(domain);
            if (domain != null && domain.IsSubscriptionMigrated && domain.CompareFeatureEnrichers)
                await CompareEnrichmentResultsSafe(domain);
            return domain;
        }

        private async Task CompareEnrichmentResultsSafe(UserDomain domain)
        {
            try
            {
                // Builds a separate feature set with the new enricher. It then runs the same three
                // static post-steps in this fixed order before comparing.
                var newDomainFeatures = await newDomainFeaturesEnricher.GetEnrichedFeatures(domain);

                PresentationsStorageSizeDomainEnricher.UpdateTotalPresentationsSize(newDomainFeatures);
                StreamParamsDomainEnricher.EnrichFeatures(newDomainFeatures);
                DependentFeaturesDomainEnricher.EnrichFeatures(newDomainFeatures);

                // domain.Features is only read here. Differences are logged, and the domain keeps
                // the features from the regular enrichers.
                var result = DomainFeaturesComparer.CompareExpanded(domain.Features, newDomainFeatures);
                if (result.Count > 0)
                    logger.LogWarning("Новый энричер дал другой результат для домена. {domainId} {difference}",
                                      domain.Id,
                                      string.Join(", ", result.Select(kvp => $"{kvp.Key} OldValue: {kvp.Value[0]} NewValue: {kvp.Value[1]} \n")));
            }
            catch (Exception e)
            {
                // A failure in the comparison is logged as a warning and never reaches the caller.
                logger.LogWarning(e, "Не удалось сравнить результаты старого и нового enricher'а. {domainId}", domain.Id);
            }
        }

        private async Task<UserDomain?> SafeEnrichDomainAsync(UserDomain? domain)
        {
            // Adds domainId to the log scope for everything logged during enrichment. The id is
            // null when the domain is null.
            using var logContextScope = LogContextScope.Create(("domainId", domain?.Id));
            try
            {
                return await EnrichDomainAsync(domain);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Ошибка при обогащении домена: {errorMessage}", ex.Message);
                // On an error the domain is returned in whatever state the enrichers left it, so
                // it may be partly enriched.
                return domain;
            }
        }

        /// <summary>
        /// Compares the caller's modifyDomain with the new values. EditableUserProperties are
        /// compared as sets in both directions, with null treated as empty. For example, [A,B]
        /// against [B,A] adds nothing, while [A] against [A,B] records "A".
        /// </summary>
        private void LogAuditDomainChange(UserDomain modifyDomain, string title, bool editableUserProfile, bool accessByEmail, UserPropertyType[]? editableUserProperties, RoomModeratorType? roomModeratorType)
        {
            try
            {
                var changedProperties = new Dictionary<string, string>();
                if (modifyDomain.Title != title)
                    changedProperties.Add(nameof(UserDomain.Title), title);
                if (modifyDomain.EditableUserProfile != editableUserProfile)
                    changedProperties.Add(nameof(UserDomain.EditableUserProfile), editableUserProfile.ToString());
                if (modifyDomain.AccessByEmail != accessByEmail)
                    changedProperties.Add(nameof(UserDomain.AccessByEmail), accessByEmail.ToString());
                if (modifyDomain.DefaultRoomModeratorType != roomModeratorType)
                    changedProperties.Add(nameof(UserDomain.DefaultRoomModeratorType), roomModeratorType?.ToString());
                var editableUserPropertiesValue = editableUserProperties ?? Array.Empty<UserPropertyType>();
                var modifyDomainEditableUserPropertiesValue = modifyDomain.EditableUserProperties ?? Array.Empty<UserPropertyType>();
                if (editableUserPropertiesValue.Except(modifyDomainEditableUserPropertiesValue).Any() ||
                    modifyDomainEditableUserPropertiesValue.Except(editableUserPropertiesValue).Any())
                    changedProperties.Add(nameof(UserDomain.EditableUserProperties), string.Join(", ", editableUserPropertiesValue));

                LogAuditDomainChangedProperties(modifyDomain, changedProperties);
            }
            catch (Exception e)
            {
                // Any error while building or writing the audit entry is logged and swallowed.
                logger.LogError(e, "Ошибка при аудит-логировани изменений в домене");
            }
        }

        /// <summary>
        /// Changed properties are stored as one JSON string. With an empty dictionary, the event is
        /// still written, just without ChangedProperties.
        /// </summary>
        private void LogAuditDomainChangedProperties(UserDomain domain, Dictionary<string, string> domainChangedProperties)
        {
            var userDataEvent = new Dictionary<string, object>();
            if (domainChangedProperties.Any())
                userDataEvent["ChangedProperties"] = JsonSerializer.Serialize(domainChangedProperties);
            var auditLogEvent = new WriteEventParams(AuditLogEventType.UpdateDomain, domain.Id)
                {
                    UserDataEvent = userDataEvent
                };
            auditLogWriter.WriteEvent(auditLogEvent, logger);
        }

        /// <summary>
        /// FeatureType is always recorded. ChangedProperties is added only when the diff is
        /// non-null and non-empty.
        /// </summary>
        private void LogAuditFeatureChange(string domainId, FeatureType featureType, Dictionary<string, string>? changedProperties)
        {
            var userDataEvent = new Dictionary<string, object>
                {
                    ["FeatureType"] = featureType
                };
            if (changedProperties != null && changedProperties.Any())
                userDataEvent["ChangedProperties"] = JsonSerializer.Serialize(changedProperties);
            var auditLogEvent = new WriteEventParams(AuditLogEventType.UpdateFeature, domainId)
                {
                    UserDataEvent = userDataEvent
                };
            auditLogWriter.WriteEvent(auditLogEvent, logger);
        }

        /// <summary>
        /// A null diff from the comparer gives a null map. The feature audit then records only the
        /// feature type.
        /// </summary>
        private Dictionary<string, string>? GetChangedPropertiesMap<T>(T source, T modifySource)
        {
            var diff = objectComparer.Compare(source, modifySource);
            return diff?.GetChangedProperties();
        }

        /// <summary>
        /// Resolves tariffs one domain at a time. Repeated domain ids make Dictionary.Add throw. A
        /// domain can map to null, because GetDomainTariff returns Tariff?.
        /// </summary>
        public async Task<Dictionary<string, Tariff>> GetDomainsTariff(UserDomain[] domains, TalkProduct product)
        {
            var domainsTariffMap = new Dictionary<string, Tariff>();
            foreach (var domain in domains)
            {
                var tariff = await GetDomainTariff(domain, product);
                domainsTariffMap.Add(domain.Id, tariff);
            }

            return domainsTariffMap;
        }

        /// <summary>
        /// Resolves the VCS, Broadcast and Webinar tariffs one after another, and any of them may
        /// be null.
        /// </summary>
        public async Task<Dictionary<TalkProduct, Tariff?>> GetDomainTariffs(UserDomain domain)
        {
            return new Dictionary<TalkProduct, Tariff?>
                {
                    [TalkProduct.VCS] = await GetDomainVcsTariff(domain),
                    [TalkProduct.Broadcast] = await GetDomainStreamBroadcastTariff(domain),
                    [TalkProduct.Webinar] = await GetDomainStreamWebinarTariff(domain),
                };
        }

        /// <summary>
        /// Products other than VCS, Broadcast and Webinar throw ArgumentOutOfRangeException.
        /// </summary>
        public async Task<Tariff?> GetDomainTariff(UserDomain domain, TalkProduct product)
        {
            return product switch
                {
                    TalkProduct.VCS => await GetDomainVcsTariff(domain),
                    TalkProduct.Broadcast => await GetDomainStreamBroadcastTariff(domain),
                    TalkProduct.Webinar => await GetDomainStreamWebinarTariff(domain),
                    _ => throw new ArgumentOutOfRangeException(nameof(product), product, null),
                };
        }

        /// <summary>
        /// Uses the TariffId of the actual parent VCS subscription from the cached subscriptions.
        /// Without a tariff, demo and on-prem domains get null, and all other domains get the named
        /// "free" tariff as of the current UTC time.
        /// </summary>
        private async Task<Tariff?> GetDomainVcsTariff(UserDomain domain)
        {
            var activeVcsSubscription = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions)
                                                                 .FindParentVcsSubscription();
            var domainTariff = (activeVcsSubscription?.TariffId != null)
                                   ? await tariffsService.GetTariffById(activeVcsSubscription.TariffId)
                                   : null;
            if (domainTariff != null)
                return domainTariff;

            if (domain.IsDemo() || EnvironmentSettings.IsOnPrem())
                return null;

            return await tariffsService.GetTariffByNamedId("free", DateTime.UtcNow);
        }

        private async Task<Tariff?> GetDomainStreamBroadcastTariff(UserDomain domain)
        {
            // A missing Stream or Broadcast section counts as not enabled.
            return await GetDomainStreamTariff(domain, TalkProduct.Broadcast, domain.Features.Stream?.Broadcast?.Enabled ?? false);
        }

        private async Task<Tariff?> GetDomainStreamWebinarTariff(UserDomain domain)
        {
            return await GetDomainStreamTariff(domain, TalkProduct.Webinar, domain.Features.Stream?.Webinar?.Enabled ?? false);
        }

        /// <summary>
        /// Uses the parent subscription for the stream sub-product, or else a stream trial
        /// subscription. Without a tariff, it returns null when the feature is enabled or on-prem.
        /// Otherwise it returns a built "no_tariff" with empty features; for example, a cloud
        /// domain with broadcast disabled and no subscription gets no_tariff.
        /// </summary>
        private async Task<Tariff?> GetDomainStreamTariff(UserDomain domain, TalkProduct streamSubProduct, bool featureEnabled)
        {
            var billingSubscriptions = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);
            var subscription = billingSubscriptions.FindParentSubscription(BillingProduct.Stream, streamSubProduct) ??
                               billingSubscriptions.FindStreamTrialSubscription();
            var domainTariff = (subscription?.TariffId != null)
                                   ? await tariffsService.GetTariffById(subscription.TariffId)
                                   : null;
            if (domainTariff != null)
                return domainTariff;

            if (featureEnabled || EnvironmentSettings.IsOnPrem())
                return null;

            return new Tariff("no_tariff", new DateTime(2000, 1, 1), new TariffFeatures());
        }

        /// <summary>
        /// Updates the first address whose url matches, whichever domain owns it, and sets only the
        /// Primary flag.
        /// </summary>
        private async Task SetPrimary(string url, bool isPrimary, CancellationToken cancellationToken = default)
        {
            await domainAddresses.FindOneAndUpdate(x => x.Url == url,
                                                   new[]
                                                   {
                                                       new KeyValuePair<Expression<Func<UserDomainAddress, object?>>, object?>(x => x.Primary, isPrimary)
                                                   },
                                                   cancellationToken: cancellationToken);
        }

        private async Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddressesInternal(params string[] domainIds)
        {
            var result = new List<UserDomainAddress>();
            // Sends at most 1000 domain ids per query and appends each batch's results. An empty
            // id array runs no query.
            foreach (var batchDomainIds in domainIds.Batch(1000))
            {
                var domainAddressesResult = await domainAddresses.GetAll().Where(x => batchDomainIds.Contains(x.DomainId)).ToArrayAsync();
                result.AddRange(domainAddressesResult);
            }

            return result;
        }

        /// <summary>
        /// Reads each domain's cached address array and queries the database only for the misses.
        /// It caches every group found, then keeps only primary addresses. A domain with no stored
        /// addresses gets no cache entry and is absent from the result.
        /// </summary>
        private async Task<Dictionary<string, UserDomainAddress>> GetPublicDomainAddressesWithCache(string[] domainIds)
        {
            if (domainIds.Length == 0)
                return new Dictionary<string, UserDomainAddress>();
            var domainAddressesInCache = new Dictionary<string, UserDomainAddress[]>();
            foreach (var domainId in domainIds)
            {
                var key = CreateDomainAddressesCacheKey(domainId);
                // One cache read per id. A hit stores the whole cached array, including
                // non-primary addresses.
                var tryGetFromCache = await cache.TryGet<UserDomainAddress[]>(key);
                if (tryGetFromCache.HasValue)
                    domainAddressesInCache.Add(domainId, tryGetFromCache.Value);
            }

            var noCachedDomains = domainIds.Except(domainAddressesInCache.Keys).ToArray();
            if (noCachedDomains.Length == 0)
                return GetDomainAddressesWithPrimaryOnly(domainAddressesInCache);
            var domainAddressesInDb = await GetDomainAddressesInternal(noCachedDomains);
            var addressesGroups = domainAddressesInDb.GroupBy(x => x.DomainId);
            foreach (var group in addressesGroups)
            {
                var groupValues = group.ToArray();
                // Each group is cached under the shared "domainId." key, so
                // EnsurePublicDomainAddress can reuse it.
                await cache.Set(
                    CreateDomainAddressesCacheKey(group.Key),
                    groupValues,
                    cacheDomainsPeriod);
                domainAddressesInCache.Add(group.Key, groupValues);
            }

            return GetDomainAddressesWithPrimaryOnly(domainAddressesInCache);
        }

        /// <summary>
        /// This key format is shared by every read, write and removal of cached address arrays in
        /// this class.
        /// </summary>
        private string CreateDomainAddressesCacheKey(string domainId)
        {
            return "domainId." + domainId;
        }

        private static Dictionary<string, UserDomainAddress> GetDomainAddressesWithPrimaryOnly(Dictionary<string, UserDomainAddress[]> domainAddressesMap)
        {
            // Flattens all arrays, keeps the primary addresses and keys them by DomainId. This
            // relies on at most one primary per domain, because ToDictionary throws on a second
            // one.
            return domainAddressesMap.SelectMany(x => x.Value).Where(x => x.Primary).ToDictionary(k => k.DomainId);
        }
    }
}
