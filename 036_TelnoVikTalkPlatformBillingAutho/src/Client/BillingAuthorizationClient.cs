/*
 * Wraps the external billing authorization API client behind IBillingAuthorizationClient. The
 * constructor builds one inner client from the shared factory using the portal API key. Every
 * method awaits the matching inner call and returns its result unchanged.
 */
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.AuthorizationApi.Client;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Talk.GarroRia.Configuration;
using Vostok.Logging.Abstractions;
using System;

namespace TelnoVik.Talk.Platform.Billing.Authorization.Client
{
    public class BillingAuthorizationClient : IBillingAuthorizationClient
    {
        /// <summary>
        /// Created once in the constructor and shared by all four methods.
        /// </summary>
        private readonly IBillingAuthorizationApiClient _authorizationApiClient;

        public BillingAuthorizationClient(PortalServiceConfiguration portalServiceConfiguration, ILog log)
        {
            var factory = BillingAuthorizationApiClientFactory.Instance;
            // The configured key must be Guid-formatted text: new Guid throws FormatException on a
            // malformed value and ArgumentNullException on null, so a bad setting fails
            // construction of the client.
            var apiKey = new Guid(portalServiceConfiguration.PortalApiKey);
            _authorizationApiClient = factory.CreateInternalClient(apiKey, log);
        }

        public async Task<AuthorizationApiResult<SubscriptionNews>> GetSubscriptionNewsAsync(int productCode, long exclusiveTimestamp, int count = 100)
        {
            // The inner call takes its arguments in a different order: the timestamp comes first,
            // then an explicit null string, then product code and count.
            return await _authorizationApiClient.GetSubscriptionNewsAsync(exclusiveTimestamp, (string)null, productCode, count);
        }

        public async Task<AuthorizationApiResult<SubscriptionModel>> GetSubscriptionAsync(Guid subscriptionId)
        {
            return await _authorizationApiClient.GetSubscriptionAsync(subscriptionId);
        }
        public async Task<AuthorizationApiResult<SubscriptionsModel>> SelectSubscriptionsAsync(Guid[] subscriptionIds)
        {
            return await _authorizationApiClient.SelectSubscriptionsAsync(subscriptionIds);
        }
        public async Task<AuthorizationApiResult<SubscriptionsModel>> GetSubscriptionsByActivationCodeAsync(string activationCode)
        {
            return await _authorizationApiClient.GetSubscriptionsByActivationCodeAsync(activationCode);
        }
    }
}
