/*
 * Exercises the version 1 abonents API client against a BillingStandIn server that answers
 * configured method and path pairs with fixed JSON and records every request. One test reads an
 * abonent with legal-entity requisites. The other checks that find-or-create takes a single search
 * match and sends the user id in the search body. It also checks that several matches make the
 * call throw without any PUT being sent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TelnoVik.Billy.AbonentsApi.Client;
using TelnoVik.Billy.Billing.AbonentsApi.Models.V1;
using Tests.TelnoVikBilly;
using Xunit;

namespace Tests.TelnoVikBillyAbonentsV1
{
    /// <summary>
    /// Abonents API v1 client (part 087) against the loopback billing stand-in.
    /// </summary>
    public class AbonentsV1Tests
    {
        [Fact]
        public async Task Reads_an_abonent_and_its_requisites()
        {
            var id = Guid.NewGuid();
            using var billing = new BillingStandIn()
                .On("GET", $"abonents/v1/abonents/{id}", 200,
                    $"{{\"Id\":\"{id}\",\"Requisites\":{{\"RequisiteType\":{{\"Id\":\"{Guid.NewGuid()}\",\"Name\":\"LegalEntity\"}},\"LegalEntity\":{{\"Inn\":\"6600000000\",\"Kpp\":\"660001001\",\"Name\":\"Vector\"}}}},\"Accounts\":[]}}");
            var client = AbonentsApiClientFactory.Instance.CreateExternalClient(billing.Url, Guid.NewGuid());

            var abonent = await client.GetAsync(id);

            var requisites = abonent.EnsuredValue.Requisites!;
            // The requisite type's Name arrives as the string LegalEntity and is read back as the
            // RequisiteType.LegalEntity value.
            Assert.Equal(RequisiteType.LegalEntity, requisites.RequisiteType.Name);
            Assert.Equal("660001001", requisites.LegalEntity!.Kpp);
        }

        [Fact]
        public async Task Find_or_create_takes_the_single_match_and_refuses_several()
        {
            var userId = Guid.NewGuid();
            var found = Guid.NewGuid();
            using var billing = new BillingStandIn()
                .On("POST", "abonents/v1/abonents/search", 200, $"[{{\"Id\":\"{found}\",\"Accounts\":[]}}]");
            var client = AbonentsApiClientFactory.Instance.CreateExternalClient(billing.Url, Guid.NewGuid());

            var abonent = await client.FindOrCreatePhysicalPersonAsync(userId);

            Assert.Equal(found, abonent.Id);
            // The search request body must carry the user id as UserId.
            Assert.Equal(userId, (Guid)JObject.Parse(billing.Requests.Single().Body)["UserId"]!);
            // Registering the same route again gives the next search two matches.
            billing.On("POST", "abonents/v1/abonents/search", 200, $"[{{\"Id\":\"{found}\"}},{{\"Id\":\"{Guid.NewGuid()}\"}}]");
            await Assert.ThrowsAsync<AbonentsApiClientException>(() => client.FindOrCreatePhysicalPersonAsync(userId));
            // Neither search outcome is followed by a PUT request.
            Assert.DoesNotContain(billing.Requests, r => r.Method == "PUT");
        }
    }
}
