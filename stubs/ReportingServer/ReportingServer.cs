// Plain stand-in for the reporting service of the desktop program (the KELite API of part 098, the sign-in service and the
// KE API docflows API of part 096, the update server and the metrics' /events), on loopback. It answers the routes those
// clients call for the program's jobs from its settings (reportingserver.json: accounts with their organizations and the
// certificates they sign in with, opportunities, versions) and keeps what it is sent: organizations, docflows and their
// transactions, uploaded contents, metric events (GET /received lists them). Its licence answer always refuses.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReportingServer
{
    public sealed class ReportingServer : IDisposable
    {
        /// <summary>The docflow kinds of the docflows API (its regulators' rels), the KELite API's name of each, and its first transaction.</summary>
        private static readonly Dictionary<string, (string DocflowType, string Transaction)> regulators = new Dictionary<string, (string, string)>
            {
                {"fns", ("fns534-report", "urn:transaction:report")},
                {"ion", ("fns534-ion", "urn:transaction:request")},
                {"pfr", ("pfr-report", "urn:transaction:report")},
                {"sfr", ("sfr-report", "urn:transaction:report")},
                {"fss", ("fss-report", "urn:transaction:report")},
                {"stat", ("stat-report", "urn:transaction:report")},
                {"fns534-submission", ("fns534-submission", "urn:transaction:submission")},
                {"letter", ("letter", "urn:transaction:letter")}
            };

        private static readonly string[] licenceKeys = {"KELiteLicence", "KELiteLicencedFeatures"};

        private readonly JObject settings;
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly List<(string Method, Regex Path, Func<Request, Response> Answer)> routes = new List<(string, Regex, Func<Request, Response>)>();
        private readonly ConcurrentDictionary<string, (byte[] Key, string Thumbprint)> signIns = new ConcurrentDictionary<string, (byte[], string)>();
        private readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
        private readonly object sync = new object();
        private readonly List<string> requests = new List<string>();

        /// <summary>Listens on 127.0.0.1 at the port (none: the settings' port; 0: a free one).</summary>
        public ReportingServer(JObject settings, int? port = null)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
#if NETCOREAPP
            // The tax service's files are in windows-1251.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
#endif
            foreach (var name in new[] {"accounts", "versions", "docflows"})
                if (!(settings[name] is JArray))
                    settings[name] = new JArray();
            if (!(settings["opportunities"] is JObject))
                settings["opportunities"] = new JObject();
            var listenPort = port ?? (int?)settings["port"] ?? 0;
            if (listenPort == 0)
                listenPort = FreePort();
            Root = new Uri($"http://127.0.0.1:{listenPort}/");
            DescribeRoutes();
            listener.Prefixes.Add(Root.ToString());
            listener.Start();
            thread = new Thread(Serve) {IsBackground = true, Name = "ReportingServer"};
            thread.Start();
        }

        public Uri Root { get; }

        /// <summary>The settings it answers from; a change is answered from at once.</summary>
        public JObject Settings => settings;

        /// <summary>Every request it got ("METHOD path"), in order.</summary>
        public IList<string> Requests
        {
            get
            {
                lock (requests)
                    return requests.ToList();
            }
        }

        /// <summary>What the server was sent: "events", "docflows", "organizations", "contents", "webeditor", "printTasks", "checkTasks" (each an array).</summary>
        public JObject Received { get; } = new JObject {["events"] = new JArray(), ["docflows"] = new JArray(), ["organizations"] = new JArray(), ["contents"] = new JArray(), ["webeditor"] = new JArray(), ["printTasks"] = new JArray(), ["checkTasks"] = new JArray()};

        public void Dispose()
        {
            listener.Close();
        }

        public static string AccountKey(JToken account) =>
            $"{(Guid)account["portalUserId"]:N}-{(Guid)account["abonentId"]:N}-{(Guid)account["userId"]:N}";

        private void DescribeRoutes()
        {
            // The KELite API's hypermedia: root -> v1 -> controllers / external-services -> links (URI templates).
            On("GET", "", r => Links(("v1", "v1")));
            On("GET", "v1", r => Links(("controllers", "v1/controllers"), ("external-services", "v1/external-services")));
            On("GET", "v1/controllers", r => Links(new[] {"accounts", "organizations", "certificates", "opportunities", "need-update", "docflows"}
                                                      .Select(c => (c + "-controller", "v1/controllers/" + c)).ToArray()));
            On("GET", "v1/controllers/accounts", r => Links(("get-collection", "v1/accounts"), ("get-account", "v1/accounts/{accountKey}")));
            On("GET", "v1/controllers/organizations", r => Links(("get-organization", "v1/accounts/{accountKey}/organizations/{organizationId}"),
                                                                   ("get-organizations-collection", "v1/accounts/{accountKey}/organizations"),
                                                                   ("post-organization", "v1/accounts/{accountKey}/organizations"),
                                                                   ("patch-organization", "v1/accounts/{accountKey}/organizations/{organizationId}")));
            On("GET", "v1/controllers/certificates", r => Links(("get-certificates", "v1/accounts/{accountKey}/certificates")));
            On("GET", "v1/controllers/opportunities", r => Links(("get-collection", "v1/accounts/{accountKey}/opportunities")));
            On("GET", "v1/controllers/need-update", r => Links(("get-need-update-flag", "v1/need-update/{version}")));
            On("GET", "v1/controllers/docflows", r => Links(("get-docflows-list", "v1/accounts/{accountKey}/docflows/{docflowType}"),
                                                              ("get-docflow", "v1/accounts/{accountKey}/organizations/{organizationId}/docflows/{docflowType}/{docflowId}")));
            On("GET", "v1/external-services", r => Links(("auth", "auth"), ("dc-api-v2", "api"), ("rich-reporting", ""), ("kelite-webeditor", "webeditor"),
                                                         ("warrant-web-editor", "warrants"), ("print-service", "print")));

            // The sign-in service: the key is sent encrypted for the certificate; who decrypts it gets a session id.
            On("POST", "auth/authenticate-by-cert", AuthenticateByCertificate);
            On("POST", "auth/approve/(?<id>[^/]+)", Approve);

            // The KELite API.
            On("GET", "v1/accounts", r => SignedIn(r, () => Json(new JObject {["accounts"] = new JArray(AccountsOf(r).Select(ToAccountDto))})));
            On("GET", "v1/accounts/(?<account>[^/]+)", r => WithAccount(r, account => Json(ToAccountDto(account))));
            On("GET", "v1/accounts/(?<account>[^/]+)/organizations", r => WithAccount(r, account => Json(new JArray(Organizations(account).Where(o =>
                Matches(o["inn"], r.Query["inn"]) && Matches(o["kpp"], r.Query["kpp"]))))));
            On("GET", "v1/accounts/(?<account>[^/]+)/organizations/(?<organization>[^/]+)", r => WithAccount(r, account =>
                FindOrganization(account, r.Groups["organization"]) is JObject organization ? Json(organization) : Text(404, "no organization")));
            On("POST", "v1/accounts/(?<account>[^/]+)/organizations", r => WithAccount(r, account => CreateOrganization(account, JObject.Parse(r.Text))));
            On("PATCH", "v1/accounts/(?<account>[^/]+)/organizations/(?<organization>[^/]+)", r => WithAccount(r, account =>
                ChangeOrganization(account, r.Groups["organization"], JObject.Parse(r.Text))));
            On("GET", "v1/accounts/(?<account>[^/]+)/certificates", r => WithAccount(r, account =>
                Json(new JObject {["certificates"] = account["certificates"] ?? new JArray()})));
            On("GET", "v1/accounts/(?<account>[^/]+)/opportunities", r => WithAccount(r, account => Json(new JObject {["opportunities"] = Opportunities()})));
            On("GET", "v1/need-update/(?<version>[^/]+)", r => Json(new JObject
                {["flag"] = Version.Parse(Uri.UnescapeDataString(r.Groups["version"])) < Version.Parse((string)settings["minimalVersion"] ?? "0.0")}));
            On("GET", "v1/accounts/(?<account>[^/]+)/docflows/(?<type>[^/]+)", r => WithAccount(r, account => DocflowsList(account, r)));
            On("GET", "v1/accounts/(?<account>[^/]+)/organizations/(?<organization>[^/]+)/docflows/(?<type>[^/]+)/(?<id>[^/]+)", r => WithAccount(r, account =>
                FindDocflow(Guid.Parse(r.Groups["id"])) is JObject docflow ? Json(ToDocflowDto(docflow)) : Text(404, "no docflow")));

            // The update server and the metrics.
            On("GET", "updates/versions", r => Json(settings["versions"]));
            On("POST", "events", r => Keep("events", JArray.Parse(r.Text).Children(), new JObject()));

            // The docflows API, version 2: contents, then docflows and their transactions of each regulator.
            On("GET", "api", r => Links(("contents", "api/contents"), ("docflows-v2", "api/v2"), ("auth", "auth")));
            On("GET", "api/v2", r => Links(regulators.Keys.SelectMany(rel => new[]
                {
                    (rel, $"api/v2/{rel}/docflows"),
                    (rel + "-transactions", $"api/v2/{rel}/docflows/{{docflow_key}}/transactions"),
                    (rel + "-transaction", $"api/v2/{rel}/docflows/{{docflow_key}}/transactions/{{transaction_id}}"),
                    (rel + "-check-tasks", $"api/v2/{rel}/check-tasks"),
                    (rel + "-check-task", $"api/v2/{rel}/check-tasks/{{task_id}}")
                }).ToArray()));
            On("POST", "api/contents", r => Upload(Guid.NewGuid().ToString("N"), r));
            On("PUT", "api/contents/(?<id>[^/]+)", r => Upload(r.Groups["id"], r));
            On("GET", "api/contents/(?<id>[^/]+)", Download);
            On("POST", "api/v2/(?<rel>[^/]+)/check-tasks", Check);
            On("GET", "api/v2/(?<rel>[^/]+)/check-tasks/(?<id>[^/]+)", r =>
                Received["checkTasks"].FirstOrDefault(t => (Guid)t["id"] == Guid.Parse(r.Groups["id"])) is JObject task ? Json(task) : Text(404, "no check task"));
            On("POST", "api/v2/(?<rel>[^/]+)/docflows", SendDocflow);
            On("GET", "api/v2/(?<rel>[^/]+)/docflows/(?<key>[^/]+)", r =>
                FindDocflow(DocflowId(r.Groups["key"])) is JObject docflow ? Json(docflow) : Text(404, "no docflow"));
            On("POST", "api/v2/(?<rel>[^/]+)/docflows/(?<key>[^/]+)/transactions", SendTransaction);
            On("GET", "api/v2/(?<rel>[^/]+)/docflows/(?<key>[^/]+)/transactions/(?<id>[^/]+)", r =>
                FindDocflow(DocflowId(r.Groups["key"]))?["transactions"]?.FirstOrDefault(t => (Guid)t["id"] == Guid.Parse(r.Groups["id"])) is JObject transaction
                    ? Json(transaction)
                    : Text(404, "no transaction"));

            // The KELite web editor: a document handed to it gets its page.
            On("POST", "webeditor/documents", r => SignedIn(r, () =>
            {
                var id = Guid.NewGuid();
                var document = JObject.Parse(r.Text);
                document["id"] = id;
                Keep("webeditor", new[] {document}, null);
                return Json(new JObject {["id"] = id, ["editorUri"] = Url("webeditor/documents/" + id.ToString("N"))});
            }));

            // The print service: a document's printed form, a PDF naming the file it was made of (a plain stand-in of the renderer).
            On("POST", "print", Print);
            On("GET", "print/(?<id>[^/]+)", r =>
                Received["printTasks"].FirstOrDefault(t => (Guid)t["taskId"] == Guid.Parse(r.Groups["id"])) is JObject task ? Json(task) : Text(404, "no print task"));

            On("GET", "received", r => Json(Received));
        }

        private Response AuthenticateByCertificate(Request request)
        {
            X509Certificate2 certificate;
            try
            {
                certificate = new X509Certificate2(request.Body);
            }
            catch (CryptographicException e)
            {
                return Json(new JObject {["Code"] = 203, ["Message"] = e.Message}, 406);
            }
            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(key);
            var envelope = new EnvelopedCms(new ContentInfo(key));
            envelope.Encrypt(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, certificate));
            var id = Guid.NewGuid().ToString("N");
            signIns[id] = (key, certificate.Thumbprint);
            return Json(new JObject
                {
                    ["EncryptedKey"] = Convert.ToBase64String(envelope.Encode()),
                    ["Link"] = new JObject {["Rel"] = "approve", ["Href"] = Url("auth/approve/" + id)}
                });
        }

        private Response Approve(Request request)
        {
            if (!signIns.TryRemove(request.Groups["id"], out var signIn))
                return Json(new JObject {["Code"] = 302}, 403);
            if (!signIn.Key.SequenceEqual(request.Body))
                return Json(new JObject {["Code"] = 305}, 403);
            var sid = Guid.NewGuid().ToString("N");
            sessions[sid] = signIn.Thumbprint;
            return Json(new JObject {["Sid"] = sid});
        }

        /// <summary>The thumbprint of the certificate the request's session id was given for; null without one.</summary>
        private string SignedInThumbprint(Request request)
        {
            var authorization = request.Headers["Authorization"] ?? "";
            const string scheme = "auth.sid ";
            return authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) && sessions.TryGetValue(authorization.Substring(scheme.Length).Trim(), out var thumbprint)
                ? thumbprint
                : null;
        }

        private IEnumerable<JObject> AccountsOf(Request request)
        {
            var thumbprint = SignedInThumbprint(request);
            lock (sync)
                return settings["accounts"].OfType<JObject>()
                                           .Where(account => (account["signInCertificates"] ?? new JArray()).Any(t => string.Equals((string)t, thumbprint, StringComparison.OrdinalIgnoreCase)))
                                           .ToList();
        }

        /// <summary>Answers a request with a session id; 401 (asking for one) without.</summary>
        private Response SignedIn(Request request, Func<Response> answer)
        {
            if (SignedInThumbprint(request) != null)
                return answer();
            var refused = Text(401, "sign in first");
            refused.Headers["WWW-Authenticate"] = "auth.sid";
            return refused;
        }

        /// <summary>Answers for the account of the path: signed in with one of its certificates; 401 without a session, 403 for another's.</summary>
        private Response WithAccount(Request request, Func<JObject, Response> answer) => SignedIn(request, () =>
        {
            JObject account;
            lock (sync)
                account = settings["accounts"].OfType<JObject>().FirstOrDefault(a => AccountKey(a) == request.Groups["account"]);
            if (account == null)
                return Text(404, "no account " + request.Groups["account"]);
            if (!AccountsOf(request).Contains(account))
                return Text(403, "the certificate does not sign in to " + request.Groups["account"]);
            lock (sync)
                return answer(account);
        });

        private static JObject ToAccountDto(JObject account) => new JObject
            {
                ["portalUserId"] = account["portalUserId"],
                ["abonentId"] = account["abonentId"],
                ["userId"] = account["userId"],
                ["groupName"] = account["groupName"],
                ["organizations"] = account["organizations"] ?? new JArray()
            };

        private static IEnumerable<JObject> Organizations(JObject account) => (account["organizations"] ?? new JArray()).OfType<JObject>();

        private static JObject FindOrganization(JObject account, string id) =>
            Organizations(account).FirstOrDefault(o => Guid.TryParse(id, out var guid) && (Guid)o["id"] == guid);

        private static bool Matches(JToken value, string wanted) => string.IsNullOrEmpty(wanted) || string.Equals((string)value, wanted, StringComparison.OrdinalIgnoreCase);

        private Response CreateOrganization(JObject account, JObject organization)
        {
            organization["id"] = Guid.NewGuid();
            organization["isMainOrg"] = false;
            if (!(account["organizations"] is JArray organizations))
                account["organizations"] = organizations = new JArray();
            organizations.Add(organization);
            Keep("organizations", new[] {new JObject {["account"] = AccountKey(account), ["created"] = organization.DeepClone()}}, null);
            return Json(organization);
        }

        /// <summary>The requisites the request sets replace the organization's; which one is the head organization stays.</summary>
        private Response ChangeOrganization(JObject account, string id, JObject change)
        {
            var organization = FindOrganization(account, id);
            if (organization == null)
                return Text(404, "no organization " + id);
            foreach (var property in change.Properties().Where(p => p.Value.Type != JTokenType.Null && p.Name != "id" && p.Name != "isMainOrg"))
                organization[property.Name] = property.Value.DeepClone();
            Keep("organizations", new[] {new JObject {["account"] = AccountKey(account), ["changed"] = change}}, null);
            return new Response(200, "application/json", new byte[0]);
        }

        /// <summary>The settings' opportunities; the licence is always refused.</summary>
        private JObject Opportunities()
        {
            var opportunities = (JObject)settings["opportunities"].DeepClone();
            foreach (var key in licenceKeys)
                opportunities.Remove(key);
            opportunities["KELiteLicence"] = "refused";
            return opportunities;
        }

        private Response Upload(string id, Request request)
        {
            var range = Regex.Match(request.Headers["Content-Range"] ?? "", @"bytes (\d+)-(\d+)/(\d+)");
            lock (sync)
            {
                var contents = (JArray)Received["contents"];
                var content = contents.OfType<JObject>().FirstOrDefault(c => (string)c["id"] == id);
                if (content == null)
                    contents.Add(content = new JObject {["id"] = id, ["gzip"] = request.Headers["Content-Encoding"] == "gzip", ["data"] = new byte[0]});
                var data = (byte[])content["data"];
                var offset = range.Success ? long.Parse(range.Groups[1].Value) : 0;
                var total = range.Success ? long.Parse(range.Groups[3].Value) : request.Body.Length;
                if (data.Length < total)
                    Array.Resize(ref data, (int)total);
                Array.Copy(request.Body, 0, data, offset, request.Body.Length);
                content["data"] = data;
            }
            var created = new Response(201, "application/json", Encoding.UTF8.GetBytes("{}"));
            created.Headers["Location"] = "/api/contents/" + id;
            return created;
        }

        private Response Download(Request request)
        {
            var data = ContentOf(request.Groups["id"]);
            return data == null ? Text(404, "no content " + request.Groups["id"]) : new Response(200, "application/octet-stream", data);
        }

        /// <summary>The content kept under the id, unpacked; null when there is none.</summary>
        private byte[] ContentOf(string id)
        {
            JObject content;
            lock (sync)
                content = Received["contents"].OfType<JObject>().FirstOrDefault(c => (string)c["id"] == id);
            if (content == null)
                return null;
            var data = (byte[])content["data"];
            if ((bool)content["gzip"])
                using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var plain = new MemoryStream())
                {
                    gzip.CopyTo(plain);
                    data = plain.ToArray();
                }
            return data;
        }

        /// <summary>
        /// The operator's check made at once (a plain stand-in of it): each document of XML is checked to be well formed,
        /// its protocol holding an error where it is not; the others pass.
        /// </summary>
        private Response Check(Request request)
        {
            var check = JObject.Parse(request.Text);
            var documents = new JArray((check["documents"] ?? new JArray()).Select(document =>
                {
                    string error = null;
                    if (((string)document["filename"] ?? "").EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        try
                        {
                            using (var reader = System.Xml.XmlReader.Create(new MemoryStream(ContentOf(((string)document["content-link"]?["href"] ?? "").Split('/').Last()) ?? new byte[0])))
                                while (reader.Read())
                                {
                                }
                        }
                        catch (System.Xml.XmlException e)
                        {
                            error = e.Message;
                        }
                    var logs = error == null ? new JArray() : new JArray(new JObject {["level"] = "error", ["message"] = error});
                    return new JObject
                        {
                            ["id"] = document["id"], ["type"] = document["type"], ["filename"] = document["filename"],
                            ["protocols"] = new JArray(new JObject {["type"] = "urn:protocol:format", ["errors"] = logs.Count, ["warnings"] = 0, ["logs"] = logs})
                        };
                }));
            var id = Guid.NewGuid();
            var task = new JObject
                {
                    ["id"] = id, ["state"] = "urn:check:completed", ["docflow-type"] = check["docflow-type"], ["result"] = new JObject {["documents"] = documents},
                    ["links"] = new JArray(new JObject {["rel"] = "self", ["href"] = Url($"api/v2/{request.Groups["rel"]}/check-tasks/{id:N}")})
                };
            return Keep("checkTasks", new[] {task}, task);
        }

        /// <summary>A print task made at once: the printed form of the file the request carries is kept as a content.</summary>
        private Response Print(Request request)
        {
            var file = JObject.Parse(request.Text)["fuf"];
            if (file?["bytes"] == null)
                return Json(new JObject {["errorCode"] = "InvalidPrintRequest", ["message"] = "no content to print"}, 400);
            var content = Convert.FromBase64String((string)file["bytes"]);
            var contentId = Guid.NewGuid().ToString("N");
            Keep("contents", new[] {new JObject {["id"] = contentId, ["gzip"] = false, ["data"] = Pdf($"{(string)file["fileName"]}: {content.Length} bytes")}}, null);
            var task = new JObject {["taskId"] = Guid.NewGuid(), ["status"] = "Success", ["resultUri"] = Url("api/contents/" + contentId), ["resultMimeType"] = "application/pdf"};
            return Keep("printTasks", new[] {task}, task);
        }

        /// <summary>A one-page PDF with the line of text (its characters beyond ASCII as '?').</summary>
        private static byte[] Pdf(string line)
        {
            var text = Regex.Replace(line, @"[^\x20-\x7E]", "?").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var page = $"BT /F1 12 Tf 72 720 Td ({text}) Tj ET";
            var objects = new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                    $"<< /Length {page.Length} >>\nstream\n{page}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
                };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>Keeps the docflow with its documents as its first transaction, named after its kind.</summary>
        private Response SendDocflow(Request request)
        {
            var rel = request.Groups["rel"];
            if (!regulators.TryGetValue(rel, out var kind))
                return Text(404, "no docflows of " + rel);
            var sent = JObject.Parse(request.Text);
            var now = DateTime.UtcNow;
            var docflow = new JObject
                {
                    ["id"] = sent["id"],
                    ["type"] = sent["type"],
                    ["abonent-id"] = sent["abonent-id"],
                    ["user-id"] = sent["user-id"],
                    ["organization-id"] = sent["organization-id"],
                    ["description"] = sent["description"],
                    ["send-date"] = now,
                    ["last-change-date"] = now,
                    ["kelite-type"] = kind.DocflowType,
                    ["transactions"] = new JArray(new JObject
                        {
                            ["id"] = Guid.NewGuid(), ["type"] = kind.Transaction, ["docflow-id"] = sent["id"], ["creation-date"] = now,
                            ["documents"] = sent["documents"] ?? new JArray()
                        })
                };
            Keep("docflows", new[] {docflow}, null);
            return Json(docflow);
        }

        private Response SendTransaction(Request request)
        {
            var transaction = JObject.Parse(request.Text);
            lock (sync)
            {
                var docflow = FindDocflow(DocflowId(request.Groups["key"]));
                if (docflow == null)
                    return Text(404, "no docflow " + request.Groups["key"]);
                transaction["creation-date"] = DateTime.UtcNow;
                ((JArray)docflow["transactions"]).Add(transaction);
                docflow["last-change-date"] = DateTime.UtcNow;
            }
            return Json(transaction);
        }

        /// <summary>The docflow key ends with the docflow's id.</summary>
        private static Guid DocflowId(string docflowKey) => Guid.ParseExact(docflowKey.Split('-').Last(), "N");

        private JObject FindDocflow(Guid id)
        {
            lock (sync)
                return Received["docflows"].Concat(settings["docflows"]).OfType<JObject>().FirstOrDefault(d => (Guid)d["id"] == id);
        }

        /// <summary>The account's docflows of the kind that changed in the period asked (or after the timestamp given), the oldest first.</summary>
        private Response DocflowsList(JObject account, Request request)
        {
            DateTime? Date(string name) => request.Query[name] == null ? (DateTime?)null : DateTime.Parse(request.Query[name], null, System.Globalization.DateTimeStyles.RoundtripKind).ToUniversalTime();
            var from = Date("last-change-date-time-utc-from");
            var to = Date("last-change-date-time-utc-to");
            var timestampFrom = long.TryParse(request.Query["timestamp-from"], out var after) ? after : (long?)null;
            var timestampTo = long.TryParse(request.Query["timestamp-to"], out var upTo) ? upTo : (long?)null;
            var docflows = Received["docflows"].Concat(settings["docflows"]).OfType<JObject>()
                                               .Where(d => (Guid)d["abonent-id"] == (Guid)account["abonentId"] && (string)d["kelite-type"] == request.Groups["type"])
                                               .Select(ToDocflowDto)
                                               .Where(d => (from == null || (DateTime)d["lastChangeDateTimeUTC"] >= from) && (to == null || (DateTime)d["lastChangeDateTimeUTC"] <= to))
                                               .Where(d => (timestampFrom == null || long.Parse((string)d["timestamp"]) > timestampFrom) &&
                                                           (timestampTo == null || long.Parse((string)d["timestamp"]) <= timestampTo))
                                               .OrderBy(d => (DateTime)d["lastChangeDateTimeUTC"])
                                               .ToList();
            var skip = int.TryParse(request.Query["skip"], out var s) ? s : 0;
            var take = int.TryParse(request.Query["take"], out var t) ? t : int.MaxValue;
            return Json(new JObject {["totalCount"] = docflows.Count, ["docflows"] = new JArray(docflows.Skip(skip).Take(take))});
        }

        private static JObject ToDocflowDto(JObject docflow)
        {
            var changed = (DateTime)docflow["last-change-date"];
            return new JObject
                {
                    ["abonentId"] = docflow["abonent-id"], ["userId"] = docflow["user-id"], ["organizationId"] = docflow["organization-id"],
                    ["type"] = docflow["kelite-type"], ["id"] = docflow["id"], ["sendDateTime"] = docflow["send-date"],
                    ["lastChangeDateTimeUTC"] = changed, ["timestamp"] = changed.Ticks.ToString(),
                    ["transactions"] = new JArray(docflow["transactions"].Select(t => new JObject
                        {
                            ["id"] = t["id"], ["type"] = t["type"], ["creationDate"] = t["creation-date"],
                            ["documents"] = new JArray((t["documents"] ?? new JArray()).Select(d => new JObject
                                {
                                    ["id"] = d["id"], ["type"] = d["type"], ["filename"] = d["filename"], ["contentType"] = d["content-type"],
                                    ["contentUri"] = d["content-link"]?["href"]
                                }))
                        }))
                };
        }

        private Response Keep(string kind, IEnumerable<JToken> items, JToken answer)
        {
            lock (sync)
                foreach (var item in items)
                    ((JArray)Received[kind]).Add(item);
            return answer == null ? null : Json(answer);
        }

        private void On(string method, string path, Func<Request, Response> answer) =>
            routes.Add((method, new Regex("^/" + path + "/?$", RegexOptions.IgnoreCase), answer));

        private string Url(string path) => new Uri(Root, path).ToString().TrimEnd('/');

        private Response Links(params (string Rel, string Path)[] links) =>
            Json(new JObject {["links"] = new JArray(links.Select(l => new JObject {["rel"] = l.Rel, ["href"] = l.Path.Contains("{") ? Root + l.Path : Url(l.Path)}))});

        private static Response Json(JToken json, int status = 200) =>
            new Response(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString(Formatting.None)));

        private static Response Text(int status, string text) => new Response(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Response response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                lock (requests)
                    requests.Add(context.Request.HttpMethod + " " + path);
                var route = routes.Select(r => (r.Method, Match: r.Path.Match(path), r.Answer))
                                  .FirstOrDefault(r => r.Method == context.Request.HttpMethod && r.Match.Success);
                response = route.Answer == null
                    ? Text(404, "no route " + context.Request.HttpMethod + " " + path)
                    : route.Answer(new Request(context.Request, route.Match));
            }
            catch (Exception e)
            {
                response = Text(500, e.ToString());
            }
            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                foreach (var header in response.Headers)
                    context.Response.Headers[header.Key] = header.Value;
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private sealed class Request
        {
            public Request(HttpListenerRequest request, Match match)
            {
                Headers = request.Headers;
                Query = request.QueryString;
                Groups = new RouteValues(match);
                using (var memory = new MemoryStream())
                {
                    request.InputStream.CopyTo(memory);
                    Body = memory.ToArray();
                }
            }

            public System.Collections.Specialized.NameValueCollection Headers { get; }
            public System.Collections.Specialized.NameValueCollection Query { get; }
            public RouteValues Groups { get; }
            public byte[] Body { get; }
            public string Text => Encoding.UTF8.GetString(Body);

            /// <summary>The values the route's path took (its named groups), unescaped.</summary>
            public sealed class RouteValues
            {
                private readonly Match match;

                public RouteValues(Match match)
                {
                    this.match = match;
                }

                public string this[string name] => Uri.UnescapeDataString(match.Groups[name].Value);
            }
        }

        private sealed class Response
        {
            public Response(int status, string contentType, byte[] body)
            {
                Status = status;
                ContentType = contentType;
                Body = body;
            }

            public int Status { get; }
            public string ContentType { get; }
            public byte[] Body { get; }
            public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();
        }
    }
}
