using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Kontur.Metrika.ApiClient;
using Kontur.Metrika.ApiClient.Serialization;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.KonturMetrikaApiClient
{
    public class ClusterClientCallTests
    {
        public class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public async Task Api_client_sends_its_request_through_the_cluster_client_to_the_service_and_maps_the_answer()
        {
            // Binding port 0 lets the OS pick a free loopback port; the probe is released so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var service = new HttpListener();
            service.Prefixes.Add($"http://127.0.0.1:{port}/");
            service.Start();
            // Serves exactly one request, then returns "method url accept content-type body" for
            // the assertion below.
            var served = Task.Run(async () =>
            {
                var context = await service.GetContextAsync();
                // The request body is read before answering so the summary can include it.
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/json";
                var answer = Encoding.UTF8.GetBytes("{\"id\":42,\"name\":\"pipe\"}");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
                return $"{context.Request.HttpMethod} {context.Request.RawUrl} {context.Request.Headers["Accept"]} {context.Request.ContentType} {body}";
            });

            var log = new SilentLog();
            var cluster = new ClusterClient(log, config =>
            {
                // Base path /api: the relative "v1/items" resolves under it to /api/v1/items, as
                // asserted below.
                config.SetupExternalUrl(new Uri($"http://127.0.0.1:{port}/api"));
                config.SetupUniversalTransport();
            });
            var protocol = ExchangeProtocol.GetDefault(log);
            var client = new ApiClient(cluster, new ApiClientOptions(), protocol, protocol, log);

            var response = await client.SendRequestAsync(ApiRequest.Post(new Uri("v1/items", UriKind.Relative), new Item {Id = 7, Name = "event"}));
            var result = response.DeserializePayloadTo<Item>();

            // The body is the item serialized with camel-case names, and both Accept and
            // Content-Type are JSON.
            Assert.Equal("POST /api/v1/items application/json application/json {\"id\":7,\"name\":\"event\"}", await served);
            Assert.True(result.IsSuccessful);
            Assert.Equal(42, result.Value.Id);
            Assert.Equal("pipe", result.Value.Name);
        }
    }
}
