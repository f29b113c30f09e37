using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Tests.TelnoVikTalkSipGateway;

/// <summary>
/// The SIP gateway started as its Program builds it (Backyard modules, SIP server, WebRTC server, HTTP API of 008),
/// on loopback ports, with a loopback stand-in for the Talk backend it asks about incoming numbers.
/// </summary>
[Collection(Tests.TelnoVikTalkCommonHost.StaticSerilogHosts.Name)]
public class SipGatewayProgramTests : IClassFixture<SipGatewayProgramTests.Gateway>
{
    private readonly Gateway _gateway;

    public SipGatewayProgramTests(Gateway gateway) => _gateway = gateway;

    [Fact]
    public async Task Ping_answers_and_stat_needs_the_internal_api_key()
    {
        using var http = Gateway.Client();
        Assert.Equal(HttpStatusCode.OK, (await http.GetAsync($"{_gateway.ApiUrl}/ping")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await http.GetAsync($"{_gateway.ApiUrl}/stat")).StatusCode);

        var stat = await _gateway.Stat(http);
        Assert.True(stat.GetProperty("threadPoolState").GetProperty("minWorkerThreads").GetInt32() > 0);
    }

    [Fact]
    public async Task Invite_accepted_by_talk_rings_and_shows_as_bridge_session_in_stat()
    {
        using var phone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        var phonePort = ((IPEndPoint)phone.Client.LocalEndPoint!).Port;
        var sdp = "v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=phone\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\n" +
                  "m=audio 40000 RTP/AVP 0\r\na=rtpmap:0 PCMU/8000\r\na=sendrecv\r\n";
        var invite = $"INVITE sip:4200@127.0.0.1:{_gateway.SipPort} SIP/2.0\r\n" +
                     $"Via: SIP/2.0/UDP 127.0.0.1:{phonePort};branch=z9hG4bK-gw-1;rport\r\n" +
                     $"From: <sip:phone@127.0.0.1:{phonePort}>;tag=phone1\r\n" +
                     $"To: <sip:4200@127.0.0.1:{_gateway.SipPort}>\r\n" +
                     "Call-ID: gateway-test-1\r\nCSeq: 1 INVITE\r\nMax-Forwards: 70\r\n" +
                     $"Contact: <sip:phone@127.0.0.1:{phonePort}>\r\nContent-Type: application/sdp\r\n" +
                     $"Content-Length: {Encoding.UTF8.GetByteCount(sdp)}\r\n\r\n{sdp}";
        await phone.SendAsync(Encoding.UTF8.GetBytes(invite), new IPEndPoint(IPAddress.Loopback, _gateway.SipPort));

        Assert.StartsWith("SIP/2.0 100", await Receive(phone));
        Assert.StartsWith("SIP/2.0 180", await Receive(phone));
        Assert.Contains("/api/dial/incoming/validate", await _gateway.TalkRequests.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.Contains("/api/dial/incoming/connect", await _gateway.TalkRequests.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10)));

        using var http = Gateway.Client();
        var session = (await _gateway.Stat(http)).GetProperty("sipSessions").EnumerateArray().Single();
        Assert.Equal("4200", session.GetProperty("sipNumber").GetString());
        Assert.Equal("127.0.0.1", session.GetProperty("remoteAddress").GetString());
    }

    private static async Task<string> Receive(UdpClient client) =>
        Encoding.UTF8.GetString((await client.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(10))).Buffer);

    public sealed class Gateway : IAsyncLifetime
    {
        private const string ApiKey = "test-internal-key";
        private readonly HttpListener _talk = new();
        private IHost _host = null!;

        public int SipPort { get; } = FreePort();
        public string ApiUrl { get; private set; } = null!;
        public System.Threading.Channels.Channel<string> TalkRequests { get; } = System.Threading.Channels.Channel.CreateUnbounded<string>();

        public async Task InitializeAsync()
        {
            var talkPort = FreePort();
            _talk.Prefixes.Add($"http://127.0.0.1:{talkPort}/");
            _talk.Start();
            _ = Task.Run(AnswerTalk);

            var apiPort = FreePort();
            ApiUrl = $"https://127.0.0.1:{apiPort}";
            var certificate = CertificateShippedWithTheGateway();
            // The HTTP API builds its own host from the process settings; the key it checks comes from there.
            Environment.SetEnvironmentVariable("TalkClient__TalkInternalApiKey", ApiKey);
            string[] args =
            [
                $"--SipGateway:SipPort={SipPort}", $"--SipGateway:SecureSipPort={FreePort()}", $"--SipGateway:WebSocketPort={FreePort()}",
                $"--SipGateway:CertificateName={certificate}", "--SipGateway:CertificatePassword=sipgateway",
                $"--HttpApi:HttpsPort={apiPort}", $"--TalkClient:TalkUrl=http://127.0.0.1:{talkPort}", $"--TalkClient:TalkInternalApiKey={ApiKey}",
                "--Telemetry:ServiceName=sip-gateway-tests", "--Interface:UseSameRtpInterfaceAsSip=true",
            ];
            _host = global::TelnoVik.Talk.SipGateway.Program.CreateHostBuilder(args).Build();
            await _host.StartAsync();

            using var http = Client();
            for (var i = 0; i < 50; i++)
            {
                try
                {
                    await http.GetAsync($"{ApiUrl}/ping");
                    return;
                }
                catch (HttpRequestException)
                {
                    await Task.Delay(200);
                }
            }
        }

        public async Task<JsonElement> Stat(HttpClient http)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, $"{ApiUrl}/stat");
            request.Headers.Add("X-API-Key", ApiKey);
            var response = await http.SendAsync(request);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        public static HttpClient Client() =>
            new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true }) { Timeout = TimeSpan.FromSeconds(10) };

        // The Talk backend stand-in: the number exists (room "room-4200") and the connector starts.
        private async Task AnswerTalk()
        {
            while (_talk.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _talk.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var path = context.Request.Url!.AbsolutePath;
                TalkRequests.Writer.TryWrite(path);
                var body = path.EndsWith("/validate") ? "{\"roomName\":\"room-4200\",\"domainId\":\"domain-1\"}" : "{\"isStarted\":true}";
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        public async Task DisposeAsync()
        {
            await _host.StopAsync();
            _host.Dispose();
            _talk.Close();
        }

        private static int FreePort()
        {
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)udp.Client.LocalEndPoint!).Port;
        }

        private static string CertificateShippedWithTheGateway()
        {
            for (var directory = new DirectoryInfo(AppContext.BaseDirectory); ; directory = directory.Parent!)
            {
                var certificate = Path.Combine(directory.FullName, "084_TelnoVikTalkSipGateway", "Certificate", "sipgateway.pfx");
                if (File.Exists(certificate))
                    return certificate;
            }
        }
    }
}
