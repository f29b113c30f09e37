/*
 * Creates a decoder for a given audio format. Conference passes its factory to AudioTranscoder.
 */
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public interface IDecoderFactory
{
    IDecoder Create(AudioFormat audioFormat);
}
