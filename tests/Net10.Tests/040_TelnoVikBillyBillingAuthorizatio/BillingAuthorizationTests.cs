using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.AuthorizationApi.Client;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using Tests.TelnoVikBilly;
using Xunit;

namespace Tests.TelnoVikBillyBillingAuthorizatio
{
    /// <summary>
    /// Billing authorization API client (part 040) against the loopback billing stand-in, which
    /// answers unpaid.
    /// </summary>
    public class BillingAuthorizationTests
    {
        [Fact]
        public async Task Subscription_state_is_unpaid()
        {
            using var billing = new BillingStandIn();
            var client = BillingAuthorizationApiClientFactory.Instance.CreateExternalClient(billing.Url, Guid.NewGuid());
            var subscriptionId = Guid.NewGuid();
            var recipientId = Guid.NewGuid();

            var subscription = await client.GetSubscriptionAsync(subscriptionId);
            // productCode 7 is passed on its own, so the query should carry it and leave productId
            // out.
            var actual = await client.SearchActualSubscriptionsAsync(recipientId, productCode: 7);

            Assert.True(subscription.Success);
            Assert.Equal(subscriptionId, subscription.EnsuredValue.Id);
            Assert.Equal(SubscriptionState.Inactive, subscription.Value!.State);
            Assert.Empty(actual.EnsuredValue.Subscriptions);
            // The filter by path picks the search out of the two requests the client sent.
            var search = billing.Requests.Single(r => r.Path == "auth/subscriptions/actual");
            Assert.Equal(recipientId.ToString(), search.Query["recipientId"]);
            Assert.Equal("7", search.Query["productCode"]);
            // A parameter the call did not receive is absent from the query, not sent empty.
            Assert.Null(search.Query["productId"]);
        }

        [Fact]
        public async Task A_refused_activation_reports_the_status_and_the_unquoted_message()
        {
            var subscriptionId = Guid.NewGuid();
            // The body is a JSON string with its quotes, and the client reports it without them,
            // as the last assertion shows.
            using var billing = new BillingStandIn().On("POST", $"auth/subscriptions/activate/{subscriptionId}", 409, "\"not paid\"");
            var client = BillingAuthorizationApiClientFactory.Instance.CreateExternalClient(billing.Url, Guid.NewGuid());

            var result = await client.ActivateSubscriptionAsync(subscriptionId);

            Assert.False(result.Success);
            Assert.Equal(HttpStatusCode.Conflict, result.HttpStatusCode);
            Assert.Equal("not paid", result.ErrorMessage);
        }
    }
}
