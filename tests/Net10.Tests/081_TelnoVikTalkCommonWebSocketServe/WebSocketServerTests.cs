/*
 * Starts the WebSocketServer over TLS on a free loopback port, using a self-signed certificate and
 * an upper-casing echo callback, then drives it with a ClientWebSocket and a plain HttpClient. The
 * client pins the certificate by hash, retries the connect until the listener answers, exchanges
 * one message and closes. A plain HTTPS GET to the same path is then expected to get 404. The Run
 * task is awaited only after Stop, so any server failure surfaces in the test.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using TelnoVik.Talk.Common.WebSocketServer;
using Xunit;

namespace Tests.TelnoVikTalkCommonWebSocketServe;

public class WebSocketServerTests
{
    [Fact]
    public async Task Client_connects_over_tls_sends_a_request_and_gets_its_response_while_plain_requests_get_404()
    {
        // The certificate is valid from five minutes ago for one hour. It is reloaded from its PFX
        // export so that it carries the private key the TLS listener needs.
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = X509CertificateLoader.LoadPkcs12(
            request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddHours(1)).Export(X509ContentType.Pfx), null);
        // Binding port 0 lets the OS pick a free port. The probe is stopped at once so the server
        // can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        // The callback answers each text message with it upper-cased, until the client closes.
        var server = new WebSocketServer(certificate, port, NullLogger.Instance, async context =>
        {
            // For any path other than /ws, the callback returns false without accepting a socket.
            if (context.Request.Path != "/ws")
                return false;
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            var buffer = new byte[1024];
            while (true)
            {
                var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    return true;
                }
                var answer = Encoding.UTF8.GetString(buffer, 0, received.Count).ToUpperInvariant();
                await socket.SendAsync(Encoding.UTF8.GetBytes(answer), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        });
        var running = server.Run();
        try
        {
            using var client = new ClientWebSocket();
            // Accepts only the certificate created above, matched by its hash string.
            client.Options.RemoteCertificateValidationCallback = (_, cert, _, _) => cert!.GetCertHashString() == certificate.GetCertHashString();
            // Up to 50 failed connects are caught, 100 ms apart; the 51st failure propagates and
            // fails the test.
            for (var attempt = 0;; attempt++)
                try
                {
                    await client.ConnectAsync(new Uri($"wss://127.0.0.1:{port}/ws"), CancellationToken.None);
                    break;
                }
                catch (WebSocketException) when (attempt < 50)
                {
                    await Task.Delay(100); // Kestrel starts in the background
                }

            // The echo turns {"a":"ping"} into {"A":"PING"}. WaitAsync caps the wait for the reply
            // at 10 seconds.
            await client.SendAsync(Encoding.UTF8.GetBytes("{\"a\":\"ping\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
            var buffer = new byte[1024];
            var received = await client.ReceiveAsync(buffer, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal("{\"A\":\"PING\"}", Encoding.UTF8.GetString(buffer, 0, received.Count));
            await client.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);

            using var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true };
            using var http = new HttpClient(handler);
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync($"https://127.0.0.1:{port}/ws")).StatusCode);
        }
        finally
        {
            await server.Stop();
            await running;
        }
    }
}
