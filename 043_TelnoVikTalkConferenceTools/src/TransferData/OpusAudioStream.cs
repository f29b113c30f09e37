/*
 * Decodes each Opus RTP payload as soon as it is added, using one Concentus decoder at 48 kHz
 * stereo, and queues the PCM bytes for GetPacket. The decoder keeps state between packets, so
 * packets should be added in stream order. An empty queue yields an empty array.
 */
using System.Collections.Concurrent;
using Concentus.Structs;
using SIPSorcery.Net;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public class OpusAudioStream
{
    public OpusAudioStream()
    {
        _decoder = new OpusDecoder(sampleRate, _channels);
    }

    public void Add(RTPPacket packet)
    {
        var decode = Decode(packet.Payload);
        _queue.Enqueue(decode);
    }

    public byte[] GetPacket()
    {
        if (_queue.TryDequeue(out var result))
            return result;
        return Array.Empty<byte>();
    }

    private byte[] Decode(byte[] data)
    {
        // Room for one 20 ms frame: 960 samples per channel, interleaved over 2 channels.
        var pcmBuffer = new short[_frame * _channels];
        _decoder.Decode(data, 0, data.Length, pcmBuffer, 0, _frame, false);
        return AudioUtils.ShortsToBytes(pcmBuffer);
    }

    private readonly ConcurrentQueue<byte[]> _queue = new();
    private readonly OpusDecoder            _decoder;
    /// <summary>
    /// 48000 / 50 = 960 samples per channel, one 20 ms Opus frame.
    /// </summary>
    private readonly int                    _frame    = 48000 / 50;
    private readonly int                    _channels = 2;
    private readonly int                    sampleRate = 48000;
}
