// Talk platform stand-in: the media connector that joins a SIP gateway bridge session after "connect". It opens the
// gateway's WebRTC signalling socket with role=offer, answers the gateway's SDP offer with plain RTP on loopback (the
// first offered audio format it can send, other media refused) and then sends and receives audio (MediaLeg).
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;

namespace TalkPlatformServer;

/// <summary>
/// Joins a gateway's signalling WebSocket and answers its SDP offers. RunAsync reads whole JSON
/// messages until a close, a Hangup, or a socket, JSON or cancellation error, and passes each
/// Description offer to Answer. Answer gives the first audio section with a format MediaLeg.CanSend
/// accepts a loopback Media and refuses every other section with port 0. It then starts Media
/// sending to that section's address and port. Dispose runs once and aborts the socket.
/// </summary>
public sealed class MediaConnector : IDisposable
{
    private readonly ILogger _logger;
    private readonly ClientWebSocket _socket = new();
    private readonly TaskCompletionSource _ended = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public MediaConnector(string sessionId, string roomName, ILogger logger)
    {
        SessionId = sessionId;
        RoomName = roomName;
        _logger = logger;
    }

    public string SessionId { get; }
    public string RoomName { get; }

    /// <summary>The audio of the session, once the gateway's offer is answered.</summary>
    public MediaLeg Media { get; private set; }

    /// <summary>Completes when the gateway closes the signalling socket or hangs up.</summary>
    public Task Ended => _ended.Task;

    public async Task RunAsync(Uri uri)
    {
        try
        {
            await _socket.ConnectAsync(uri, CancellationToken.None);
            _logger.LogInformation("Media connector of session {sessionId} joined {uri}", SessionId, uri);
            var buffer = new byte[64 * 1024];
            while (_socket.State == WebSocketState.Open)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await _socket.ReceiveAsync(buffer, CancellationToken.None);
                    message.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);

                if (result.MessageType == WebSocketMessageType.Close) break;
                var signal = JsonNode.Parse(message.ToArray())!;
                var type = (string)signal["signalizationtype"];
                if (type == "Hangup") break;
                if (type == "Description" && (string)signal["description"]!["type"] == "offer")
                    await Answer((string)signal["description"]!["sdp"]);
            }
        }
        catch (Exception e) when (e is WebSocketException or JsonException or OperationCanceledException)
        {
            _logger.LogInformation("Media connector of session {sessionId} stopped: {reason}", SessionId, e.Message);
        }
        finally
        {
            Dispose();
        }
    }

    private async Task Answer(string offer)
    {
        var lines = offer.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        var sessionAddress = lines.TakeWhile(l => !l.StartsWith("m=")).FirstOrDefault(l => l.StartsWith("c="));
        var answer = new StringBuilder($"v=0\r\no=- {Environment.TickCount64} 1 IN IP4 127.0.0.1\r\ns=talk-platform\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\n");
        IPEndPoint destination = null;
        for (var start = lines.FindIndex(l => l.StartsWith("m=")); start >= 0;)
        {
            var end = lines.FindIndex(start + 1, l => l.StartsWith("m="));
            var media = lines.GetRange(start, (end < 0 ? lines.Count : end) - start);
            var mLine = media[0].Substring(2).Split(' ');
            var mid = media.FirstOrDefault(l => l.StartsWith("a=mid:"));
            var format = Media == null && mLine[0] == "audio"
                ? mLine.Skip(3).Select(pt => (pt, rtpmap: media.FirstOrDefault(l => l.StartsWith($"a=rtpmap:{pt} "))?.Split(' ')[1]))
                       .FirstOrDefault(f => f.rtpmap != null && MediaLeg.CanSend(f.rtpmap.Split('/')[0]))
                : default;
            if (format.rtpmap != null)
            {
                Media = new MediaLeg(format.rtpmap.Split('/')[0], int.Parse(format.pt), (uint)Random.Shared.Next());
                var address = (media.FirstOrDefault(l => l.StartsWith("c=")) ?? sessionAddress)!.Split(' ')[2];
                destination = new IPEndPoint(IPAddress.Parse(address), int.Parse(mLine[1]));
                answer.Append($"m=audio {Media.Port} {mLine[2]} {format.pt}\r\na=rtpmap:{format.pt} {format.rtpmap}\r\n");
            }
            else
            {
                answer.Append($"m={mLine[0]} 0 {mLine[2]} {mLine[3]}\r\n");
            }

            if (mid != null) answer.Append(mid).Append("\r\n");
            answer.Append("a=sendrecv\r\n");
            start = end;
        }

        var reply = new JsonObject
        {
            ["signalizationtype"] = "Description",
            ["description"] = new JsonObject { ["type"] = "answer", ["sdp"] = answer.ToString() },
        };
        await _socket.SendAsync(Encoding.UTF8.GetBytes(reply.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None);
        if (Media == null)
        {
            _logger.LogWarning("Session {sessionId} offers no audio format the connector can send", SessionId);
            return;
        }

        Media.SendTo(destination);
        _logger.LogInformation("Session {sessionId} answered: {media}", SessionId, Media);
    }

    public void Dispose()
    {
        if (!_ended.TrySetResult()) return;
        Media?.Dispose();
        _socket.Abort();
        _logger.LogInformation("Media connector of session {sessionId} ended: {media}", SessionId, Media?.ToString() ?? "no media");
    }
}
