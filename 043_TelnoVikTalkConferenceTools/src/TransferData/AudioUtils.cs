/*
 * Static helpers for 16-bit PCM: they compute frame sizes, convert between little-endian byte
 * arrays and short samples, scale volume with clamping, and duplicate mono samples into
 * interleaved stereo.
 */
using Concentus;
using Concentus.Enums;
using Concentus.Oggfile;
using Concentus.Structs;
using OpusDecoder = Concentus.Structs.OpusDecoder;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public static class AudioUtils
{
    public static int CalculateFrame(int clockRate, int durationMs = 20)
    {
        // For example, 48000 Hz and 20 ms give 960 samples, and 8000 Hz gives 160.
        return (clockRate / 1000) * durationMs;
    }

    public static short[] BytesToShorts(byte[] input)
    {
        return BytesToShorts(input, 0, input.Length);
    }

    public static short[] BytesToShorts(byte[] input, int offset, int length)
    {
        // An odd trailing byte is ignored, because length / 2 rounds down.
        short[] processedValues = new short[length / 2];
        for (int c = 0; c < processedValues.Length; c++)
        {
            // Low byte first, then the high byte shifted left 8; bytes 0x00,0xFF produce 0xFF00,
            // which wraps to -256 as a short.
            processedValues[c] = (short)input[c * 2 + offset];
            processedValues[c] += (short)(input[(c * 2) + 1 + offset] << 8);
        }

        return processedValues;
    }

    public static byte[] ShortsToBytes(short[] input)
    {
        return ShortsToBytes(input, 0, input.Length);
    }

    public static byte[] ShortsToBytes(short[] input, int in_offset, int samples)
    {
        var result = new byte[samples * 2];
        ShortsToBytes(input, in_offset, result, 0, samples);
        return result;
    }

    /// <summary>
    /// The caller must size output to at least out_offset + samples * 2 bytes; each sample is
    /// written low byte first.
    /// </summary>
    public static void ShortsToBytes(short[] input, int in_offset, byte[] output, int out_offset, int samples)
    {
        for (int i = 0; i < samples; i++)
        {
            output[(i * 2) + out_offset] = (byte)(input[i + in_offset] & 0xFF);
            output[(i * 2) + out_offset + 1] = (byte)((input[i + in_offset] >> 8) & 0xFF);
        }
    }

    public static void AdjustVolume(short[] pcm, decimal gainFactor)
    {
        for (var i = 0; i < pcm.Length; i++)
        {
            // The product is truncated toward zero and clamped, so 20000 with gain 2 becomes 32767
            // instead of wrapping.
            pcm[i] = (short)Math.Clamp((int)((decimal)pcm[i] * gainFactor), short.MinValue, short.MaxValue);
        }
    }

    /// <summary>
    /// Each mono sample is written as an identical left/right pair, doubling the array length.
    /// </summary>
    public static short[] MonoToStereo(short[] monoSamples)
    {
        int monoSampleCount = monoSamples.Length;
        short[] stereoSamples = new short[monoSampleCount * 2];

        for (int i = 0; i < monoSampleCount; i++)
        {
            short sample = monoSamples[i];
            stereoSamples[i * 2] = sample;
            stereoSamples[i * 2 + 1] = sample;
        }

        return stereoSamples;
    }
}
