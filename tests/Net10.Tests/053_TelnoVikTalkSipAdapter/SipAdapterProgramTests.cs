using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.SipAdapter;
using Xunit;

namespace Tests.TelnoVikTalkSipAdapter;

/// <summary>
/// The SIP adapter started as its Program builds it (SipAdapterServiceHost: Backyard modules, SIP server, api/calls),
/// on loopback ports, with a loopback stand-in for the registration service. The PBX and the phone are UDP sockets here.
/// </summary>
[Collection(Tests.TelnoVikTalkCommonHost.StaticSerilogHosts.Name)]
public class SipAdapterProgramTests : IClassFixture<SipAdapterProgramTests.Adapter>
{
    private readonly Adapter _adapter;

    public SipAdapterProgramTests(Adapter adapter) => _adapter = adapter;

    [Fact]
    public async Task Outgoing_call_needs_the_internal_key_and_with_it_calls_the_pbx()
    {
        using var pbx = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        var pbxPort = ((IPEndPoint)pbx.Client.LocalEndPoint!).Port;
        var body = "{\"roomName\":\"room1\",\"conferenceId\":\"conf1\",\"accessToken\":\"token1\",\"domainUrl\":\"https://127.0.0.1:1\"," +
                   "\"domainId\":\"domain1\",\"talkSipCallId\":\"call-1\",\"toNumber\":\"3001\",\"fromSipContact\":{\"number\":\"1001\"}," +
                   $"\"pbxSettings\":{{\"serverAddress\":\"127.0.0.1:{pbxPort}\",\"domain\":\"127.0.0.1\"}}}}";
        using var http = Adapter.Client();

        var refused = await http.PostAsync($"{_adapter.ApiUrl}/api/calls/outgoing", new StringContent(body, Encoding.UTF8, "application/json"));
        Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);

