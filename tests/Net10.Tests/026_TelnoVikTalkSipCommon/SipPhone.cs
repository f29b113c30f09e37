using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Channels;
using TalkPlatformServer;

namespace Tests.TelnoVikTalkSipCommon;

/// <summary>
/// A phone or PBX on loopback UDP for the program tests: plain SIP messages of one call, and its audio on a media leg of
/// the Talk platform stand-in: PCMU sent every 20 ms to the address the other side's SDP names once the call is answered,
/// the RTP it receives counted.
/// </summary>
public sealed class SipPhone : IDisposable
{
    private readonly UdpClient _sip = new(new IPEndPoint(IPAddress.Loopback, 0));
    private readonly MediaLeg _rtp = new("PCMU", 0, 0x12);
    private readonly Channel<(string Message, IPEndPoint From)> _messages = Channel.CreateUnbounded<(string, IPEndPoint)>();
    private readonly string _localTag = "phone" + Random.Shared.Next(1000, 9999);
    private int _cseq = 1;
    private string _callId = Guid.NewGuid().ToString("N");
    private string _local = "", _remote = "", _remoteTarget = "";
    private IPEndPoint _peer = null!;

    public SipPhone()
    {
        _ = Task.Run(ReceiveSip);
    }

    public int SipPort => ((IPEndPoint)_sip.Client.LocalEndPoint!).Port;
    public int RtpReceived => _rtp.PacketsReceived;

    /// <summary>Calls number at the server's SIP port with a PCMU offer.</summary>
    public Task Invite(int serverPort, string number, params string[] headers)
    {
        _peer = new IPEndPoint(IPAddress.Loopback, serverPort);
        _local = $"<sip:1001@127.0.0.1:{SipPort}>;tag={_localTag}";
        _remote = $"<sip:{number}@127.0.0.1:{serverPort}>";
        _remoteTarget = $"sip:{number}@127.0.0.1:{serverPort}";
        var sdp = Offer();
        return Send($"INVITE {_remoteTarget} SIP/2.0\r\n{Via()}From: {_local}\r\nTo: {_remote}\r\nCall-ID: {_callId}\r\nCSeq: 1 INVITE\r\n" +
                    $"Contact: <sip:1001@127.0.0.1:{SipPort}>\r\nMax-Forwards: 70\r\n{string.Concat(headers.Select(h => h + "\r\n"))}" +
                    $"Content-Type: application/sdp\r\nContent-Length: {sdp.Length}\r\n\r\n{sdp}");
    }

    /// <summary>The next final response to the INVITE (provisional ones skipped).</summary>
    public async Task<string> FinalResponse()
    {
        var response = await Next(m => m.StartsWith("SIP/2.0 ") && !m.StartsWith("SIP/2.0 1"));
        if (response.StartsWith("SIP/2.0 2"))
        {
            _remote = Header(response, "To");
            var contact = Header(response, "Contact");
            _remoteTarget = contact.Substring(contact.IndexOf('<') + 1).Split('>')[0];
            StartRtp(response);
        }

        await Send($"ACK {_remoteTarget} SIP/2.0\r\n{Via()}From: {_local}\r\nTo: {(response.StartsWith("SIP/2.0 2") ? _remote : Header(response, "To"))}\r\n" +
                   $"Call-ID: {_callId}\r\nCSeq: 1 ACK\r\nMax-Forwards: 70\r\nContent-Length: 0\r\n\r\n");
        return response;
    }

