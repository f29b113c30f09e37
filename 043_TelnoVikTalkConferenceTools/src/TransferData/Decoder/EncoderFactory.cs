/*
 * Picks an encoder for the target codec. PCMU, PCMA and G.722 share BaseEncoder, which resamples
 * from the input rate and channels before encoding, while Opus uses OpusEncoderV1. Any other codec
 * throws ArgumentOutOfRangeException.
 */
using System;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public class EncoderFactory : IEncoderFactory
{
    public IEncoder Create(AudioFormat audioFormat, int inputClockRate, int inputChannels)
    {
        // Each call returns a new encoder, so resampler and codec state is never shared between
        // callers.
        switch (audioFormat.Codec)
        {
            case AudioCodecsEnum.PCMU:
                return new BaseEncoder(audioFormat, inputClockRate, inputChannels);
            case AudioCodecsEnum.PCMA:
                return new BaseEncoder(audioFormat, inputClockRate, inputChannels);
            case AudioCodecsEnum.G722:
                return new BaseEncoder(audioFormat, inputClockRate, inputChannels);
            case AudioCodecsEnum.OPUS:
                return new OpusEncoderV1(audioFormat, inputClockRate, inputChannels);
        }

        throw new ArgumentOutOfRangeException($"Не найден кодировщик для кодека {audioFormat.Codec}");
    }
}
