/*
 * Starts the SIP adapter through SipAdapterServiceHost beside a TalkPlatform server and checks
 * whole calls end to end. The shared Adapter fixture owns both hosts. Tests place outgoing calls
 * over the adapter's HTTPS API and ring its SIP port for incoming ones. They read the platform's
 * request log with NextRegistrationRequest and find the adapter's conference connection by room. A
 * call counts as connected once RTP has flowed both ways.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Hosting;
using TalkPlatformServer;
using TelnoVik.Talk.SipAdapter;
using Tests.TelnoVikTalkSipCommon;
using Xunit;

namespace Tests.TelnoVikTalkSipAdapter;

/// <summary>
/// The SIP adapter started as its Program builds it (SipAdapterServiceHost: Backyard modules, SIP server, api/calls),
/// on loopback ports, with the Talk platform stand-in (registration service, conference server over wss:// and plain RTP);
/// the PBX and the phone are SipPhones on loopback UDP.
/// </summary>
[Collection(Tests.TelnoVikTalkCommonHost.StaticSerilogHosts.Name)]
public class SipAdapterProgramTests : IClassFixture<SipAdapterProgramTests.Adapter>
{
    private readonly Adapter _adapter;

    public SipAdapterProgramTests(Adapter adapter) => _adapter = adapter;

    [Fact]
    public async Task Outgoing_call_needs_the_internal_key_joins_the_conference_and_ends_when_the_peer_hangs_up()
    {
        using var pbx = new SipPhone();
        using var http = Adapter.Client();
        // Without the X-Auth-Token header the outgoing-call endpoint answers 403; CallOut adds the
        // internal key.
        Assert.Equal(HttpStatusCode.Forbidden, (await http.PostAsync($"{_adapter.ApiUrl}/api/calls/outgoing", OutgoingCall("call-1", "conf1", pbx))).StatusCode);

        // The PBX starts waiting for the INVITE before the call is placed, and the awaited task
        // yields the INVITE text.
        var answering = pbx.AnswerInvite();
        var accepted = await _adapter.CallOut(http, OutgoingCall("call-1", "conf1", pbx));

        Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
        Assert.StartsWith("INVITE sip:3001@127.0.0.1 SIP/2.0", await answering);
        // The answer is reported to the platform with the internal key as its token.
        Assert.Equal($"POST /api/telephony/calls/sip/call-1/answer {Adapter.ApiKey}", await _adapter.NextRegistrationRequest("/answer"));
        var conference = await _adapter.Conference("conf1@muc.meet.jitsi");
        await AudioFlowsBothWays(pbx, conference);

        // A BYE from the PBX side has to end the conference session the adapter opened.
        Assert.StartsWith("SIP/2.0 200", await pbx.Bye());
        await conference.Ended.WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Busy_peer_is_answered_with_the_refusal_and_reported_rejected()
    {
        using var pbx = new SipPhone();
        using var http = Adapter.Client();

        // The PBX refuses with 486; the adapter then replies 400 to the HTTP request and reports a
        // reject.
        var refusing = pbx.AnswerInvite("486 Busy Here");
        var refused = await _adapter.CallOut(http, OutgoingCall("call-busy", "conf-busy", pbx));

        await refusing;
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Equal($"POST /api/telephony/calls/sip/call-busy/reject {Adapter.ApiKey}", await _adapter.NextRegistrationRequest("/reject"));
    }

    [Fact]
    public async Task Incoming_call_with_a_token_joins_the_conference_of_the_numbers_room()
    {
        using var phone = new SipPhone();
        await phone.Invite(_adapter.SipPort, "2001", "X-Auth-Token: user-api-key");

        Assert.StartsWith("SIP/2.0 200", await phone.FinalResponse());
        // NextRegistrationRequest drops the entries it skips, so reading /abonent before /incoming
        // also proves that the lookup came first.
        Assert.Equal("GET /api/telephony/abonent?innerPhone=2001 user-api-key", await _adapter.NextRegistrationRequest("/abonent"));
        Assert.StartsWith("POST /api/telephony/calls/sip/incoming", await _adapter.NextRegistrationRequest("/incoming"));
        // The room name comes from the dialled number: 2001 gives room-2001.
        var conference = await _adapter.Conference("room-2001@muc.meet.jitsi");
        await AudioFlowsBothWays(phone, conference);

        Assert.StartsWith("SIP/2.0 200", await phone.Bye());
        await conference.Ended.WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Invite_needs_a_token_and_an_unknown_number_is_refused_after_asking_the_registration_service()
    {
        using var phone = new SipPhone();
        await phone.Invite(_adapter.SipPort, "2999");
        // Without X-Auth-Token the INVITE gets 401. With the header, the unknown number gets 404,
        // and the platform is still asked about it.
        Assert.StartsWith("SIP/2.0 401", await phone.FinalResponse());

        using var caller = new SipPhone();
        await caller.Invite(_adapter.SipPort, "2999", "X-Auth-Token: user-api-key");
        Assert.StartsWith("SIP/2.0 404", await caller.FinalResponse());
        Assert.Equal("GET /api/telephony/abonent?innerPhone=2999 user-api-key", await _adapter.NextRegistrationRequest("/abonent"));
    }

    // The peer's audio reaches the conference, and the conference's audio reaches the peer.
    private static async Task AudioFlowsBothWays(SipPhone peer, ConferenceSession conference)
    {
        // Waiting for session-accept first makes sure media is negotiated before the packet
        // counters are polled.
        await conference.SessionAccept.WaitAsync(TimeSpan.FromSeconds(10));
        await Poll.Until(() => conference.Media.PacketsReceived > 0 && peer.RtpReceived > 0);
    }

    /// <summary>
    /// toNumber 3001 becomes the INVITE request URI, and pbxSettings points the adapter at the test
    /// PBX's port; the interpolated tail doubles its literal braces.
    /// </summary>
    private StringContent OutgoingCall(string callId, string conferenceId, SipPhone pbx) =>
        new("{\"roomName\":\"room1\",\"conferenceId\":\"" + conferenceId + "\",\"accessToken\":\"token1\",\"domainUrl\":\"" + _adapter.Platform.ConferenceUrl + "\"," +
            "\"domainId\":\"domain1\",\"talkSipCallId\":\"" + callId + "\",\"toNumber\":\"3001\",\"fromSipContact\":{\"number\":\"1001\"}," +
            $"\"pbxSettings\":{{\"serverAddress\":\"127.0.0.1:{pbx.SipPort}\",\"domain\":\"127.0.0.1\"}}}}", Encoding.UTF8, "application/json");

    /// <summary>
    /// Class fixture shared by every test here: it starts the platform and the adapter once on free
    /// ports and stops both at the end, the adapter first.
    /// </summary>
    public sealed class Adapter : IAsyncLifetime
    {
        public const string ApiKey = "test-internal-key";
        private IHost _host = null!;

        public int SipPort { get; } = Ports.Free();
        public string ApiUrl { get; private set; } = null!;
        public TalkPlatform Platform { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            // The platform is started first because its TalkApiUrl and ConferenceUrl are needed in
            // the adapter's arguments and in call bodies.
            Platform = await TalkPlatform.StartAsync("--TalkPlatform:HttpPort=0", "--TalkPlatform:ConferencePort=0", "--Logging:LogLevel:Default=Warning");
            var httpsPort = Ports.Free();
            ApiUrl = $"https://127.0.0.1:{httpsPort}";
            var certificate = Path.Combine(RepositoryRoot(), "053_TelnoVikTalkSipAdapter", "Certificate", "sipadapter.pfx");
            // One internal key is set both for the adapter's own API and for its platform client,
            // so ApiKey works in both directions. The audit log host is a loopback address, and
            // Sentry gets an empty DSN.
            string[] args =
            [
                $"--SipAdapter:SipPort={SipPort}", $"--SipAdapter:SecureSipPort={Ports.Free()}", $"--SipAdapter:HttpsPort={httpsPort}",
                $"--SipAdapter:CertificateName={certificate}", "--SipAdapter:CertificatePassword=sipadapter", "--SipAdapter:HostName=localhost",
                "--SipAdapter:WaitParticipantsOnJoinTimeoutInSeconds=10", "--SipAdapter:RegistrationIntervalInSeconds=60",
                $"--TalkInternalApiKey={ApiKey}", $"--TalkClient:TalkInternalApiKey={ApiKey}",
                $"--RegistrationServiceClient:Url={Platform.TalkApiUrl}",
                "--AuditLogService:Host=http://127.0.0.1:9", "--AuditLogService:IndexTemplate=talk-audit",
                "--Telemetry:ServiceName=sip-adapter-tests", "--Telemetry:Prefix=talk.sipadapter", "--Sentry:Dsn=",
            ];
            _host = new SipAdapterServiceHost(args).Build();
            await _host.StartAsync();
        }

        public async Task<HttpResponseMessage> CallOut(HttpClient http, StringContent call)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, $"{ApiUrl}/api/calls/outgoing") { Content = call };
            request.Headers.Add("X-Auth-Token", ApiKey);
            return await http.SendAsync(request);
        }

        /// <summary>
        /// Reads the platform's request log in order, dropping entries without pathPart, and
        /// returns the first match. A single read that waits more than ten seconds throws
        /// TimeoutException. Dropped entries are gone for later calls.
        /// </summary>
        public async Task<string> NextRegistrationRequest(string pathPart)
        {
            while (true)
            {
                var request = await Platform.Requests.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10));
                if (request.Contains(pathPart))
                    return request;
            }
        }

        /// <summary>The conference server's connection that asked the focus for room.</summary>
        public async Task<ConferenceSession> Conference(string room)
        {
            await Poll.Until(() => Platform.Conferences.Any(c => c.Room == room));
            return Platform.Conferences.First(c => c.Room == room);
        }

        public static HttpClient Client() =>
            new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true }) { Timeout = TimeSpan.FromSeconds(30) };

        public async Task DisposeAsync()
        {
            await _host.StopAsync();
            _host.Dispose();
            await Platform.DisposeAsync();
        }

        /// <summary>
        /// Walks up parent directories from AppContext.BaseDirectory until one holds the adapter's
        /// test project file, next to which the certificate folder sits.
        /// </summary>
        private static string RepositoryRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory!.FullName, "053_TelnoVikTalkSipAdapter", "053_TelnoVikTalkSipAdapter.csproj")))
                directory = directory.Parent;
            return directory.FullName;
        }
    }
}
