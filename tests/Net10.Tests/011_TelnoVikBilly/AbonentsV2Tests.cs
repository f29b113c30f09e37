using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Extensions;
using Tests.TelnoVikBilly;
using Xunit;

namespace Tests.TelnoVikBillyAbonentsV2
{
    /// <summary>
    /// Abonents API v2 client (part 011) against the loopback billing stand-in.
    /// </summary>
    public class AbonentsV2Tests
    {
        [Fact]
        public async Task Reads_an_abonent_and_its_requisites()
        {
            var id = Guid.NewGuid();
            // Both answers are keyed by path; the requisites path carries the country and type, ru
            // and legal, as path segments.
            using var billing = new BillingStandIn()
                .On("GET", $"v2/abonents/{id}", 200, $"{{\"AbonentId\":\"{id}\",\"Name\":\"Romashka\",\"Country\":\"ru\",\"Type\":\"legal\",\"NaturalId\":\"7701000000\"}}")
                .On("GET", $"v2/abonents/{id}/ru/legal/requisites", 200,
                    $"{{\"AbonentId\":\"{id}\",\"LegalEntityId\":\"{Guid.NewGuid()}\",\"Inn\":\"7701000000\",\"Kpp\":\"971001001\",\"Name\":\"Romashka\",\"LegalAddress\":{{\"RegionCode\":null}},\"RealAddress\":null}}");
            var client = AbonentsApiClientFactory.Instance.CreateExternalClient(billing.Url, Guid.NewGuid());

            var abonent = await client.Abonents.GetByIdAsync(id);
            var requisites = await client.Requisites.GetRuLegalAsync(id);

            // EnsuredValue gives the value of a successful result, while Value is its nullable
            // form.
            Assert.Equal("Romashka", abonent.EnsuredValue.Name);
            Assert.Equal("legal", abonent.Value!.Type);
            Assert.Equal("971001001", requisites.EnsuredValue.Kpp);
            // No address region: the KPP gives "97", which maps to today's "77".
            Assert.Equal("77", requisites.Value!.GetRegionCode());
        }

        [Fact]
        public async Task A_missing_abonent_is_a_failed_result_and_a_guid_is_no_natural_id()
        {
            using var billing = new BillingStandIn();
            var client = AbonentsApiClientFactory.Instance.CreateExternalClient(billing.Url, Guid.NewGuid());

            var missing = await client.Abonents.GetByIdAsync(Guid.NewGuid());
            var byGuid = await client.Abonents.GetByNaturalIdAsync(Guid.NewGuid().ToString());

            Assert.Equal(HttpStatusCode.NotFound, missing.HttpStatusCode);
            Assert.False(missing.Success);
            Assert.Equal(HttpStatusCode.BadRequest, byGuid.HttpStatusCode);
            Assert.Single(billing.Requests);
        }
    }
}
