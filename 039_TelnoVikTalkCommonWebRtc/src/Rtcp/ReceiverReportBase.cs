using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

public abstract class ReceiverReportBase
{
    public virtual byte[] GetBytes()
    {
        var output = new byte[4 + Payload.Length];
        // Length counts 32-bit words minus one: 4 + 12 bytes gives 3. Payload length should be a
        // multiple of 4.
        Header.SetLength((ushort)((output.Length / 4) - 1));
        Buffer.BlockCopy(Header.GetBytes(), 0, output, 0, 4);
        Buffer.BlockCopy(Payload, 0, output, 4, Payload.Length);
        return output;
    }

    protected byte[] Payload;
    protected RTCPHeader Header;
}
