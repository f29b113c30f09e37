using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Configuration;
using TelnoVik.Talk.Sip.Common.Fork;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Sip.Common.Telemetry;
using TelnoVik.Talk.TelemetryMetrics;
using Xunit;

namespace Tests.TelnoVikTalkSipCommon;

/// <summary>
/// The SIP server of the gateway and adapter, answering a phone that talks plain SIP over loopback UDP.
/// </summary>
public class SipServerTests
{
    [Fact]
    public async Task Incoming_call_is_answered_with_sdp_carries_rtp_and_ends_on_bye()
    {
        await using var server = StartServer(new SipDdosProtectionConfiguration(), out var sipPort);
        using var phone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        using var phoneRtp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        var phonePort = ((IPEndPoint)phone.Client.LocalEndPoint!).Port;
        var rtpPort = ((IPEndPoint)phoneRtp.Client.LocalEndPoint!).Port;
        var sdp = $"v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=phone\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\n" +
                  $"m=audio {rtpPort} RTP/AVP 0 101\r\na=rtpmap:0 PCMU/8000\r\na=rtpmap:101 telephone-event/8000\r\na=sendrecv\r\n";
        await Send(phone, sipPort, Request("INVITE", sipPort, phonePort, "1 INVITE", null, "application/sdp", sdp));

        var trying = await Receive(phone);
        var ringing = await Receive(phone);
        var ok = await Receive(phone);
        Assert.StartsWith("SIP/2.0 100", trying);
        Assert.StartsWith("SIP/2.0 180", ringing);
        Assert.StartsWith("SIP/2.0 200", ok);
        var call = await server.Calls.Task;
        Assert.Equal("4200", call.SipNumber);
        Assert.Equal("PCMU", call.SipCodecsInformation.AudioFormat!.Value.FormatName);

        var toTag = HeaderValue(ok, "To").Split("tag=")[1];
        var answer = ok.Substring(ok.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4);
        var serverRtpPort = int.Parse(answer.Split("m=audio ")[1].Split(' ')[0]);
        Assert.Contains("a=rtpmap:0 PCMU/8000", answer);
        await Send(phone, sipPort, Request("ACK", sipPort, phonePort, "1 ACK", toTag, null, null));

        var received = new TaskCompletionSource<byte[]>();
        call.OnRtpPacketReceived += (_, _, packet) => received.TrySetResult(packet.Payload);
        var rtp = new byte[] { 0x80, 0x00, 0x00, 0x01, 0, 0, 0, 160, 0x12, 0x34, 0x56, 0x78, 0xff, 0xfe, 0xfd };
        await phoneRtp.SendAsync(rtp, new IPEndPoint(IPAddress.Loopback, serverRtpPort));
        Assert.Equal(new byte[] { 0xff, 0xfe, 0xfd }, await received.Task.WaitAsync(TimeSpan.FromSeconds(5)));

        // RTP from another host leaves the call's audio going to the phone.
        using var stranger = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0));
        var strangerHeard = new TaskCompletionSource();
        call.OnRtpPacketReceived += (_, _, packet) => { if (packet.Header.SyncSource == 0x5151) strangerHeard.TrySetResult(); };
        await stranger.SendAsync(new byte[] { 0x80, 0x00, 0x00, 0x02, 0, 0, 1, 64, 0, 0, 0x51, 0x51, 0xff }, new IPEndPoint(IPAddress.Loopback, serverRtpPort));
        await strangerHeard.Task.WaitAsync(TimeSpan.FromSeconds(5));
        await call.SendAudio(160, new byte[160]);
        Assert.Equal(172, (await phoneRtp.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5))).Buffer.Length);

        var hungUp = new TaskCompletionSource();
        call.OnHangup += () => { hungUp.TrySetResult(); return Task.CompletedTask; };
        await Send(phone, sipPort, Request("BYE", sipPort, phonePort, "2 BYE", toTag, null, null));
        Assert.StartsWith("SIP/2.0 200", await Receive(phone));
        await hungUp.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.False(call.IsCallActive);
    }

    [Fact]
    public async Task Invite_with_expires_zero_is_refused_and_out_of_dialog_bye_gets_481()
    {
        await using var server = StartServer(new SipDdosProtectionConfiguration(), out var sipPort);
        using var phone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        var phonePort = ((IPEndPoint)phone.Client.LocalEndPoint!).Port;

        await Send(phone, sipPort, Request("INVITE", sipPort, phonePort, "1 INVITE", null, null, null, "Expires: 0"));
        Assert.StartsWith("SIP/2.0 408", await Receive(phone));
        Assert.False(server.Calls.Task.IsCompleted);

        await Send(phone, sipPort, Request("BYE", sipPort, phonePort, "2 BYE", null, null, null));
        Assert.StartsWith("SIP/2.0 481", await Receive(phone));
    }

    [Fact]
    public async Task Address_over_the_request_limit_gets_no_more_answers()
    {
        var ddos = new SipDdosProtectionConfiguration
        {
            DdosProtectionIsEnabled = true, MaxRequestForBan = 2, DdosBlackListPeriodInMinutes = 10, EnsurePeriodInMinutes = 10
        };
        await using var server = StartServer(ddos, out var sipPort);
        using var phone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        var phonePort = ((IPEndPoint)phone.Client.LocalEndPoint!).Port;

        for (var i = 1; i <= 2; i++)
        {
            await Send(phone, sipPort, Request("OPTIONS", sipPort, phonePort, $"{i} OPTIONS", null, null, null));
            Assert.StartsWith("SIP/2.0 200", await Receive(phone));
        }

        await Send(phone, sipPort, Request("OPTIONS", sipPort, phonePort, "3 OPTIONS", null, null, null));
        await Assert.ThrowsAsync<TimeoutException>(() => Receive(phone, TimeSpan.FromMilliseconds(700)));
    }

    private static TestSipServer StartServer(SipDdosProtectionConfiguration ddos, out int sipPort)
    {
        sipPort = Ports.Free();
        var configuration = new SipConfiguration { SipPort = sipPort, SecureSipPort = Ports.Free() };
        var telemetry = new SipTelemetryService(new NoMetrics(), new TestMeterFactory());
        var protection = new DdosProtection(NullLogger<DdosProtection>.Instance, telemetry, ddos);
        var server = new TestSipServer(configuration, new SelfSignedCertificate(), telemetry, protection);
        Assert.True(server.Start().Result);
        return server;
    }

    private static string Request(string method, int sipPort, int phonePort, string cseq, string? toTag, string? contentType, string? body, string? extraHeader = null)
    {
        var sb = new StringBuilder();
        sb.Append($"{method} sip:4200@127.0.0.1:{sipPort};pin=12 SIP/2.0\r\n");
        sb.Append($"Via: SIP/2.0/UDP 127.0.0.1:{phonePort};branch=z9hG4bK{Guid.NewGuid():N};rport\r\n");
        sb.Append($"From: \"Room phone\" <sip:100@127.0.0.1:{phonePort}>;tag=phone1\r\n");
        sb.Append($"To: <sip:4200@127.0.0.1:{sipPort}>{(toTag != null ? ";tag=" + toTag : "")}\r\n");
        sb.Append("Call-ID: call-1@127.0.0.1\r\n");
        sb.Append($"CSeq: {cseq}\r\n");
        sb.Append($"Contact: <sip:100@127.0.0.1:{phonePort}>\r\n");
        sb.Append("Max-Forwards: 70\r\n");
        if (extraHeader != null) sb.Append(extraHeader).Append("\r\n");
        if (contentType != null) sb.Append($"Content-Type: {contentType}\r\n");
        sb.Append($"Content-Length: {Encoding.UTF8.GetByteCount(body ?? "")}\r\n\r\n{body}");
        return sb.ToString();
    }

    private static string HeaderValue(string message, string name) =>
        message.Split("\r\n").First(l => l.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase)).Substring(name.Length + 1).Trim();

    private static Task Send(UdpClient client, int port, string message) =>
        client.SendAsync(Encoding.UTF8.GetBytes(message), new IPEndPoint(IPAddress.Loopback, port)).AsTask();

    private static async Task<string> Receive(UdpClient client, TimeSpan? timeout = null)
    {
        var result = await client.ReceiveAsync().WaitAsync(timeout ?? TimeSpan.FromSeconds(5));
        return Encoding.UTF8.GetString(result.Buffer);
    }

    private class TestSipServer : SipServerBase<SipConfiguration>
    {
        public TestSipServer(SipConfiguration configuration, ICertificateResolver certificateResolver, SipTelemetryService telemetry, DdosProtection protection)
            : base(configuration, certificateResolver, telemetry, protection, new TelemetryInstrumentation("sip-tests"), NullLogger<SipServerBase<SipConfiguration>>.Instance)
        {
        }

        public TaskCompletionSource<IncomingSipCall> Calls { get; } = new();

        // As the gateway's server does: the call is taken, rung and answered with media on loopback.
        protected override async Task<SipCallResult?> IncomingCallProcessor(TalkSIPUserAgent sipAgent, SIPRequest sipRequest, ILogger contextLogger)
        {
            var call = new IncomingSipCall(sipAgent, sipRequest, new SipCallsTelemetryService(new NoMetrics(), new TestMeterFactory()), contextLogger, null, IPAddress.Loopback);
            await call.InitCall();
            await call.AcceptCall();
            await call.CreateConnection();
            Calls.TrySetResult(call);
            return null;
        }
    }

    private class SelfSignedCertificate : ICertificateResolver
    {
        public (X509Certificate2? certificate, X509Certificate2Collection? certificateCollection) ResolveServerCertificate()
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return (request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)), null);
        }
    }
}
