/*
 * Creates an encoder for a target format from input at the given clock rate and channel count.
 */
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

public interface IEncoderFactory
{
    IEncoder Create(AudioFormat audioFormat, int inputClockRate, int inputChannels);
}
