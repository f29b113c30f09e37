/*
 * Service contract for user domains, covering several areas: lookup by id, URL or billing account;
 * email access rules; features and settings; public addresses; removal and restore; tariffs; and
 * the billing subscriptions cache. Many lookups take an enrich flag. The Find methods take
 * defaultIfEmpty, which is true by default.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services
{
    public interface IUserDomainsService
    {
        /// <summary>
        /// The Ensure lookups take no defaultIfEmpty, unlike FindDomain and FindDomainId.
        /// </summary>
        Task<UserDomain> EnsureDomainById(string id, bool enrich);

        Task<UserDomain> EnsureDomainByUrl(string url, bool enrich);

        Task<UserDomain> FindDomain(string url, bool enrich, bool defaultIfEmpty = true);

        Task<string> FindDomainId(string url, bool defaultIfEmpty = true);

        Task<string> FindDomainIdByBillingAccount(BillingProduct billingProduct, string billingAccount);

        /// <summary>
        /// The domain comes first and the email second, the same order used by the add and remove
        /// calls below.
        /// </summary>
        Task<bool> DoesEmailAllowedToAuthorize(UserDomain domain, string email);

        /// <summary>
        /// The emails arrive as one string, not as a collection.
        /// </summary>
        Task AddAuthorizeAllowedEmails(UserDomain domain, string emails);

        Task RemoveAuthorizeAllowedEmails(UserDomain domain, string emails);

        Task ModifyFeatures(FeatureType featureType, UserDomain modifyDomain, DomainFeatures modifyFeatures);

        /// <summary>
        /// Only the title and the three flags are required; the other settings default to null.
        /// </summary>
        Task Update(UserDomain modifyDomain, string title, bool editableUserProfile, bool accessByEmail,
                    string mainOrigin = null, UserPropertyType[] editableUserProperties = null,
                    RoomModeratorType? roomModeratorType = null);

        Task<string[]> GetAllDomainEmailsRestrict(UserDomain domain);

        /// <summary>
        /// One overload takes a domain and another takes a domain id; the plural form returns every
        /// address for the id.
        /// </summary>
        Task<UserDomainAddress> EnsurePublicDomainAddress(UserDomain domain);

        Task<Dictionary<string, UserDomainAddress>> GetPublicDomainAddresses(string[] domainIds);

        Task<UserDomainAddress> EnsurePublicDomainAddress(string domainId);

        Task<UserDomainAddress[]> EnsurePublicDomainAddresses(string domainId);

        Task Create(UserDomain createDomain, string url);

        /// <summary>
        /// Removed domains are left out here by default, while GetDomainById includes them by
        /// default.
        /// </summary>
        Task<Dictionary<string, UserDomain>> GetByIds(string[] domainIds, bool includeRemoved = false);

        Task Update(UserDomain domain);

        Task AddOrUpdatePrimaryAddress(UserDomain domain, string url, bool setExpirationDate,
                                       CancellationToken cancellationToken = default);

        Task DeleteAddress(string domainId, string address);

        /// <summary>
        /// The caller records who removed the domain; RestoreDomain reverses the removal.
        /// </summary>
        Task RemoveDomain(UserDomain domain, string removedBy);

        Task RestoreDomain(UserDomain domain);

        Task<UserDomain> GetOnPremDomain();

        Task<bool> IsRootDomainId(string domainId);

        Task<UserDomain> GetDomainById(string domainId, bool enrich, bool includeRemoved = true);

        Task<UserDomain[]> SearchDomains(AdminDomainSearchParams searchParams);

        Task<UserDomainAddress[]> SearchDomainAddresses(AdminDomainAddressSearchParams searchParams);

        /// <summary>
        /// Accepts any number of domain ids through a params array.
        /// </summary>
        Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddresses(params string[] domainId);

        Task<IReadOnlyCollection<UserDomainAddress>> GetDomainAddressesByUrls(IEnumerable<string> urls);

        /// <summary>
        /// The include and exclude arguments match those of ISubscriptionsCacheMaker.MakeAsync.
        /// </summary>
        Task UpdateSubscriptionsCache(string domainId,
                                      BillingSubscription includeSubscription = null,
                                      BillingSubscription excludeSubscription = null);

        Task ModifyIsCorpAuto(string domainId, bool isCorpAuto);

        Task EnrichDomains(UserDomain[] domains);

        /// <summary>
        /// Tariff lookups take an id, a batch of ids returned as a dictionary, or a loaded domain.
        /// </summary>
        Task<Billing.Tariffs.Domain.Tariff> GetDomainTariff(string domainId);

        Task<Dictionary<string, Billing.Tariffs.Domain.Tariff>>
            GetDomainsTariff(string[] domainIds);

        Task<Billing.Tariffs.Domain.Tariff> GetDomainTariff(UserDomain domain);

        Task UpdateBillingActivationCode(UserDomain domain);

        Task UpdateRoomDefaultModeratorType(UserDomain domain, RoomModeratorType roomModeratorType);

        Task DisableTrial(UserDomain domain, BillingProduct billingProduct);

        Task UpdateRedirectConference(UserDomain domain, bool redirectOnlyConferenceToMainOrigin);
    }
}
