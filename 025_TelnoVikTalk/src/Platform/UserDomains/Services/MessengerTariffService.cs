/*
 * Works out whether the messenger feature is available to a domain. It passes the domain's cached
 * subscriptions, narrowed by BillingSubscriptionsBatch.CreateActual, to
 * MessengerSubscriptionsFeatureCalculator together with the cached tariffs service.
 */
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;

namespace TelnoVik.Talk.Platform.UserDomains.Services
{
    internal class MessengerTariffService : IMessengerTariffService
    {
        public MessengerTariffService(ICachedTariffsService tariffsService)
        {
            _tariffsService = tariffsService;
        }

        /// <summary>
        ///     Рассчитывает флаг доступности болталки для домена.
        /// </summary>
        public Task<MessengerFeatureModel> GetFeature(UserDomain domain)
        {
            // The class holds no state besides the tariffs service, so the result depends only on
            // the domain's subscription cache at the time of the call.
            return MessengerSubscriptionsFeatureCalculator.Calculate(BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions), _tariffsService);
        }

        private readonly ICachedTariffsService _tariffsService;
    }
}
