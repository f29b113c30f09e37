/*
 * Decodes a slice of encoded bytes into bytes or 16-bit samples and reports a level. ResetState
 * clears the decoder's state.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public interface IDecoder
{
    byte[] Decode(byte[] data, int range, int length, out double level);
    short[] Decode16(byte[] data, int range, int length, out double level);
    void ResetState();
}
