using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Portal.ApiKeys;
using Portal.Client.External;
using Portal.Common;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.Portal
{
    /// <summary>
    /// The portal client as part 034 builds it (ExternalPortalClient with an API key and a gateway
    /// address): the gateway names each service's address, and the service answers on loopback.
    /// </summary>
    public class PortalClientTests
    {
        /// <summary>
        /// Runs an HttpListener on a free loopback port, with a background loop that serves
        /// requests until the listener is closed.
        /// </summary>
        private class StandIn : IDisposable
        {
            private readonly HttpListener listener = new();
            public readonly List<string> Requests = new();

            public StandIn(Func<HttpListenerRequest, string, (int code, string body)> answer)
            {
                // HttpListener needs a concrete port in its prefix, so a TcpListener on port 0 is
                // started only to learn a free port and is stopped before the prefix is added.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                listener.Start();
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try
                        {
                            // Dispose closes the listener, which makes the pending GetContextAsync
                            // throw and ends this loop.
                            context = await listener.GetContextAsync();
                        }
                        catch (Exception)
                        {
                            return;
                        }

                        var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // The loop thread writes while the test thread reads, so each addition is
                        // locked. With no key header and an empty body, a line ends in a space, as
                        // in "GET /gateway key= ".
                        lock (Requests)
                            Requests.Add($"{context.Request.HttpMethod} {context.Request.RawUrl} key={context.Request.Headers["X-Kontur-Apikey"]} {body}");
                        // Both named addresses point back to this listener, so a resolve call
                        // arrives as /keys/... and a billing call as /billing/...; only the exact
                        // raw URL /gateway is answered here.
                        var (code, text) = context.Request.RawUrl == "/gateway"
                            ? (200, $"{{\"ApiKeyResolver\":\"http://127.0.0.1:{Port}/keys\",\"BillingAccounts\":\"http://127.0.0.1:{Port}/billing\"}}")
                            : answer(context.Request, body);
                        context.Response.StatusCode = code;
                        context.Response.ContentType = "application/json";
                        var bytes = Encoding.UTF8.GetBytes(text);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            public int Port { get; }

            public string Gateway => $"http://127.0.0.1:{Port}/gateway";

            public void Dispose() => listener.Close();
        }

        [Fact]
        public async Task Api_key_is_resolved_through_the_gateway_named_service()
        {
            var clientId = Guid.NewGuid();
            using var standIn = new StandIn((_, _) => (200,
                $"{{\"Status\":0,\"ClientId\":\"{clientId}\",\"ClientName\":\"talk\",\"Claims\":[\"talk.read\"],\"Attributes\":{{\"tier\":\"gold\"}}}}"));
            // The client is given only the gateway address; the service addresses come from the
            // gateway's answer.
            var client = new ExternalPortalClient(new PortalCredentials("service-key"), new SilentLog(), standIn.Gateway);

            var result = await client.ApiKeyClient.ResolveApiKeyAsync(new ResolveKeyRequestV2("user-key") {Claims = new[] {"talk.read"}});

            Assert.True(result.IsSuccessful());
            Assert.Equal(clientId, result.Response.ClientId);
            Assert.Equal("talk", result.Response.ClientName);
            Assert.Contains("talk.read", result.Response.Claims);
            Assert.Equal("gold", result.Response.Attributes["tier"]);
            // Exactly two requests in this order: the gateway read, sent without the service key,
            // then the resolve POST under the /keys prefix with the requested claim in the query
            // and the user key in the body.
            Assert.Equal(new[]
            {
                "GET /gateway key= ",
                "POST /keys/apikeys/v3.0/resolve-key?claim=talk.read key=service-key {\"apiKey\":\"user-key\"}"
            }, standIn.Requests);
        }

        [Fact]
        public async Task Missing_billing_account_answer_is_mapped_to_its_error_status()
        {
            var accountId = Guid.NewGuid();
            // Every non-gateway call gets this 404, whose body carries an error status and a list
            // of messages.
            using var standIn = new StandIn((_, _) => (404, "{\"ErrorStatus\":\"SrvAccountNotFound\",\"ErrorMessages\":[\"no such account\"]}"));
            var client = new ExternalPortalClient(new PortalCredentials("service-key"), new SilentLog(), standIn.Gateway);

            var result = await client.BillingAccount.GetAsync(accountId);

            // A 404 with an error body counts as a service error, not a transport failure, and the
            // result keeps its code, parsed status and messages.
            Assert.Equal(OperationStatus.ServiceError, result.Status);
            Assert.Equal(404, result.ServiceResponseCode);
            Assert.Equal(ErrorStatus.SrvAccountNotFound, result.ServiceErrorStatus);
            Assert.Equal(new[] {"no such account"}, result.ServiceErrorMessages);
            Assert.Contains($"GET /billing/accounts/v3/{accountId} key=service-key ", standIn.Requests);
            // Reading Response on a failed result throws instead of returning null.
            Assert.Throws<PortalClientException>(() => result.Response);
        }
    }
}
