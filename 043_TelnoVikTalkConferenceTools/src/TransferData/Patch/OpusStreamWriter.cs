/*
 * _frame and _frameFill are the only state carried from one WriteSamples call to the next. They
 * hold a partly filled frame, so one writer serves one continuous stream.
 */
using Concentus;
using Concentus.Structs;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Patch;

/// <summary>
/// Takes interleaved PCM at the input clock rate, brings it to the encoder's rate and cuts it into
/// 20 ms frames; every encoded Opus packet goes out through OnWriteOpusData. Samples short of a
/// whole frame wait for the next call.
/// </summary>
public class OpusStreamWriter
{
    private const int FrameDurationMs = 20;
    private const int MaxPacketSize = 1275;

    private readonly OpusEncoder _encoder;
    private readonly IResampler? _resampler;
    private readonly int _channels;
    private readonly int _frameSamples;
    private readonly int _inputClockRate;
    private readonly short[] _frame;
    private int _frameFill;

    public event WriteDataDelegate? OnWriteOpusData;

    public OpusStreamWriter(OpusEncoder encoder, int inputClockRate)
    {
        _encoder = encoder;
        _inputClockRate = inputClockRate;
        _channels = encoder.NumChannels;
        // Counts interleaved samples: at 48000 Hz stereo, 48000 * 20 / 1000 * 2 = 1920.
        _frameSamples = encoder.SampleRate * FrameDurationMs / 1000 * _channels;
        _frame = new short[_frameSamples];
        if (inputClockRate != encoder.SampleRate)
        {
            _resampler = ResamplerFactory.CreateResampler(_channels, inputClockRate, encoder.SampleRate, 5);
        }
    }

    public void WriteSamples(short[] data, int offset, int count)
    {
        var samples = new ReadOnlySpan<short>(data, offset, count);
        if (_resampler != null)
        {
            // Only whole multi-channel frames are resampled: with 2 channels and count 5, inFrames
            // is 2 and the fifth sample is dropped.
            var inFrames = count / _channels;
            // The +1 leaves room for rounding: 160 frames from 8000 to 48000 Hz give 960 + 1 = 961
            // slots. outLen then reports how many the resampler wrote.
            var outFrames = (int)((long)inFrames * _encoder.SampleRate / _inputClockRate) + 1;
            var resampled = new short[outFrames * _channels];
            var inLen = inFrames;
            var outLen = outFrames;
            _resampler.ProcessInterleaved(data.AsSpan(offset, inFrames * _channels), ref inLen, resampled, ref outLen);
            samples = new ReadOnlySpan<short>(resampled, 0, outLen * _channels);
        }

        while (samples.Length > 0)
        {
            var take = Math.Min(samples.Length, _frameSamples - _frameFill);
            samples.Slice(0, take).CopyTo(_frame.AsSpan(_frameFill));
            _frameFill += take;
            samples = samples.Slice(take);
            // A partial frame waits in _frame for the next call; encoding happens only once the
            // frame is full.
            if (_frameFill < _frameSamples) break;

            _frameFill = 0;
            // 1275 bytes is the largest Opus frame payload.
            var packet = new byte[MaxPacketSize];
            // Encode takes samples per channel, so the interleaved count is divided back: 1920 / 2
            // = 960.
            var length = _encoder.Encode(_frame, _frameSamples / _channels, packet, MaxPacketSize);
            // The output is copied to the encoded length, so listeners get an array of exactly
            // that size.
            OnWriteOpusData?.Invoke(packet.AsSpan(0, length).ToArray());
        }
    }
}
