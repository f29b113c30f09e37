/*
 * Creates "Manual" billing subscriptions from a user domain's feature settings and keeps them in
 * step with those features. The creation path adds a VKS subscription when the domain tariff is
 * valid, then adds general stream, webinar and broadcast subscriptions whose end dates fall after
 * today's UTC date. The update path looks in the domain's subscriptions cache for an existing
 * Manual subscription per talk product, refreshes it and saves it again, or creates a missing
 * stream one. Every save goes through AddNewManualSubscription, which writes to the billing
 * service and then updates the domain's cache.
 */
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Services;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.UserDomains.Data;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services
{
    internal class ManualSubscriptionsCreator : IManualSubscriptionsCreator
    {
        public ManualSubscriptionsCreator(
            IUserDomainRepository userDomainRepository,
            IUserDomainsService userDomainsService,
            IBillingSubscriptionsService billingSubscriptionsService
        )
        {
            _userDomainRepository = userDomainRepository;
            _userDomainsService = userDomainsService;
            _billingSubscriptionsService = billingSubscriptionsService;
        }

        /// <summary>
        /// Each call builds subscriptions with fresh ids and never consults the cache, unlike
        /// UpdateSubscriptionsFromDomainFeatures, so it does not look for Manual subscriptions that
        /// already exist.
        /// </summary>
        public async Task CreateManualSubscriptionsFromDomain(UserDomain domain)
        {
            await CreateVksManualSubscriptionIfNecessary(domain);
            await CreateStreamManualSubscriptions(domain);
        }

        public async Task UpdateSubscriptionsFromDomainFeatures(UserDomain domain)
        {
            // Computed up front but used only when a VCS Manual subscription already exists.
            var vksFeatures = FeaturePipeline.GetVksDomainFeatureLimits(domain.Features);
            // A null cache or list makes every lookup below null, so VKS is skipped and each
            // stream product falls through to its date check.
            var subscriptions = domain.SubscriptionsCache?.Subscriptions;

            // SingleOrDefault skips null entries and throws InvalidOperationException if the cache
            // holds two Manual subscriptions for the same product.
            var vksSubscription = subscriptions?
                                         .SingleOrDefault(subscription => subscription != null &&
                                                                          subscription.Source == ManualSubscriptionSource &&
                                                                          subscription.TalkProduct == TalkProduct.VCS);
            // VKS has no creation fallback here, so a missing VKS subscription stays missing even
            // with a valid tariff. The cached object is changed in place and saved again, so it
            // keeps its id and start date.
            if (vksSubscription != null)
            {
                vksSubscription.FeatureLimits = vksFeatures;
                vksSubscription.EndDate = domain.TariffValidUntil;
                await AddNewManualSubscription(domain, vksSubscription);
            }

            var broadcastSubscription = subscriptions?
                                               .SingleOrDefault(subscription => subscription != null &&
                                                                                subscription.Source == ManualSubscriptionSource &&
                                                                                subscription.TalkProduct == TalkProduct.Broadcast);
            if (broadcastSubscription != null)
            {
                // Only the limits are refreshed; the stored start and end dates stay as they were,
                // even if the feature's tariff dates have changed.
                broadcastSubscription.FeatureLimits = FeaturePipeline.GetBroadcastDomainFeatureLimits(domain.Features);
                await AddNewManualSubscription(domain, broadcastSubscription);
            }
            else if (domain.Features.Stream.Broadcast?.EndTariffDate > DateTime.UtcNow.Date)
            {
                await CreateBroadcastManualSubscription(domain);
            }

            var webinarSubscription = subscriptions?
                                             .SingleOrDefault(subscription => subscription != null &&
                                                                              subscription.Source == ManualSubscriptionSource &&
                                                                              subscription.TalkProduct == TalkProduct.Webinar);
            if (webinarSubscription != null)
            {
                webinarSubscription.FeatureLimits = FeaturePipeline.GetWebinarDomainFeatureLimits(domain.Features);
                await AddNewManualSubscription(domain, webinarSubscription);
            }
            else if (domain.Features.Stream.Webinar?.EndTariffDate > DateTime.UtcNow.Date)
            {
                await CreateWebinarManualSubscription(domain);
            }

            var generalStreamSubscription = subscriptions?
                                                   .SingleOrDefault(subscription => subscription != null &&
                                                                                    subscription.Source == ManualSubscriptionSource &&
                                                                                    subscription.TalkProduct == TalkProduct.Stream);
            if (generalStreamSubscription != null)
            {
                generalStreamSubscription.FeatureLimits = FeaturePipeline.GetGeneralStreamDomainFeatureLimits(domain.Features);
                await AddNewManualSubscription(domain, generalStreamSubscription);
            }
            else if (domain.Features.Stream.InternalEndTariffDate > DateTime.UtcNow.Date)
            {
                await CreateGeneralStreamManualSubscription(domain);
            }
        }

        /// <summary>
        /// Options are written before the migrated flag, in two separate updates. The flag is
        /// therefore set only after the options update has been issued, and the two writes are not
        /// combined.
        /// </summary>
        public async Task CreateFeatureOptionsFromDomain(UserDomain domain)
        {
            var domainFeatureSettings = FeaturePipeline.GetDomainFeatureOptions(domain.Features);
            await _userDomainRepository.TryUpdateOne(
                domain.Id,
                d => d.FeatureOptions,
                () => domainFeatureSettings
            );
            await _userDomainRepository.TryUpdateOne(
                domain.Id,
                d => d.IsSubscriptionMigrated,
                () => true
            );
        }

        /// <summary>
        /// The three checks are independent, so any mix of the three products can be created. This
        /// order differs from the update path, which handles broadcast, webinar and then general
        /// stream.
        /// </summary>
        private async Task CreateStreamManualSubscriptions(UserDomain domain)
        {
            if (domain.Features.Stream.InternalEndTariffDate > DateTime.UtcNow.Date)
            {
                await CreateGeneralStreamManualSubscription(domain);
            }

            if (domain.Features.Stream.Webinar?.EndTariffDate > DateTime.UtcNow.Date)
            {
                await CreateWebinarManualSubscription(domain);
            }

            if (domain.Features.Stream.Broadcast?.EndTariffDate > DateTime.UtcNow.Date)
            {
                await CreateBroadcastManualSubscription(domain);
            }
        }

        private async Task CreateBroadcastManualSubscription(UserDomain domain)
        {
            var domainFeatureLimits = FeaturePipeline.GetBroadcastDomainFeatureLimits(domain.Features);
            // The null-forgiving operator relies on callers: both call sites run only after the
            // EndTariffDate comparison, and that comparison is false when Broadcast is null.
            var newManualSubscription =
                BuildManualSubscription(domain, startSubscriptionDate: domain.Features.Stream.Broadcast!.StartTariffDate, endSubscriptionDate: domain.Features.Stream.Broadcast.EndTariffDate, billingProduct: BillingProduct.Stream, talkProduct: TalkProduct.Broadcast, featureLimits: domainFeatureLimits);
            await AddNewManualSubscription(domain, newManualSubscription);
        }

        private async Task CreateWebinarManualSubscription(UserDomain domain)
        {
            var domainFeatureLimits = FeaturePipeline.GetWebinarDomainFeatureLimits(domain.Features);
            // Webinar is dereferenced under the same guard as Broadcast. The billing product is
            // Stream, and only the talk product separates this subscription from the broadcast and
            // general ones.
            var newManualSubscription =
                BuildManualSubscription(domain, startSubscriptionDate: domain.Features.Stream.Webinar!.StartTariffDate, endSubscriptionDate: domain.Features.Stream.Webinar.EndTariffDate, billingProduct: BillingProduct.Stream, talkProduct: TalkProduct.Webinar, featureLimits: domainFeatureLimits);
            await AddNewManualSubscription(domain, newManualSubscription);
        }

        private async Task CreateGeneralStreamManualSubscription(UserDomain domain)
        {
            var domainFeatureLimits = FeaturePipeline.GetGeneralStreamDomainFeatureLimits(domain.Features);
            var newManualSubscription =
                BuildManualSubscription(domain, startSubscriptionDate: domain.Features.Stream.InternalStartTariffDate, endSubscriptionDate: domain.Features.Stream.InternalEndTariffDate, billingProduct: BillingProduct.Stream, talkProduct: TalkProduct.Stream, featureLimits: domainFeatureLimits);
            await AddNewManualSubscription(domain, newManualSubscription);
        }

        private async Task CreateVksManualSubscriptionIfNecessary(UserDomain domain)
        {
            // An invalid tariff produces no VKS subscription at all. A valid one starts at the
            // current moment rather than at a tariff start date, and ends at TariffValidUntil.
            if (!domain.IsTariffValid)
                return;
            var domainFeatureLimits = FeaturePipeline.GetVksDomainFeatureLimits(domain.Features);
            var newManualSubscription =
                BuildManualSubscription(domain, startSubscriptionDate: DateTime.UtcNow, endSubscriptionDate: domain.TariffValidUntil, billingProduct: BillingProduct.VCS, talkProduct: TalkProduct.VCS, featureLimits: domainFeatureLimits);
            await AddNewManualSubscription(domain, newManualSubscription);
        }

        /// <summary>
        /// Every subscription built here is Active, has a new Guid string as its second argument
        /// and a creation time of now, and is tagged with ManualSubscriptionSource. That tag is
        /// what the update path matches on to find it again.
        /// </summary>
        private static BillingSubscription BuildManualSubscription(UserDomain domain,
                                                            DateTime? startSubscriptionDate,
                                                            DateTime? endSubscriptionDate,
                                                            BillingProduct billingProduct,
                                                            TalkProduct talkProduct,
                                                            DomainFeatureLimits featureLimits)
        {
            return new BillingSubscription(
                domain.Id,
                Guid.NewGuid().ToString(),
                null,
                null,
                BillingSubscriptionState.Active,
                startSubscriptionDate,
                endSubscriptionDate,
                DateTime.UtcNow,
                ManualSubscriptionSource,
                null,
                null,
                null,
                billingProduct,
                talkProduct
            )
            {
                FeatureLimits = featureLimits
            };
        }

        /// <summary>
        /// Billing is written first and the cache second. If the cache update throws, the billing
        /// store keeps the subscription but the domain's cache does not.
        /// </summary>
        private async Task AddNewManualSubscription(UserDomain domain, BillingSubscription newManualSubscription)
        {
            await _billingSubscriptionsService.AddOrReplace(newManualSubscription);
            await _userDomainsService.UpdateSubscriptionsCache(domain.Id, newManualSubscription);
        }

        /// <summary>
        /// Used both to tag built subscriptions and to find them in the cache. Changing it would
        /// make existing Manual subscriptions invisible to the update path.
        /// </summary>
        private const string ManualSubscriptionSource = "Manual";

        private readonly IBillingSubscriptionsService _billingSubscriptionsService;

        private readonly IUserDomainRepository _userDomainRepository;
        private readonly IUserDomainsService _userDomainsService;
    }
}
