// Talk platform stand-in: the media of one leg, plain RTP over UDP on loopback (no ICE, DTLS or SRTP). It sends a
// 440 Hz tone every 20 ms, encoded as PCMU or Opus, to its destination, and counts the RTP packets it receives.
// Without a destination from signalling it answers where the peer's first packet (RTP or RTCP) came from.
using System.Net;
using System.Net.Sockets;
using Concentus.Enums;
using Concentus.Structs;
using SIPSorcery.Media;
using SIPSorcery.Net;

namespace TalkPlatformServer;

/// <summary>
/// Binds a UDP socket to a free loopback port and starts ReceiveLoop in the constructor. SendTo
/// fixes the destination once and starts a 20 ms timer whose ticks run SendFrame. Each frame is 160
/// samples for PCMU or 960 per channel for Opus, sent as one RTP packet with the sequence up by one
/// and the timestamp up by those samples. ReceiveLoop counts version-2 RTP packets, not RTCP, and
/// hands each sender to SendTo. Dispose, once, stops the timer and loop and closes the socket.
/// </summary>
public sealed class MediaLeg : IDisposable
{
    private const int FrameMs = 20;
    private readonly Socket _socket = new(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
    private readonly CancellationTokenSource _cts = new();
    private readonly OpusEncoder _opus;
    private readonly int _clockRate;
    private readonly int _channels;
    private readonly uint _ssrc;
    private Timer _timer;
    private ushort _sequence;
    private uint _timestamp;
    private long _samplesMade;
    private int _packetsSent;
    private int _packetsReceived;

    /// <param name="codec">PCMU (8000 Hz) or opus (48000 Hz, 2 channels), as the negotiated rtpmap names it.</param>
    public MediaLeg(string codec, int payloadType, uint ssrc)
    {
        Codec = codec;
        PayloadType = payloadType;
        _ssrc = ssrc;
        var isOpus = IsOpus(codec);
        _clockRate = isOpus ? 48000 : 8000;
        _channels = isOpus ? 2 : 1;
        if (isOpus)
            _opus = new OpusEncoder(_clockRate, _channels, OpusApplication.OPUS_APPLICATION_AUDIO);
        _socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        Port = ((IPEndPoint)_socket.LocalEndPoint!).Port;
        _ = ReceiveLoop();
    }

    public static bool CanSend(string codec) => IsOpus(codec) || string.Equals(codec, "PCMU", StringComparison.OrdinalIgnoreCase);

    private static bool IsOpus(string codec) => string.Equals(codec, "opus", StringComparison.OrdinalIgnoreCase);

    public string Codec { get; }
    public int PayloadType { get; }
    public int Port { get; }
    public IPEndPoint Destination { get; private set; }
    public int PacketsSent => Volatile.Read(ref _packetsSent);
    public int PacketsReceived => Volatile.Read(ref _packetsReceived);

    /// <summary>Starts sending to the given end point (once; later calls keep the first destination).</summary>
    public void SendTo(IPEndPoint destination)
    {
        lock (_socket)
        {
            if (Destination != null || _cts.IsCancellationRequested) return;
            Destination = destination;
            _timer = new Timer(_ => SendFrame(), null, 0, FrameMs);
        }
    }

    private void SendFrame()
    {
        if (!Monitor.TryEnter(_cts)) return; // a late timer tick while the last frame is still being sent
        try
        {
            var samplesPerChannel = _clockRate * FrameMs / 1000;
            var pcm = new short[samplesPerChannel * _channels];
            for (var i = 0; i < samplesPerChannel; i++, _samplesMade++)
            {
                var sample = (short)(8000 * Math.Sin(2 * Math.PI * 440 * _samplesMade / _clockRate));
                for (var channel = 0; channel < _channels; channel++)
                    pcm[i * _channels + channel] = sample;
            }

            byte[] payload;
            if (_opus != null)
            {
                var buffer = new byte[1275];
                var length = _opus.Encode(pcm, 0, samplesPerChannel, buffer, 0, buffer.Length);
                payload = buffer.AsSpan(0, length).ToArray();
            }
            else
            {
                payload = pcm.Select(AudioEncoder.LinearToMuLaw).ToArray();
            }

            var packet = new RTPPacket { Payload = payload };
            packet.Header.PayloadType = PayloadType;
            packet.Header.SequenceNumber = _sequence++;
            packet.Header.Timestamp = _timestamp;
            packet.Header.SyncSource = _ssrc;
            _timestamp += (uint)samplesPerChannel;
            _socket.SendTo(packet.GetBytes(), Destination);
            Interlocked.Increment(ref _packetsSent);
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException)
        {
        }
        finally
        {
            Monitor.Exit(_cts);
        }
    }

    private async Task ReceiveLoop()
    {
        var buffer = new byte[2048];
        while (!_cts.IsCancellationRequested)
        {
            SocketReceiveFromResult result;
            try
            {
                result = await _socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0), _cts.Token);
            }
            catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                continue;
            }

            if (result.ReceivedBytes < 12 || buffer[0] >> 6 != 2) continue;
            var isRtcp = buffer[1] >= 200 && buffer[1] <= 206;
            if (!isRtcp) Interlocked.Increment(ref _packetsReceived);
            SendTo((IPEndPoint)result.RemoteEndPoint);
        }
    }

    public void Dispose()
    {
        lock (_socket)
        {
            if (_cts.IsCancellationRequested) return;
            _cts.Cancel();
            _timer?.Dispose();
        }

        _socket.Dispose();
    }

    public override string ToString() => $"{Codec} port {Port} to {Destination?.ToString() ?? "-"}: sent {PacketsSent}, received {PacketsReceived}";
}