    /// <summary>As a PBX: takes the next INVITE, rings, then answers 200 OK with a PCMU answer or refuses with status.</summary>
    public async Task<string> AnswerInvite(string status = "200 OK")
    {
        var invite = await Next(m => m.StartsWith("INVITE "));
        var lines = invite.Split("\r\n").TakeWhile(l => l.Length > 0).ToList();
        _callId = Header(invite, "Call-ID");
        _local = Header(invite, "To") + ";tag=" + _localTag;
        _remote = Header(invite, "From");
        var contact = Header(invite, "Contact");
        _remoteTarget = contact.Substring(contact.IndexOf('<') + 1).Split('>')[0];
        var headers = string.Concat(lines.Where(l => l.StartsWith("Via:") || l.StartsWith("From:") || l.StartsWith("Call-ID:") || l.StartsWith("CSeq:")).Select(l => l + "\r\n")) +
                      $"To: {_local}\r\nContact: <sip:3001@127.0.0.1:{SipPort}>\r\n";
        await Send($"SIP/2.0 180 Ringing\r\n{headers}Content-Length: 0\r\n\r\n");
        if (!status.StartsWith("200"))
        {
            await Send($"SIP/2.0 {status}\r\n{headers}Content-Length: 0\r\n\r\n");
            return invite;
        }

        var sdp = Offer();
        await Send($"SIP/2.0 200 OK\r\n{headers}Content-Type: application/sdp\r\nContent-Length: {sdp.Length}\r\n\r\n{sdp}");
        StartRtp(invite);
        return invite;
    }

    /// <summary>Hangs up the answered call; returns the answer to the BYE.</summary>
    public async Task<string> Bye()
    {
        await Send($"BYE {_remoteTarget} SIP/2.0\r\n{Via()}From: {_local}\r\nTo: {_remote}\r\nCall-ID: {_callId}\r\nCSeq: {++_cseq} BYE\r\n" +
                   "Max-Forwards: 70\r\nContent-Length: 0\r\n\r\n");
        return await Next(m => m.StartsWith("SIP/2.0 ") && Header(m, "CSeq").EndsWith("BYE"));
    }

    public async Task<string> Next(Func<string, bool> match)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        while (true)
        {
            var (message, from) = await _messages.Reader.ReadAsync(timeout.Token);
            _peer ??= from;
            if (match(message))
            {
                _peer = from;
                return message;
            }
        }
    }

    public static string Header(string message, string name) =>
        message.Split("\r\n").First(l => l.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase)).Substring(name.Length + 1).Trim();

    private string Via() => $"Via: SIP/2.0/UDP 127.0.0.1:{SipPort};branch=z9hG4bK{Guid.NewGuid():N};rport\r\n";

    private string Offer() =>
        $"v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=phone\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\n" +
        $"m=audio {_rtp.Port} RTP/AVP 0\r\na=rtpmap:0 PCMU/8000\r\na=sendrecv\r\n";

    private Task Send(string message) => _sip.SendAsync(Encoding.UTF8.GetBytes(message), _peer).AsTask();

    /// <summary>Sends 20 ms PCMU frames to the c= address and m=audio port of the SDP in message.</summary>
    private void StartRtp(string message)
    {
        var sdp = message.Substring(message.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4).Split("\r\n");
        var address = IPAddress.Parse(sdp.First(l => l.StartsWith("c=")).Split(' ')[2]);
        _rtp.SendTo(new IPEndPoint(address, int.Parse(sdp.First(l => l.StartsWith("m=audio")).Split(' ')[1])));
    }

    private async Task ReceiveSip()
    {
        try
        {
            while (true)
            {
                var result = await _sip.ReceiveAsync();
                await _messages.Writer.WriteAsync((Encoding.UTF8.GetString(result.Buffer), result.RemoteEndPoint));
            }
        }
        catch (Exception e) when (e is ObjectDisposedException or SocketException)
        {
        }
    }

    public void Dispose()
    {
        _sip.Dispose();
        _rtp.Dispose();
    }
}

/// <summary>Waits for a condition that a running call reaches on its own (up to 20 seconds).</summary>
public static class Poll
{
    public static Task Until(Func<bool> condition) => Until(() => Task.FromResult(condition()));

    public static async Task Until(Func<Task<bool>> condition)
    {
        for (var i = 0; i < 100 && !await condition(); i++)
            await Task.Delay(200);
        Xunit.Assert.True(await condition());
    }
}
