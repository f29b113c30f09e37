using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using KE.API;
using KE.API.ApiKeyProviders;
using KE.API.Auth.Authenticators;
using KE.API.Auth.Tools;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.FSPrinterV3;
using KE.API.FSprinterV3.TransportObjects;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using KE.API.TransportObjects.DocflowDescriptions;
using KE.API.TransportObjects.TransportPackage;
using log4net;
using Newtonsoft.Json.Linq;
using TelnoVik.LIT.KELite.Tools.Data;
using Tests.KonturKELiteApiClientV1;
using Xunit;

namespace Tests.KEAPI
{
    public class ExternApiTests : IDisposable
    {
        private readonly LoopbackServer server = new LoopbackServer();
        private readonly HttpConnectorBase connector = new HttpConnectorBase(new AuthenticationExceptionDetector(), new EmptyAuthenticator());
        private readonly TestApiKeyProvider apiKey = new TestApiKeyProvider(Guid.NewGuid());
        private readonly AUO auo = new AUO(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        private readonly ILog log = LogManager.GetLogger("KE.API.Tests");
        private readonly ConcurrentDictionary<string, byte[]> contents = new ConcurrentDictionary<string, byte[]>();

        [Fact]
        public void UploadsAPackageAndSendsADocflowThroughApiV2()
        {
            server.On("GET", "/api", r => LoopbackServer.Json(Links(("contents", "contents"), ("docflows-v2", "v2"), ("auth", "auth"))));
            server.On("GET", "/v2", r => LoopbackServer.Json(Links(("fns", "v2/fns/docflows"),
                ("fns-transactions", "v2/fns/docflows/{docflow_key}/transactions"),
                ("fns-transaction", "v2/fns/docflows/{docflow_key}/transactions/{transaction_id}"))));
            server.On("POST", "/contents", r =>
            {
                var id = Guid.NewGuid().ToString("N");
                contents[id] = r.Body;
                var answer = LoopbackServer.Json("{}", 201);
                answer.Headers["Location"] = "/contents/" + id;
                return answer;
            });
            var dcId = Guid.NewGuid();
            JObject sent = null;
            server.On("POST", "/v2/fns/docflows", r =>
            {
                sent = JObject.Parse(r.Text);
                return LoopbackServer.Json("{\"id\": \"" + sent["id"] + "\", \"type\": \"FnsReport534\", \"abonent-id\": \"" + auo.Abonent + "\", " +
                                           "\"transactions\": [{\"id\": \"" + Guid.NewGuid() + "\", \"type\": \"urn:transaction:report\", \"docflow-id\": \"" + sent["id"] + "\"}]}");
            });

            var report = Encoding.UTF8.GetBytes("<Файл ИдФайл=\"NO_NDS\"/>");
            var signature = new byte[] {0x30, 0x82, 0x01};
            var package = new ExternPackage(ExternDocFlowEnum.FnsReport534, dcId, "urn:transaction:report", Guid.NewGuid(), DateTime.UtcNow);
            var documentId = Guid.NewGuid();
            package.AddDocument(new ExternPackageDocument(documentId, "urn:document:fns534-report", "NO_NDS.xml", "application/xml", ExternCompressionEnum.None, ExternEncryptionEnum.None, new MemoryData(report)));
            package.AddSignature(new ExternPackageSignature(documentId, ExternSignerEnum.OrganizationRepresentative, ExternEncryptionEnum.None, signature));
            var description = new Fns534ReportDocflowDescription {Gfv = 5, Recipient = "6658", FinalRecipient = "6658", PeriodCode = 21, CorrectionNumber = 0};

            var api = new ExternDocflowsApiV2Service(apiKey, new Uri(server.Url("api")), connector, new CheckTaskResponseHeadersExtractor(), log);
            var docflow = api.Fns534ReportServiceApi.SendDocflow(auo, package, description, null, "AB01", new[] {"AD01"}, null, new Requisites());

            Assert.Equal(dcId, docflow.Id);
            Assert.Equal(ExternDocFlowEnum.FnsReport534, docflow.Type);
            Assert.Equal("urn:transaction:report", docflow.FindTransaction("URN:TRANSACTION:REPORT").Type);

            var document = (JObject)sent["documents"].Single();
            Assert.Equal(documentId, (Guid)document["id"]);
            Assert.Equal(report, Uploaded((string)document["content-link"]["href"]));
            Assert.Equal(signature, Uploaded((string)document["signatures"].Single()["content-link"]["href"]));
            Assert.Equal("urn:signature:organization-representative", (string)document["signatures"].Single()["signer-type"]);
            Assert.Equal(auo.Org, (Guid)sent["organization-id"]);
            Assert.Equal("AB01", (string)sent["certificate"]["thumbprint"]);
            Assert.Equal("6658", (string)sent["description"]["recipient"]);
            Assert.All(server.Requests.Where(r => r.Path != "/api" && r.Path != "/v2"), r => Assert.Equal(apiKey.GetApiKey().ToString(), r.Headers["X-Kontur-Apikey"]));
        }

        [Fact]
        public void ReadsNewsAndATransaction()
        {
            var dcId = Guid.NewGuid();
            var trId = Guid.NewGuid();
            var docflowKey = $"{auo.Abonent:N}-{auo.User:N}-{auo.Org:N}-{dcId:N}";
            server.On("GET", "/api", r => LoopbackServer.Xml(XmlLinks(("uploads", "uploads", false), ("docflows-api-v1", "v1", false))));
            server.On("GET", "/v1", r => LoopbackServer.Xml(XmlLinks(("news", "v1/news", false), ("stat-report", "v1/stat", false))));
            server.On("GET", "/v1/news", r => LoopbackServer.Xml(XmlLinks(("reports", "v1/news/{abonent-id}/{user-id}/reports{?start-date,end-date,count}", true))));
            server.On("GET", "/v1/stat", r => LoopbackServer.Xml(XmlLinks(("docflows", "v1/stat/docflows", false),
                ("transactions", "v1/stat/docflows/{docflow-key}/transactions", true),
                ("transaction", "v1/stat/docflows/{docflow-key}/transactions/{transaction-id}", true))));
            server.On("GET", $"/v1/news/{auo.Abonent:N}/{auo.User:N}/reports", r =>
                r.Url.Query.Contains("part=2")
                    ? LoopbackServer.Xml(NewsBlock(Guid.NewGuid(), null))
                    : LoopbackServer.Xml(NewsBlock(dcId, server.Url($"v1/news/{auo.Abonent:N}/{auo.User:N}/reports?part=2"))));
            server.On("GET", $"/v1/stat/docflows/{docflowKey}/transactions/{trId:N}", r => LoopbackServer.Xml(
                "<transaction><id>" + trId + "</id><type>urn:transaction:stat-report</type><docflow id=\"" + dcId + "\"/>" +
                "<documents><document><id>" + Guid.NewGuid() + "</id><type>urn:document:stat-report</type><filename>report.xml</filename>" +
                "<content><data>" + Convert.ToBase64String(new byte[] {1, 2}) + "</data><compression>urn:compression:none</compression><encryption>urn:encryption:none</encryption></content>" +
                "</document></documents></transaction>"));

            var description = new XmlServiceDescriptionRetriever(connector).Get<ExternApiServiceDescription>(new Uri(server.Url("api")));
            var api = new ExternApiService(apiKey, connector, description, log);
            var news = api.NewsService.GetNews(ExternDocflowGroupEnum.Reports, auo.Abonent, auo.User, new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            var transaction = api.StatReportService.GetDocflowTransaction(auo, dcId, trId);

            Assert.Equal(2, news.Count);
            Assert.Equal(dcId, news[0].Docflow.Id.GuidValue);
            var firstBlock = server.Requests.First(r => r.Path.EndsWith("/reports"));
            Assert.Contains("start-date=2026-01-01T00%3a00%3a00.0000000Z", firstBlock.Url.Query, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("count=1000", firstBlock.Url.Query);
            Assert.Equal(trId, transaction.Id.GuidValue);
            Assert.Equal(dcId, transaction.Docflow.GuidValue);
            Assert.Equal(new byte[] {1, 2}, transaction.Documents.Single().Content.Data);
        }

        [Fact]
        public void ApiV1DocflowRequestNamesTheEncodingOfItsBody()
        {
            var dcId = Guid.NewGuid();
            DescribeApiV1();
            server.On("POST", "/uploads", r =>
            {
                var answer = LoopbackServer.Xml("", 201);
                answer.Headers["Location"] = "/uploads/" + Guid.NewGuid().ToString("N");
                return answer;
            });
            server.On("POST", "/v1/stat/docflows", r => LoopbackServer.Xml("<docflow><id>" + dcId + "</id><type>urn:docflow:stat:report</type></docflow>"));
            var package = new ExternPackage(ExternDocFlowEnum.StatReport, dcId, "urn:transaction:stat-report", Guid.NewGuid(), DateTime.UtcNow);
            package.AddDocument(new ExternPackageDocument(Guid.NewGuid(), "urn:document:stat-report", "Отчёт.xml", "application/xml", ExternCompressionEnum.None, ExternEncryptionEnum.None, new MemoryData(new byte[] {1})));

            var docflow = ApiV1().StatReportService.SendDocflow(Guid.NewGuid(), auo, package, new ExternStatReportDescription {Recipient = "6658"}, "AB01");

            Assert.Equal(dcId, docflow.Id.GuidValue);
            var request = server.Requests.Single(r => r.Path == "/v1/stat/docflows");
            var charset = request.Headers["Content-Type"].Split(new[] {"charset="}, StringSplitOptions.None)[1];
            var body = Encoding.GetEncoding(charset).GetString(request.Body);
            Assert.Equal(charset, XDocument.Parse(body).Declaration.Encoding, StringComparer.OrdinalIgnoreCase);
            Assert.Contains("<filename>Отчёт.xml</filename>", body);
        }

        [Fact]
        public void ApiV1TransactionPostsASignersTypeOnlyWhenItIsSet()
        {
            var dcId = Guid.NewGuid();
            DescribeApiV1();
            var transactions = $"/v1/stat/docflows/{auo.Abonent:N}-{auo.User:N}-{auo.Org:N}-{dcId:N}/transactions";
            server.On("POST", transactions, r => LoopbackServer.Xml("<transaction><id>" + Guid.NewGuid() + "</id><type>urn:transaction:stat-report</type></transaction>"));
            var transaction = new ExternTransaction
                {
                    Type = "urn:transaction:stat-report",
                    Docflow = new ExternUuidInAttribute(dcId),
                    Documents = new[]
                    {
                        new ExternDocument {Type = "urn:document:stat-report", Filename = "report.xml", Signatures =
                        {
                            new ExternSignature {SignerType = ExternSignerEnum.ProviderRepresentative, Link = new Link {HRef = server.Url("uploads/1")}},
                            new ExternSignature {Link = new Link {HRef = server.Url("uploads/2")}}
                        }}
                    }.ToList()
                };

            ApiV1().StatReportService.SendTransaction(auo, dcId, transaction);

            var request = server.Requests.Single(r => r.Path == transactions);
            var signatures = XDocument.Parse(Encoding.GetEncoding(1251).GetString(request.Body)).Descendants("signature").ToList();
            Assert.Equal(new[] {"urn:signer:provider-representative", null}, signatures.Select(s => (string)s.Element("signerType")));
        }

        private void DescribeApiV1()
        {
            server.On("GET", "/api", r => LoopbackServer.Xml(XmlLinks(("uploads", "uploads", false), ("docflows-api-v1", "v1", false))));
            server.On("GET", "/v1", r => LoopbackServer.Xml(XmlLinks(("stat-report", "v1/stat", false))));
            server.On("GET", "/v1/stat", r => LoopbackServer.Xml(XmlLinks(("docflows", "v1/stat/docflows", false),
                ("transactions", "v1/stat/docflows/{docflow-key}/transactions", true),
                ("transaction", "v1/stat/docflows/{docflow-key}/transactions/{transaction-id}", true))));
        }

        private ExternApiService ApiV1() =>
            new ExternApiService(apiKey, connector, new XmlServiceDescriptionRetriever(connector).Get<ExternApiServiceDescription>(new Uri(server.Url("api"))), log);

        [Fact]
        public void CreatesAPrintTaskAndReadsItsStatus()
        {
            var taskId = Guid.NewGuid();
            JObject request = null;
            server.On("POST", "/print/v3/tasks", r =>
            {
                request = JObject.Parse(r.Text);
                return LoopbackServer.Json("{\"taskId\": \"" + taskId + "\", \"status\": \"Executing\", \"progress\": 0}");
            });
            server.On("GET", $"/print/v3/tasks/{taskId}", r => LoopbackServer.Json(
                "{\"taskId\": \"" + taskId + "\", \"status\": \"Success\", \"resultUri\": \"" + server.Url("drive/result.pdf") + "\", \"resultMimeType\": \"application/pdf\"}"));

            var printer = new FSPrinterClientV3(apiKey, connector, new Uri(server.Url("print/v3/tasks/")), new FSPrinterJsonSerializerFactory().Create(), log);
            var created = printer.CreateTask(new PrintRequest {SenderApp = "ReportsSender", ResultType = ResultType.Pdf, Fuf = InputContent.FromDriveUri("drive://fuf/1")});
            var done = printer.GetTask(created.TaskId);

            Assert.Equal(PrintStatus.Executing, created.Status);
            Assert.Equal("Pdf", (string)request["resultType"]);
            Assert.Equal("drive://fuf/1", (string)request["fuf"]["driveUri"]);
            Assert.Equal(PrintStatus.Success, done.Status);
            Assert.Equal(server.Url("drive/result.pdf"), done.ResultUri);
        }

        private byte[] Uploaded(string href)
        {
            Assert.StartsWith(server.Url("contents/"), href);
            return contents[href.Substring(href.LastIndexOf('/') + 1)];
        }

        private string Links(params (string rel, string path)[] links) =>
            "{\"links\": [" + string.Join(",", links.Select(l => "{\"rel\": \"" + l.rel + "\", \"href\": \"" + Href(l.path) + "\"}")) + "]}";

        private string XmlLinks(params (string rel, string path, bool templated)[] links) =>
            "<links>" + string.Concat(links.Select(l => "<link rel=\"" + l.rel + "\" href=\"" + Href(l.path) + "\"" + (l.templated ? " templated=\"true\"" : "") + "/>")) + "</links>";

        private string Href(string path) => server.Root + path;

        private static string NewsBlock(Guid dcId, string next) =>
            "<news><item><docflow><id>" + dcId + "</id><type>urn:docflow:fns:report534</type></docflow><date>2026-01-02T00:00:00Z</date></item>" +
            (next == null ? "" : "<link rel=\"next-part\" href=\"" + next.Replace("&", "&amp;") + "\"/>") + "</news>";

        public void Dispose() => server.Dispose();
    }
}
