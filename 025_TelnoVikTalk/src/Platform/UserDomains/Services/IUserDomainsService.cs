/*
 * Defines the contract for reading, creating, updating, removing and restoring UserDomain records,
 * together with their addresses, feature settings and options, billing subscriptions cache and
 * tariffs. Several lookups take an enrich flag, and EnrichDomains accepts a whole batch of
 * domains. Reads come either singly or in batches, some returned as dictionaries keyed by string
 * and some as arrays. Several members accept either a UserDomain instance or only its string id.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services
{
    public interface IUserDomainsService
    {
        /// <summary>
        /// primaryPreferred defaults to false here and in GetDomainById, so callers must opt in.
        /// </summary>
        Task<UserDomain> EnsureDomainById(string id, bool enrich, bool primaryPreferred = false);
        Task<UserDomain> EnsureDomainByUrl(string url, bool enrich);

        /// <summary>
        /// defaultIfEmpty defaults to true, the same as in FindDomainId.
        /// </summary>
        Task<UserDomain> FindDomain(string url, bool enrich, bool defaultIfEmpty = true);
        Task<string> FindDomainId(string url, bool defaultIfEmpty = true);
        Task<string> FindDomainIdByBillingAccount(BillingProduct billingProduct, string billingAccount);

        Task ModifyFeatures(FeatureType featureType, UserDomain modifyDomain, DomainFeatures modifyFeatures, DomainFeatureOptions modifiedFeatureOptions);

        /// <summary>
        /// Callers pass both a delegate that picks FeatureSettings out of DomainFeatures and an
        /// expression naming a UserDomain member.
        /// </summary>
        Task ModifyFeature(FeatureType featureType, string domainId, Func<DomainFeatures, FeatureSettings> setFeature, Expression<Func<UserDomain, object>> updatePath);

        Task ModifyOptions(string domainId, Func<DomainFeatureOptions, FeatureOptions> setOption, Expression<Func<UserDomain, object>> updatePath);

        /// <summary>
        /// Only the first four values are required; mainOrigin, editableUserProperties and
        /// roomModeratorType default to null.
        /// </summary>
        Task Update(UserDomain modifyDomain, string title, bool editableUserProfile, bool accessByEmail, string mainOrigin = null, UserPropertyType[] editableUserProperties = null, RoomModeratorType? roomModeratorType = null);

        Task<UserDomainAddress> EnsurePublicDomainAddress(UserDomain domain);
        /// <summary>
        /// Takes a batch of ids and returns a dictionary keyed by string; useCache defaults to
        /// false, as in the id-based EnsurePublicDomainAddress.
        /// </summary>
        Task<Dictionary<string, UserDomainAddress>> GetPublicDomainAddresses(string[] domainIds, bool useCache = false);

        Task<UserDomainAddress> EnsurePublicDomainAddress(string domainId, bool useCache = false);
        Task<UserDomainAddresses> EnsureDomainAddresses(string domainId);

        Task Create(UserDomain createDomain, string url);

        /// <summary>
        /// includeRemoved defaults to false here, while GetDomainById defaults it to true.
        /// </summary>
        Task<Dictionary<string, UserDomain>> GetByIds(string[] domainIds, bool includeRemoved = false);

        /// <summary>
        /// Unlike the other Update overload, the fields to change are chosen by a callback that
        /// configures an EntityUpdateBuilder.
        /// </summary>
        Task Update(string domainId, Action<EntityUpdateBuilder<UserDomain>> configure);

        /// <summary>
        /// The only member here that accepts a CancellationToken; it defaults to none.
        /// </summary>
        Task AddOrUpdatePrimaryAddress(UserDomain domain, string url, bool setExpirationDate, CancellationToken cancellationToken = default);

        Task DeleteAddress(string domainId, string address);

        Task RemoveDomain(UserDomain domain, string removedBy);

        Task RestoreDomain(UserDomain domain);

        Task<UserDomain> GetOnPremDomain();

        Task<bool> IsRootDomainId(string domainId);
        Task<UserDomain> GetDomainById(string domainId, bool enrich, bool includeRemoved = true, bool primaryPreferred = false);
        Task<UserDomain[]> SearchDomains(AdminDomainSearchParams searchParams);
        Task<UserDomainAddress[]> SearchDomainAddresses(AdminDomainAddressSearchParams searchParams);
        /// <summary>
        /// Declared with params, so it can be called with one id or many.
        /// </summary>
        Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddresses(params string[] domainId);
        Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddressesByUrls(IEnumerable<string> urls);
        /// <summary>
        /// The include and exclude parameters match ISubscriptionsCacheMaker.MakeAsync in type and
        /// null default; notifyDomainChanged defaults to true.
        /// </summary>
        Task UpdateSubscriptionsCache(string domainId, BillingSubscription includeSubscription = null, BillingSubscription excludeSubscription = null, bool notifyDomainChanged = true);

        Task ModifyIsCorpAuto(string domainId, bool isCorpAuto);

        Task EnrichDomains(UserDomain[] domains);

        /// <summary>
        /// Returns one domain's tariffs keyed by TalkProduct, whereas GetDomainsTariff covers many
        /// domains for a single product and keys by string.
        /// </summary>
        Task<Dictionary<TalkProduct, Tariff>> GetDomainTariffs(UserDomain domain);
        Task<Dictionary<string, Tariff>> GetDomainsTariff(UserDomain[] domains, TalkProduct product);
        Task<Tariff> GetDomainTariff(UserDomain domain, TalkProduct product);

        Task UpdateBillingActivationCode(UserDomain domain);

        Task UpdateRoomDefaultModeratorType(UserDomain domain, RoomModeratorType roomModeratorType);

        Task DisableTrial(UserDomain domain, BillingProduct billingProduct);
        Task DisableUpsale(UserDomain domain, BillingProduct billingProduct);

        Task UpdateRedirectConference(UserDomain domain, bool redirectOnlyConferenceToMainOrigin);

        /// <summary>
        /// Returns an array with an enrich flag, unlike GetByIds, which returns a dictionary with
        /// an includeRemoved flag.
        /// </summary>
        Task<UserDomain[]> GetDomainsByIds(string[] domainIds, bool enrich);
    }
}
