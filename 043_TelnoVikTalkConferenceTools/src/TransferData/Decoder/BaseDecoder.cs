/*
 * Decodes one whole payload per call with SIPSorcery's AudioEncoder, using the format fixed at
 * construction. The result comes back as 16-bit samples or as their bytes.
 */
using SIPSorcery.Media;
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public class BaseDecoder : IDecoder
{
    private readonly AudioFormat _audioFormat;
    private readonly AudioEncoder _audioEncoder;


    public BaseDecoder(AudioFormat audioFormat)
    {
        _audioFormat = audioFormat;
        _audioEncoder = new AudioEncoder(false);
    }

    public byte[] Decode(byte[] data, int range, int length, out double level)
    {
        // range and length are ignored and level is always 0.
        level = 0;
        return AudioUtils.ShortsToBytes(_audioEncoder.DecodeAudio(data, _audioFormat));
    }


    public short[] Decode16(byte[] data, int range, int length, out double level)
    {
        level = 0;
        return _audioEncoder.DecodeAudio(data, _audioFormat);
    }

    /// <summary>
    /// There is nothing to reset, because the decoder keeps no state of its own.
    /// </summary>
    public void ResetState()
    {
    }
}
