/*
 * Each source packet is sized in samples per channel, and that size becomes a duration in target
 * RTP units. The packet is then either handed on unchanged or decoded, optionally scaled, and
 * queued in the encoder. Durations of packets the encoder has not yet emitted build up in
 * _pendingDuration. The next encoded packet carries that whole sum and resets it to zero.
 */
using Concentus.Structs;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.TransferData.Decoder;
using TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

/// <summary>
/// Turns audio packets of the source format into packets of the target format: decode, adjust the
/// volume, encode. OnTranscoded gets each packet with its duration in RTP units of the target.
/// </summary>
public class AudioTranscoder : IAudioTranscoder
{
    private readonly AudioFormat _sourceFormat;
    private readonly AudioFormat _targetFormat;
    private readonly AudioTranscoderOptions _options;
    private readonly IDecoder _decoder;
    private readonly IEncoder _encoder;
    /// <summary>
    /// When set, no decoder or encoder is created; both fields stay null, and AddAudio returns
    /// before it reaches them.
    /// </summary>
    private readonly bool _passThrough;
    private uint _pendingDuration;

    public event Action<uint, byte[]>? OnTranscoded;

    public AudioTranscoder(AudioFormat sourceFormat, AudioFormat targetFormat, IDecoderFactory decoderFactory, IEncoderFactory encoderFactory, AudioTranscoderOptions? options)
    {
        _sourceFormat = sourceFormat;
        _targetFormat = targetFormat;
        _options = options ?? new AudioTranscoderOptions();
        _passThrough = _options.DisableTranscodingForSameCodecs
                       && sourceFormat.Codec == targetFormat.Codec
                       && sourceFormat.ClockRate == targetFormat.ClockRate
                       && sourceFormat.ChannelCount == targetFormat.ChannelCount;
        if (_passThrough) return;

        _decoder = decoderFactory.Create(sourceFormat);
        _encoder = encoderFactory.Create(targetFormat, sourceFormat.ClockRate, sourceFormat.ChannelCount);
        // An encoder may hold samples back (Opus frames), so the duration goes with what comes out.
        _encoder.OnEncoded += encoded =>
        {
            var duration = _pendingDuration;
            _pendingDuration = 0;
            OnTranscoded?.Invoke(duration, encoded);
        };
    }

    public void AddAudio(byte[] sourceAudio)
    {
        // Null or empty packets are dropped without raising OnTranscoded.
        if (sourceAudio == null || sourceAudio.Length == 0) return;

        var samplesPerChannel = SamplesPerChannel(sourceAudio);
        // Example: a 960-sample Opus packet at 48000 Hz, for a target whose RTP clock is 8000,
        // gives 960 * 8000 / 48000 = 160. The long keeps the product from overflowing int.
        var duration = (uint)((long)samplesPerChannel * _targetFormat.RtpClockRate / _sourceFormat.ClockRate);
        if (_passThrough)
        {
            OnTranscoded?.Invoke(duration, sourceAudio);
            return;
        }

        var pcm = _decoder.Decode16(sourceAudio, samplesPerChannel, sourceAudio.Length, out _);
        // A gain of exactly 1 is skipped, as it would change nothing.
        if (_options.GainFactor.HasValue && _options.GainFactor.Value != 1m)
        {
            // Scaling works on a copy, leaving the array the decoder returned as it was.
            pcm = (short[])pcm.Clone();
            AudioUtils.AdjustVolume(pcm, _options.GainFactor.Value);
        }

        // Added before AddData, because the encoder may raise OnEncoded inside that call and must
        // find this packet's duration already counted.
        _pendingDuration += duration;
        _encoder.AddData(pcm);
    }

    private int SamplesPerChannel(byte[] packet)
    {
        // A channel count of 0 is treated as 1, so the divisions below never divide by zero.
        var channels = Math.Max(1, _sourceFormat.ChannelCount);
        switch (_sourceFormat.Codec)
        {
            case AudioCodecsEnum.OPUS:
                // Opus packets state their own frame count, so the sample count is read from the
                // packet at the source clock rate.
                return OpusPacketInfo.GetNumSamples(packet, _sourceFormat.ClockRate);
            case AudioCodecsEnum.G722:
                // G.722 gives two samples per byte: 160 bytes of mono are 320 samples.
                return packet.Length * 2 / channels;
            case AudioCodecsEnum.L16:
            case AudioCodecsEnum.PCM_S16LE:
                // Two bytes per sample per channel: 640 bytes of stereo are 160 samples per
                // channel.
                return packet.Length / 2 / channels;
            default:
                // Other codecs count one byte per sample per channel, which fits G.711.
                return packet.Length / channels;
        }
    }
}
