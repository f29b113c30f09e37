/*
 * Converts PCM from the input rate and channel count to those of the target format and encodes it
 * with SIPSorcery's AudioEncoder. It then raises OnEncoded synchronously with the result, once per
 * AddData call.
 */
using SIPSorcery.Media;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

public class BaseEncoder : IEncoder
{
    private readonly AudioFormat _audioFormat;
    private readonly AudioEncoder _audioEncoder;
    private readonly ReSampler _resampler;

    public event Action<byte[]>? OnEncoded;
    public BaseEncoder(AudioFormat audioFormat, int inputClockRate, int inputChannels)
    {
        _audioFormat = audioFormat;
        _audioEncoder = new AudioEncoder(false);
        // The resampler is built once, so the input rate and channel count are fixed for the
        // encoder's lifetime.
        _resampler = new ReSampler(new ReSamplerInfo(inputClockRate, inputChannels),
            new ReSamplerInfo(audioFormat.ClockRate, audioFormat.ChannelCount));
    }

    public void AddData(short[] data)
    {
        var reSample = _resampler.Process(data);
        var encoded = _audioEncoder.EncodeAudio(reSample, _audioFormat);
        OnEncoded?.Invoke(encoded);
    }
}