        var pbxAnswers = AnswerInvite(pbx);
        using var request = new HttpRequestMessage(HttpMethod.Post, $"{_adapter.ApiUrl}/api/calls/outgoing")
        {
            Content = new StringContent(body, Encoding.UTF8, "application/json")
        };
        request.Headers.Add("X-Auth-Token", Adapter.ApiKey);
        var accepted = await http.SendAsync(request);

        Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
        Assert.StartsWith("INVITE sip:3001@127.0.0.1 SIP/2.0", await pbxAnswers);
        Assert.Equal("/api/telephony/calls/sip/call-1/answer", await _adapter.NextRegistrationRequest("/answer"));
    }

    [Fact]
    public async Task Invite_needs_a_token_and_an_unknown_number_is_refused_after_asking_the_registration_service()
    {
        using var phone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        await SendInvite(phone, "no-token", null);
        Assert.StartsWith("SIP/2.0 401", await FinalResponse(phone));

        await SendInvite(phone, "with-token", "user-api-key");
        Assert.StartsWith("SIP/2.0 404", await FinalResponse(phone));
        Assert.Equal("/api/telephony/abonent?innerPhone=2001 user-api-key", await _adapter.NextRegistrationRequest("/abonent"));
    }

    private async Task SendInvite(UdpClient phone, string callId, string? token)
    {
        var phonePort = ((IPEndPoint)phone.Client.LocalEndPoint!).Port;
        var sdp = "v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=phone\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\n" +
                  "m=audio 40000 RTP/AVP 0\r\na=rtpmap:0 PCMU/8000\r\na=sendrecv\r\n";
        var invite = $"INVITE sip:2001@127.0.0.1:{_adapter.SipPort} SIP/2.0\r\n" +
                     $"Via: SIP/2.0/UDP 127.0.0.1:{phonePort};branch=z9hG4bK-{callId};rport\r\n" +
                     $"From: <sip:1001@127.0.0.1:{phonePort}>;tag=phone1\r\n" +
                     $"To: <sip:2001@127.0.0.1:{_adapter.SipPort}>\r\n" +
                     $"Call-ID: {callId}\r\nCSeq: 1 INVITE\r\nMax-Forwards: 70\r\n" +
                     (token == null ? "" : $"X-Auth-Token: {token}\r\n") +
                     $"Contact: <sip:1001@127.0.0.1:{phonePort}>\r\nContent-Type: application/sdp\r\n" +
                     $"Content-Length: {Encoding.UTF8.GetByteCount(sdp)}\r\n\r\n{sdp}";
        await phone.SendAsync(Encoding.UTF8.GetBytes(invite), new IPEndPoint(IPAddress.Loopback, _adapter.SipPort));
    }

    private static async Task<string> FinalResponse(UdpClient phone)
    {
        while (true)
        {
            var message = Encoding.UTF8.GetString((await phone.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(10))).Buffer);
            if (!message.StartsWith("SIP/2.0 1"))
                return message;
        }
    }

    // The PBX: rings and answers the adapter's INVITE; returns the INVITE.
    private static async Task<string> AnswerInvite(UdpClient pbx)
    {
        var received = await pbx.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(10));
        var invite = Encoding.UTF8.GetString(received.Buffer);
        var dialog = invite.Split("\r\n").TakeWhile(line => line.Length > 0)
                           .Where(line => line.StartsWith("Via:") || line.StartsWith("From:") || line.StartsWith("Call-ID:") || line.StartsWith("CSeq:"))
                           .Append(invite.Split("\r\n").First(line => line.StartsWith("To:")) + ";tag=pbx1")
                           .Append($"Contact: <sip:3001@127.0.0.1:{((IPEndPoint)pbx.Client.LocalEndPoint!).Port}>");
        var headers = string.Join("\r\n", dialog);
        var sdp = "v=0\r\no=- 2 2 IN IP4 127.0.0.1\r\ns=pbx\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\n" +
                  "m=audio 40002 RTP/AVP 0\r\na=rtpmap:0 PCMU/8000\r\na=sendrecv\r\n";
        await pbx.SendAsync(Encoding.UTF8.GetBytes($"SIP/2.0 180 Ringing\r\n{headers}\r\nContent-Length: 0\r\n\r\n"), received.RemoteEndPoint);
        await pbx.SendAsync(Encoding.UTF8.GetBytes($"SIP/2.0 200 OK\r\n{headers}\r\nContent-Type: application/sdp\r\n" +
                                                   $"Content-Length: {Encoding.UTF8.GetByteCount(sdp)}\r\n\r\n{sdp}"), received.RemoteEndPoint);
        return invite;
    }

    public sealed class Adapter : IAsyncLifetime
    {
        public const string ApiKey = "test-internal-key";
        private readonly HttpListener _registration = new();
        private readonly System.Threading.Channels.Channel<string> _registrationRequests = System.Threading.Channels.Channel.CreateUnbounded<string>();
        private IHost _host = null!;

        public int SipPort { get; } = FreePort();
        public string ApiUrl { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            var registrationPort = FreePort();
            _registration.Prefixes.Add($"http://127.0.0.1:{registrationPort}/");
            _registration.Start();
            _ = Task.Run(AnswerRegistration);

            var httpsPort = FreePort();
            ApiUrl = $"https://127.0.0.1:{httpsPort}";
            var certificate = Path.Combine(RepositoryRoot(), "053_TelnoVikTalkSipAdapter", "Certificate", "sipadapter.pfx");
            string[] args =
            [
                $"--SipAdapter:SipPort={SipPort}", $"--SipAdapter:SecureSipPort={FreePort()}", $"--SipAdapter:HttpsPort={httpsPort}",
                $"--SipAdapter:CertificateName={certificate}", "--SipAdapter:CertificatePassword=sipadapter", "--SipAdapter:HostName=localhost",
                "--SipAdapter:WaitParticipantsOnJoinTimeoutInSeconds=5", "--SipAdapter:RegistrationIntervalInSeconds=60",
                $"--TalkInternalApiKey={ApiKey}", $"--TalkClient:TalkInternalApiKey={ApiKey}",
                $"--RegistrationServiceClient:Url=http://127.0.0.1:{registrationPort}",
                "--AuditLogService:Host=http://127.0.0.1:9", "--AuditLogService:IndexTemplate=talk-audit",
                "--Telemetry:ServiceName=sip-adapter-tests", "--Telemetry:Prefix=talk.sipadapter", "--Sentry:Dsn=",
            ];
            _host = new SipAdapterServiceHost(args).Build();
            await _host.StartAsync();
        }

        public async Task<string> NextRegistrationRequest(string pathPart)
        {
            while (true)
            {
                var request = await _registrationRequests.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10));
                if (request.Contains(pathPart))
                    return request;
            }
        }

        public static HttpClient Client() =>
            new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true }) { Timeout = TimeSpan.FromSeconds(30) };

        // The registration service stand-in: no number is known, every other call succeeds.
        private async Task AnswerRegistration()
        {
            while (_registration.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _registration.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var path = context.Request.Url!.PathAndQuery;
                _registrationRequests.Writer.TryWrite(path.Contains("/abonent") ? $"{path} {context.Request.Headers["X-Auth-Token"]}" : path);
                var body = path.Contains("/abonent") ? "{\"found\":false}" : path.Contains("/statuses") ? "{\"calls\":[]}" : "{}";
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
            _registration.Close();
        }

        private static int FreePort()
        {
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)udp.Client.LocalEndPoint!).Port;
        }

        private static string RepositoryRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory!.FullName, "053_TelnoVikTalkSipAdapter", "053_TelnoVikTalkSipAdapter.csproj")))
                directory = directory.Parent;
            return directory.FullName;
        }
    }
}
