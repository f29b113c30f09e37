/*
 * Declares the subscription lookups for billing: news after a timestamp for one product, a single
 * subscription by id, several by an id array, and those tied to an activation code.
 */
using System;
using TelnoVik.Billy.Billing.AuthorizationApi.Client;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

namespace TelnoVik.Talk.Platform.Billing.Authorization.Client
{
    public interface IBillingAuthorizationClient
    {
        /// <summary>
        /// Calls made through this interface take the default count of 100 from this declaration,
        /// not from the implementation's default.
        /// </summary>
        Task<AuthorizationApiResult<SubscriptionNews>> GetSubscriptionNewsAsync(int productCode, long exclusiveTimestamp, int count = 100);
        Task<AuthorizationApiResult<SubscriptionModel>> GetSubscriptionAsync(Guid subscriptionId);
        Task<AuthorizationApiResult<SubscriptionsModel>> SelectSubscriptionsAsync(Guid[] subscriptionIds);
        Task<AuthorizationApiResult<SubscriptionsModel>> GetSubscriptionsByActivationCodeAsync(string activationCode);
    }
}
