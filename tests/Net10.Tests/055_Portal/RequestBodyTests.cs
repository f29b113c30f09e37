/*
 * Serializes request objects with the shared JsonSerializer.Instance and inspects the JSON through
 * JObject. The tests fix the wire format. Names are camelCase, and query-only members stay out of
 * the body. Members marked to drop when null are left out only when they are null. Explicit wire
 * names hold in both directions. Enums are written by name, while reading accepts names in any
 * case or numbers.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Portal.Addresses;
using Portal.ApiKeys;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2;
using CerberusObject = Portal.DataModel.CerberusV2.Object;
using SearchPrincipalsByQueryRequest = Portal.DataModel.Cerberus.SearchPrincipalsByQueryRequest;
using Xunit;
using PortalJson = Portal.Common.JsonSerializer;

namespace Tests.PortalDataModel
{
    /// <summary>
    /// Request objects become the JSON bodies the Portal services read, through the serializer the
    /// clients of part 001 use (JsonSerializer.Instance).
    /// </summary>
    public class RequestBodyTests
    {
        [Fact]
        public void Body_has_camelCase_names_and_leaves_out_query_members()
        {
            // Claims and Attributes are set but must not reach the body; only apiKey remains, so
            // the object has a single property.
            var request = new ResolveKeyRequestV2("key-1") { Claims = new[] { "c" }, Attributes = new[] { "a" } };

            var body = JObject.Parse(PortalJson.Instance.Serialize(request));

            Assert.Equal("key-1", (string)body["apiKey"]);
            Assert.Single(body.Properties());
        }

        [Fact]
        public void JsonIgnoreIfNull_drops_only_null_members()
        {
            var withService = SearchPrincipalsWithPermittedObjectsRequest.Create("svc", new CerberusObject("doc")).Build();
            // With a null service that property disappears while principalTypes stays, which shows
            // the rule applies per member.
            var withoutService = SearchPrincipalsWithPermittedObjectsRequest.Create(null, new CerberusObject("doc")).Build();

            Assert.Equal("svc", (string)JObject.Parse(PortalJson.Instance.Serialize(withService))["service"]);
            var body = JObject.Parse(PortalJson.Instance.Serialize(withoutService));
            Assert.False(body.ContainsKey("service"));
            Assert.True(body.ContainsKey("principalTypes"));
        }

        [Fact]
        public void JsonName_sets_the_wire_name_both_ways()
        {
            var json = PortalJson.Instance.Serialize(new AddressItem { Code = "77", Name = "Moscow" });

            // Code keeps its uppercase wire name instead of being camelCased.
            Assert.Contains("\"Code\":\"77\"", json);
            var back = PortalJson.Instance.Deserialize<AddressItem>("{\"Code\":\"78\",\"Name\":\"Spb\"}");
            Assert.Equal("78", back.Code);
            Assert.Equal("Spb", back.Name);
        }

        [Fact]
        public void EnumConverter_writes_a_list_of_enums_by_name_and_reads_names_or_numbers()
        {
            var request = new SearchPrincipalsByQueryRequest { PrincipalTypes = new List<PrincipalType> { PrincipalType.User, PrincipalType.UsersGroup } };

            var body = JObject.Parse(PortalJson.Instance.Serialize(request));
            Assert.Equal(new[] { "User", "UsersGroup" }, body["principalTypes"].ToObject<string[]>());

            // The reader accepts the lowercase name usersgroup and the number 0, which maps to
            // User.
            var back = PortalJson.Instance.Deserialize<SearchPrincipalsByQueryRequest>("{\"principalTypes\":[\"usersgroup\",0]}");
            Assert.Equal(new[] { PrincipalType.UsersGroup, PrincipalType.User }, back.PrincipalTypes);
        }

        [Fact]
        public void KeyIdentity_type_is_written_by_name()
        {
            // KeyIdentity.Hash yields an identity whose type is serialized as the name Hash, not
            // as a number.
            var json = PortalJson.Instance.Serialize(KeyIdentity.Hash("abc"));

            Assert.Contains("\"type\":\"Hash\"", json);
        }
    }
}
