/*
 * Reads service responses back into model types through the shared JsonSerializer and its
 * converters, and also through two non-JSON formats. The JSON cases cover interface-typed members
 * chosen by a Type field, an explicit null object kept null, IP ranges written as address text,
 * and the older search shape of id/value pairs turned into dictionaries. ServiceInfo is checked
 * both as a binary record, where a changed byte is detected, and through the tab-separated text
 * Serializer, which also reads error responses.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Portal.BillingAccounts;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Permission = Portal.DataModel.CerberusV2.Permission;
using Portal.DataModel.CerberusV2_2.Entities.Integrations;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;
using Portal.DataModel.Permissions;
using Vostok.Logging.Abstractions;
using Xunit;
using PortalJson = Portal.Common.JsonSerializer;

namespace Tests.PortalDataModel
{
    /// <summary>
    /// Answers of the Portal services read back into the model through its converters.
    /// </summary>
    public class ResponseReadingTests
    {
        [Fact]
        public void Integration_reads_its_targets_through_the_interface_converters()
        {
            var resourceId = Guid.NewGuid();
            // Lowercase Type values choose the concrete classes: pandoraresource gives
            // PandoraResource and role gives CerberusTargetRoles.
            var json = "{\"ExternalTarget\":{\"Id\":{\"Type\":\"pandoraresource\",\"Id\":\"" + resourceId + "\"}}," +
                       "\"CerberusTarget\":{\"Type\":\"role\",\"Roles\":[\"b\",\"a\"]}}";

            var integration = PortalJson.Instance.Deserialize<ExternalIntegration>(json);

            Assert.Equal(resourceId, Assert.IsType<PandoraResource>(integration.ExternalTarget).Id.Id);
            // The roles come back sorted, a then b, although the JSON lists b first.
            Assert.Equal(new[] { "a", "b" }, Assert.IsType<CerberusTargetRoles>(integration.CerberusTarget).Roles);
        }

        [Fact]
        public void Permission_with_a_null_object_reads_no_object_rather_than_the_root()
        {
            // The converter keeps an explicit null Object as null rather than producing a root
            // object.
            var permission = PortalJson.Instance.Deserialize<Permission>("{\"Object\":null,\"AllowedOperations\":[\"read\"]}");

            Assert.Null(permission.Object);
            Assert.Equal(new[] { "read" }, permission.AllowedOperations);
        }

        [Fact]
        public void Ip_address_range_round_trips_as_text()
        {
            var range = new IpAddressRange(IPAddress.Parse("10.0.0.1"), IPAddress.Parse("10.0.0.9"));

            var json = PortalJson.Instance.Serialize(range);
            var back = PortalJson.Instance.Deserialize<IpAddressRange>(json);

            Assert.Contains("\"10.0.0.1\"", json);
            Assert.True(back.Contains(IPAddress.Parse("10.0.0.5")));
            Assert.False(back.Contains(IPAddress.Parse("10.0.0.10")));
        }

        [Fact]
        public void Old_account_search_reads_id_value_fields_into_dictionaries()
        {
            var json = "{\"Total\":3,\"Page\":1,\"Groups\":[[{\"id\":\"inn\",\"value\":\"1\"},{\"id\":\"inn\",\"value\":\"2\"}]]}";

            // Two fields with the same id in one group collapse into one key, and the later value
            // 2 wins; Total maps to TotalCount.
            var response = PortalJson.Instance.Deserialize<DeserializableSearchResponse>(json).ToSearchResponse(new SilentLog());

            Assert.Equal(3, response.TotalCount);
            Assert.Equal("2", response.FoundItems.Single()["inn"]);
        }

        [Fact]
        public void Permission_record_round_trips_through_the_binary_record_and_a_changed_byte_is_caught()
        {
            var info = new ServiceInfo(Guid.NewGuid(), "1.2", 100, 200, ServiceInfoFlag.Enabled, "5");
            var stream = new MemoryStream();
            info.Serialize(stream);

            // The stream is rewound before reading back, because writing leaves a MemoryStream
            // positioned at its end.
            stream.Position = 0;
            Assert.Equal(info, ServiceInfo.Deserialize(stream));

            var bytes = stream.ToArray();
            // Inverting every bit of one byte in the record must make TryDeserialize return false
            // rather than throw.
            bytes[6] ^= 0xFF;
            Assert.False(ServiceInfo.TryDeserialize(new MemoryStream(bytes), new SilentLog(), out _));
        }

        [Fact]
        public void Permissions_plain_text_format_reads_records_and_errors()
        {
            var serializer = new Serializer();

            // The first tab-separated line reads as a record with ResourceId 1.2 that is enabled,
            // while the malformed second line yields no record.
            var infos = serializer.Deserialize<ServiceInfo[]>("1.2\t100\t200\tx\r\nbad\tline\r\n");
            var error = serializer.Deserialize<ErrorResponse>(serializer.Serialize(new ErrorResponse
            {
                ErrorStatus = ErrorStatus.UserNotFound,
                ErrorMessages = new[] { "no such user" }
            }));

            Assert.Equal("1.2", Assert.Single(infos).ResourceId);
            Assert.True(infos[0].IsEnabled);
            Assert.Equal(ErrorStatus.UserNotFound, error.ErrorStatus);
            Assert.Equal(new[] { "no such user" }, error.ErrorMessages);
            // The ErrorResponse survives the text round trip, and its UserNotFound status maps to
            // HTTP 404.
            Assert.Equal(404, error.ErrorStatus.GetHttpResponseCode());
        }
    }
}
