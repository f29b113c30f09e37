/*
 * Maps an audio format's codec to a decoder. G.722, PCMA and PCMU go to BaseDecoder. Opus gets a
 * Concentus-based decoder at the format's clock rate and channel count. Any other codec throws
 * ArgumentOutOfRangeException.
 */
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public class DecoderFactory : IDecoderFactory
{
    public IDecoder Create(AudioFormat audioFormat)
    {
        switch (audioFormat.Codec)
        {
            case AudioCodecsEnum.G722:
            case AudioCodecsEnum.PCMA:
                return new BaseDecoder(audioFormat);
            case AudioCodecsEnum.OPUS:
                return new OpusDecoderV1(audioFormat.ClockRate, audioFormat.ChannelCount);
            case AudioCodecsEnum.PCMU:
                return new BaseDecoder(audioFormat);
            default:
                throw new ArgumentOutOfRangeException(nameof(audioFormat.Codec), "Неизвестный тип декодера");
        }
    }
}
