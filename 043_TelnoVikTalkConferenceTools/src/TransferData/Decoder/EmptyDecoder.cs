/*
 * Pass-through decoder: Decode returns the input array itself, Decode16 reinterprets the bytes as
 * 16-bit samples, and level is always zero.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public class EmptyDecoder : IDecoder
{
    public byte[] Decode(byte[] data, int range, int length, out double level)
    {
        level = 0;
        return data;
    }

    public short[] Decode16(byte[] data, int range, int length, out double level)
    {
        level = 0;
        return AudioUtils.BytesToShorts(data);
    }

    public void ResetState()
    {
    }
}
