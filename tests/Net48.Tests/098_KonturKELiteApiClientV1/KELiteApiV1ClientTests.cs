/*
 * Tests the KELite API client against a LoopbackServer standing in for the API: the constructor
 * publishes a chain of link documents, and the client finds each action's URI template by
 * following rels from the server root before calling it. Each test then registers the concrete
 * account routes it needs, calls one sub-client of client.V1, and checks both the parsed result
 * and, through server.Requests, the query, headers or body the client sent. xUnit creates a new
 * instance per test, so every test gets its own server, port, random account key and client, and
 * Dispose stops the server afterwards. ParseQueryString reads sent queries back into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.CheckTasks.POCOs;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.KonturKELiteApiClientV1
{
    public class KELiteApiV1ClientTests : IDisposable
    {
        private readonly LoopbackServer server = new LoopbackServer();
        private readonly AccountKey account = new AccountKey(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        private readonly IKELiteApiClient client;

        public KELiteApiV1ClientTests()
        {
            // The API's hypermedia: root -> v1 -> controllers -> <controller> -> <action> (a URI template).
            Describe("/", "v1", "/v1");
            Describe("/v1", "controllers", "/v1/controllers");
            Describe("/v1/controllers",
                "docflows-controller", "/v1/controllers/docflows",
                "organizations-controller", "/v1/controllers/organizations",
                "certificates-controller", "/v1/controllers/certificates",
                "opportunities-controller", "/v1/controllers/opportunities",
                "check-tasks-controller", "/v1/controllers/check-tasks");
            // Action hrefs keep {accountKey} and {docflowType} as template placeholders, while the
            // routes the tests register use the account's string form in their place, so the
            // client must expand the template to exactly that text.
            Describe("/v1/controllers/docflows", "get-docflows-list", "/v1/accounts/{accountKey}/docflows/{docflowType}");
            Describe("/v1/controllers/organizations", "get-organizations-collection", "/v1/accounts/{accountKey}/organizations");
            Describe("/v1/controllers/certificates", "get-certificates", "/v1/accounts/{accountKey}/certificates");
            Describe("/v1/controllers/opportunities", "get-collection", "/v1/accounts/{accountKey}/opportunities");
            Describe("/v1/controllers/check-tasks", "post-check-task", "/v1/accounts/{accountKey}/check-tasks");

            // The Authorization header given to the proxy is what the docflows test later expects
            // on the request the server received.
            var proxy = new ApiClientProxy(new Dictionary<string, string> {{"Authorization", "auth.sid test-sid"}});
            // The uri getter starts at server.Root, which the Describe call for "/" answers, and
            // follows rels down to the action templates.
            var uriGetter = new CachedServiceDescriptionUriGetter(new ServiceDescriptionUriGetter(server.Root, new ServiceDescriptionClient(proxy)));
            client = new KELiteApiClient(proxy, uriGetter);
        }

        [Fact]
        public void ListsAnAccountsDocflowsOrganizationsAndCertificates()
        {
            var docflowId = Guid.NewGuid();
            var organizationId = Guid.NewGuid();
            // Routes match on method and path only, so the query string the client appends does
            // not affect which answer is chosen.
            server.On("GET", $"/v1/accounts/{account}/docflows/fns534-report", r => LoopbackServer.Json(
                "{\"totalCount\": 1, \"docflows\": [{\"id\": \"" + docflowId + "\", \"type\": \"fns534-report\", \"transactions\": [{\"type\": \"urn:transaction:report\"}]}]}"));
            server.On("GET", $"/v1/accounts/{account}/organizations", r => LoopbackServer.Json(
                "[{\"id\": \"" + organizationId + "\", \"inn\": \"6658000000\", \"kpp\": \"665801001\", \"isMainOrg\": true}]"));
            server.On("GET", $"/v1/accounts/{account}/certificates", r => LoopbackServer.Json(
                "{\"certificates\": [{\"rawData\": \"AQID\", \"type\": \"Admin\"}]}"));

            // A Utc time so the "O" format ends in Z: this one formats as
            // 2026-01-02T03:04:05.0000000Z, and the client must send exactly that text as
            // last-change-date-time-utc-from.
            var from = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            var docflows = client.V1.DocflowsClient.GetDocflowsList(account, new DocflowType("fns534-report"), from, null, 0, 50);
            var organizations = client.V1.OrganizationsClient.GetOrganizations(account, "6658000000").ToList();
            var certificates = client.V1.CertificatesClient.GetCertificates(account, "thumbprint:AB CD");

            Assert.Equal(docflowId, docflows.Docflows.Single().Id);
            Assert.Equal("urn:transaction:report", docflows.Docflows.Single().Transactions.Single().Type);
            Assert.Equal(organizationId, organizations.Single().Id);
            Assert.True(organizations.Single().IsMainOrg);
            // The certificate's rawData arrives as base64 text and is expected as the byte array
            // it encodes.
            Assert.Equal(new byte[] {1, 2, 3}, certificates.Certificates.Single().RawData);

            // Requests are read after the client calls have returned, and the server logs each
            // request before answering it, so all three are present.
            var docflowsRequest = server.Requests.Single(r => r.Path.EndsWith("/docflows/fns534-report"));
            Assert.Equal(from.ToString("O"), docflowsRequest.Url.ParseQueryString()["last-change-date-time-utc-from"]);
            Assert.Equal("50", docflowsRequest.Url.ParseQueryString()["take"]);
            Assert.Equal("auth.sid test-sid", docflowsRequest.Headers["Authorization"]);
            Assert.Equal("6658000000", server.Requests.Single(r => r.Path == $"/v1/accounts/{account}/organizations").Url.ParseQueryString()["inn"]);
            // The filter contains a colon and a space; once ParseQueryString unescapes it, the
            // test expects the original text back.
            Assert.Equal("thumbprint:AB CD", server.Requests.Single(r => r.Path == $"/v1/accounts/{account}/certificates").Url.ParseQueryString()["filter"]);
        }

        [Fact]
        public void ReadsTheOpportunitiesOfAnAccount()
        {
            server.On("GET", $"/v1/accounts/{account}/opportunities", r => LoopbackServer.Json(
                "{\"opportunities\": {\"SendFnsReports\": \"true\", \"SendPfrReports\": \"false\"}}"));

            var opportunities = client.V1.OpportunitiesClient.GetOpportunities(account);

            // Opportunity values stay the strings the server sent; they are not converted to
            // booleans.
            Assert.Equal("true", opportunities.Opportunities["SendFnsReports"]);
            Assert.Equal("false", opportunities.Opportunities["SendPfrReports"]);
        }

        [Fact]
        public void ACheckRequestKeepsItsMetaKeys()
        {
            var taskId = Guid.NewGuid();
            JObject sent = null;
            // The handler runs on the server's thread and stores the parsed body before answering,
            // so sent is set by the time CreateCheckTask returns.
            server.On("POST", $"/v1/accounts/{account}/check-tasks", r =>
            {
                sent = JObject.Parse(r.Text);
                return LoopbackServer.Json("{\"taskId\": \"" + taskId + "\", \"status\": \"Executing\"}");
            });

            var task = client.V1.CheckTasksClient.CreateCheckTask(account, new CheckRequestDTO
                {
                    Documents = new[] {new CheckDocumentDTO {Id = Guid.NewGuid(), DocumentType = DocumentType.Report, ContentUri = new Uri("drive://fuf/1")}},
                    MetaInfo = new Dictionary<string, string> {{"DocflowType", "fns534-report"}, {"ИсточникДанных", "1С"}},
                    OrganizationId = Guid.NewGuid()
                });

            Assert.Equal(taskId, task.TaskId);
            Assert.Equal(CheckStatus.Executing, task.Status);
            // The metaInfo keys must reach the server in insertion order and unchanged, including
            // the Cyrillic one, without being renamed by the serializer.
            Assert.Equal(new[] {"DocflowType", "ИсточникДанных"}, ((JObject)sent["metaInfo"]).Properties().Select(p => p.Name));
            // The document type enum is expected to be sent as its name, not its number.
            Assert.Equal("Report", (string)sent["documents"][0]["documentType"]);
        }

        [Fact]
        public void AnAccountWithoutOpportunitiesGetsTheServersRefusal()
        {
            // The 403 answer carries a JSON message; the client is expected to throw
            // KELiteApiException holding the status and the raw body.
            server.On("GET", $"/v1/accounts/{account}/opportunities", r => LoopbackServer.Json("{\"message\": \"no licence\"}", 403));

            var error = Assert.Throws<KELiteApiException>(() => client.V1.OpportunitiesClient.GetOpportunities(account));

            Assert.Equal(System.Net.HttpStatusCode.Forbidden, error.StatusCode);
            Assert.Contains("no licence", error.Content);
        }

        /// <summary>
        /// relsAndPaths holds rel and path pairs, and an odd count makes relsAndPaths[i + 1] throw
        /// IndexOutOfRangeException; each path becomes an absolute href on this server, and the
        /// list is served as a links document at path.
        /// </summary>
        private void Describe(string path, params string[] relsAndPaths)
        {
            var links = new List<string>();
            for (var i = 0; i < relsAndPaths.Length; i += 2)
                links.Add("{\"rel\": \"" + relsAndPaths[i] + "\", \"href\": \"" + server.Url(relsAndPaths[i + 1]).Replace("%7B", "{").Replace("%7D", "}") + "\"}");
            server.On("GET", path, r => LoopbackServer.Json("{\"links\": [" + string.Join(",", links) + "]}"));
        }

        public void Dispose() => server.Dispose();
    }

    internal static class UriQueryExtensions
    {
        /// <summary>
        /// Splits on &amp; and then on the first =, so a value containing = keeps it; + becomes a
        /// space before unescaping, so an escaped %2B still yields a plus. A key without = maps to
        /// an empty string, an empty query gives an empty dictionary, and a repeated key makes
        /// ToDictionary throw ArgumentException. Example: ?take=50&amp;filter=a+b gives take 50 and
        /// filter "a b".
        /// </summary>
        public static Dictionary<string, string> ParseQueryString(this Uri uri) =>
            uri.Query.TrimStart('?').Split(new[] {'&'}, StringSplitOptions.RemoveEmptyEntries)
               .Select(p => p.Split(new[] {'='}, 2))
               .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p.Length > 1 ? p[1].Replace('+', ' ') : ""));
    }
}
