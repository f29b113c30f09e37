/*
 * Runs the SIP gateway's own host builder in-process against a TalkPlatform on OS-chosen ports,
 * then checks the gateway's HTTP API and two calls from a SipPhone. The Gateway fixture starts the
 * platform first, points the gateway's Talk client at the platform's URL, and waits for /ping
 * before any test runs. All tests in the class share that one gateway and platform. Each request
 * the gateway sends to the platform is read through TalkRequest.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Hosting;
using TalkPlatformServer;
using Tests.TelnoVikTalkSipCommon;
using Xunit;

namespace Tests.TelnoVikTalkSipGateway;

/// <summary>
/// The SIP gateway started as its Program builds it (Backyard modules, SIP server, WebRTC server, HTTP API of 008),
/// on loopback ports, with the Talk platform stand-in (its API and media connector) and a phone on loopback UDP.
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
        // Without the X-API-Key header, /stat answers 403; the Stat helper adds the key.
        Assert.Equal(HttpStatusCode.Forbidden, (await http.GetAsync($"{_gateway.ApiUrl}/stat")).StatusCode);

        var stat = await _gateway.Stat(http);
        Assert.True(stat.GetProperty("threadPoolState").GetProperty("minWorkerThreads").GetInt32() > 0);
    }

    [Fact]
    public async Task Call_to_a_known_number_is_connected_to_the_talk_media_and_ends_on_bye()
    {
        using var phone = new SipPhone();
        await phone.Invite(_gateway.SipPort, "4200");

        var ok = await phone.FinalResponse();
        Assert.StartsWith("SIP/2.0 200", ok);
        Assert.Contains("c=IN IP4 127.0.0.1", ok);
        // TalkRequest returns requests in arrival order, so validate must come before connect.
        Assert.Contains("POST /api/dial/incoming/validate", await _gateway.TalkRequest());
        Assert.Contains("POST /api/dial/incoming/connect", await _gateway.TalkRequest());
        using var http = Gateway.Client();
        // Single() expects exactly one live session. Its sessionId is the key of the matching
        // connector on the platform.
        var session = (await _gateway.Stat(http)).GetProperty("sipSessions").EnumerateArray().Single();
        Assert.Equal("4200", session.GetProperty("sipNumber").GetString());
        var connector = _gateway.Platform.Connectors[session.GetProperty("sessionId").GetString()!];
        Assert.Equal("room-4200", connector.RoomName);

        // The phone's audio reaches the Talk side and the Talk side's audio reaches the phone.
        await Poll.Until(() => connector.Media?.PacketsReceived > 0 && phone.RtpReceived > 0);

        // Once BYE is answered, the connector must end within 10 seconds, and /stat is polled
        // until the session list is empty.
        Assert.StartsWith("SIP/2.0 200", await phone.Bye());
        await connector.Ended.WaitAsync(TimeSpan.FromSeconds(10));
        await Poll.Until(async () => (await _gateway.Stat(http)).GetProperty("sipSessions").GetArrayLength() == 0);
    }

    [Fact]
    public async Task Call_to_an_unknown_number_is_refused_by_talk_and_ends_487()
    {
        using var phone = new SipPhone();
        await phone.Invite(_gateway.SipPort, "4999");

        // The platform refuses 4999 at validation, and the phone's final answer is 487.
        Assert.StartsWith("SIP/2.0 487", await phone.FinalResponse());
        Assert.Contains("POST /api/dial/incoming/validate", await _gateway.TalkRequest());
    }

    public sealed class Gateway : IAsyncLifetime
    {
        private const string ApiKey = "test-internal-key";
        private IHost _host = null!;

        public int SipPort { get; } = Ports.Free();
        public string ApiUrl { get; private set; } = null!;
        public TalkPlatform Platform { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            // Port 0 for both platform ports lets the OS choose; the resulting TalkApiUrl is the
            // address the gateway is given.
            Platform = await TalkPlatform.StartAsync("--TalkPlatform:HttpPort=0", "--TalkPlatform:ConferencePort=0", "--Logging:LogLevel:Default=Warning");

            var apiPort = Ports.Free();
            ApiUrl = $"https://127.0.0.1:{apiPort}";
            var certificate = CertificateShippedWithTheGateway();
            // The HTTP API builds its own host from the process settings; the key it checks comes from there.
            Environment.SetEnvironmentVariable("TalkClient__TalkInternalApiKey", ApiKey);
            string[] args =
            [
                $"--SipGateway:SipPort={SipPort}", $"--SipGateway:SecureSipPort={Ports.Free()}", $"--SipGateway:WebSocketPort={Ports.Free()}",
                $"--SipGateway:CertificateName={certificate}", "--SipGateway:CertificatePassword=sipgateway",
                $"--HttpApi:HttpsPort={apiPort}", $"--TalkClient:TalkUrl={Platform.TalkApiUrl}", $"--TalkClient:TalkInternalApiKey={ApiKey}",
                "--Telemetry:ServiceName=sip-gateway-tests", "--Interface:UseSameRtpInterfaceAsSip=true", "--SipGateway:SipHostName=localhost",
            ];
            // The gateway is built through its own Program.CreateHostBuilder with the settings
            // above, so the test runs the same composition as the service.
            _host = global::TelnoVik.Talk.SipGateway.Program.CreateHostBuilder(args).Build();
            await _host.StartAsync();

            using var http = Client();
            // Up to 50 pings, 200 ms apart, wait for the HTTPS API to listen. Any HTTP answer ends
            // the wait. If every try fails, the method returns without throwing, and the tests'
            // own requests fail instead.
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

        /// <summary>
        /// Each client accepts any server certificate and gives up on a request after 10 seconds.
        /// </summary>
        public static HttpClient Client() =>
            new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true }) { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// Each call consumes the next request recorded by the platform, and fails after 10 seconds
        /// if none arrives.
        /// </summary>
        public async Task<string> TalkRequest() => await Platform.Requests.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10));

        /// <summary>
        /// The gateway is stopped and disposed before the platform it calls is disposed.
        /// </summary>
        public async Task DisposeAsync()
        {
            await _host.StopAsync();
            _host.Dispose();
            await Platform.DisposeAsync();
        }

        /// <summary>
        /// Walks up from the test output directory to the first ancestor holding
        /// 084_TelnoVikTalkSipGateway/Certificate/sipgateway.pfx and returns that path.
        /// </summary>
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
