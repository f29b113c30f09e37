/*
 * Decodes Opus packets with Concentus into a reused PCM buffer and reports the mean sample value
 * as the level.
 */
using System.Linq;
using Concentus.Structs;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public class OpusDecoderV1 : IDecoder
{
    private readonly OpusDecoder _decoder;
    private readonly int _channels;
    private short[] _lastPcmBuffer;

    public OpusDecoderV1(int clockRate, int channels)
    {
        _channels = channels;
        _decoder = new OpusDecoder(clockRate, channels);
    }

    public byte[] Decode(byte[] data, int range, int length, out double level)
    {
        return AudioUtils.ShortsToBytes(Decode16(data, range, length, out level));
    }


    public short[] Decode16(byte[] data, int range, int length, out double level)
    {
        // range is the number of samples per channel, so the buffer holds range times channels
        // interleaved shorts. For example, 960 samples in stereo gives 1920 shorts. The buffer is
        // reallocated only when that size changes.
        var sampleSize = range * _channels;
        if(_lastPcmBuffer == null || _lastPcmBuffer.Length != sampleSize)
            _lastPcmBuffer = new short[sampleSize];
        
        _decoder.Decode(data, 0, length, _lastPcmBuffer, 0, range, false);
        level = _lastPcmBuffer.Average(x => x);
        // Returns the internal buffer itself, so the next call overwrites the array the caller
        // holds.
        return _lastPcmBuffer;
    }

    public void ResetState()
    {
        _decoder.ResetState();
    }
}
