/*
 * Activates billing codes through the factory-made client against BillingStandIn, and checks both
 * the query the client builds and how each answer status reaches the caller.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.ProvisioningApi.Client;
using Tests.TelnoVikBilly;
using Xunit;

namespace Tests.TelnoVik
{
    /// <summary>
    /// Billing code activation (part 005) through the factory, the Billy client foundation and the
    /// cluster client, against the loopback billing stand-in.
    /// </summary>
    public class CodeActivationTests
    {
        /// <summary>
        /// One token serves the whole class: it is passed to the factory and expected back verbatim
        /// as the Authorization header.
        /// </summary>
        private static readonly Guid Token = Guid.NewGuid();

        [Fact]
        public async Task Activating_a_code_posts_recipient_and_code_and_succeeds()
        {
            using var billing = new BillingStandIn().On("POST", "codeactivation/activatecode", 204);
            var client = BillingCodeActivationApiClientFactory.Instance.CreateWithUrl(Token, null, billing.Url);
            var recipient = Guid.NewGuid();
            var user = Guid.NewGuid();

            var result = await client.ActivateCodeAsync(recipient, "CODE-1", userId: user);

            Assert.True(result.IsSuccess);
            // There is only one request, since the 204 answer is accepted on the first call.
            var sent = Assert.Single(billing.Requests);
            Assert.Equal(recipient.ToString(), sent.Query["recipientId"]);
            Assert.Equal("CODE-1", sent.Query["code"]);
            Assert.Equal(user.ToString(), sent.Query["userId"]);
            // No activation time was passed, so that parameter is left out of the query.
            Assert.Null(sent.Query["activationUtcTicks"]);
            Assert.Equal(Token.ToString(), sent.Headers["Authorization"]);
        }

        [Fact]
        public async Task A_rejected_code_carries_the_service_answer_and_other_failures_throw()
        {
            using var billing = new BillingStandIn()
                .On("POST", "codeactivation/activatecode", 400, "{\"code-status\":\"AlreadyUsed\",\"message\":\"used\",\"code\":\"CODE-2\"}");
            var client = BillingCodeActivationApiClientFactory.Instance.CreateWithUrl(Token, null, billing.Url);

            // A 400 answer is not thrown; instead its JSON body is parsed into the result's Error.
            var rejected = await client.ActivateCodeAsync(Guid.NewGuid(), "CODE-2");

            Assert.False(rejected.IsSuccess);
            Assert.Equal("AlreadyUsed", rejected.Error!.ActivationCodeStatus);
            Assert.Equal("CODE-2", rejected.Error.Code);

            // Replaces the 400 answer for the same path; a 500 is not turned into a result but is
            // thrown with its status code.
            billing.On("POST", "codeactivation/activatecode", 500, "\"down\"");
            var failure = await Assert.ThrowsAsync<CodeActivationHttpException>(() => client.ActivateCodeAsync(Guid.NewGuid(), "CODE-3"));
            Assert.Equal(HttpStatusCode.InternalServerError, failure.StatusCode);
        }
    }
}
