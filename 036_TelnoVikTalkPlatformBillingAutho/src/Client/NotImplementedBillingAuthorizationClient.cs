/*
 * Implements IBillingAuthorizationClient with methods that all throw NotImplementedException, so
 * the type satisfies the interface with no billing backend and any call fails immediately.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Billy.Billing.AuthorizationApi.Client;

namespace TelnoVik.Talk.Platform.Billing.Authorization.Client
{
    public class NotImplementedBillingAuthorizationClient : IBillingAuthorizationClient
    {
        /// <summary>
        /// These methods are not async, so the exception is raised by the call itself rather than
        /// stored in a returned Task. A try block placed only around a later await won't catch it.
        /// </summary>
        public Task<AuthorizationApiResult<SubscriptionNews>> GetSubscriptionNewsAsync(int productCode, long exclusiveTimestamp, int count = 100)
        {
            throw new NotImplementedException();
        }

        public Task<AuthorizationApiResult<SubscriptionModel>> GetSubscriptionAsync(Guid subscriptionId)
        {
            throw new NotImplementedException();
        }
        public Task<AuthorizationApiResult<SubscriptionsModel>> SelectSubscriptionsAsync(Guid[] subscriptionIds)
        {
            throw new NotImplementedException();
        }

        public Task<AuthorizationApiResult<SubscriptionsModel>> GetSubscriptionsByActivationCodeAsync(string activationCode)
        {
            throw new NotImplementedException();
        }
    }
}
