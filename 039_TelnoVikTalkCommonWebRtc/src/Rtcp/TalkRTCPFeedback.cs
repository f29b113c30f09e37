/*
 * Extends SIPSorcery's RTCPFeedback so that TMMBR and NACK messages can carry a payload built
 * here. The factory methods pack their fields into a big-endian payload and call the private
 * constructor, which also creates the header. GetBytes then writes the header, the sender and
 * media SSRC, and that payload. Objects parsed from received bytes have no payload and serialise
 * through the base class.
 */
using System;

using SIPSorcery.Net;
using SIPSorcery.Sys;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

public class TalkRTCPFeedback : RTCPFeedback, IReport
{
    /// <summary>
    /// The base constructor stores the two SSRCs, which GetBytes reads back through SenderSSRC and
    /// MediaSSRC.
    /// </summary>
    private TalkRTCPFeedback(uint senderSrc, uint mediaSsrc, RTCPFeedbackTypesEnum feedbackMessageType, byte[]? payload)
        : base(senderSrc, mediaSsrc, feedbackMessageType)
    {
        _payload = payload;
        Header = new(feedbackMessageType);
    }

    public TalkRTCPFeedback(byte[] bytes)
        : base(bytes)
    {
    }

    /// <summary>
    /// The payload is the remote SSRC followed by fci, 8 bytes in all; the message's own media SSRC
    /// field is set to 0.
    /// </summary>
    public static TalkRTCPFeedback CreateTMMBR(uint senderSrc, uint remoteSsrc, uint fci)
    {
        var payload = new byte[8];
        if (BitConverter.IsLittleEndian)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(remoteSsrc)), 0, payload, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(fci)), 0, payload, 4, 4);
        }
        else
        {
            Buffer.BlockCopy(BitConverter.GetBytes(remoteSsrc), 0, payload, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(fci), 0, payload, 4, 4);
        }

        return new(senderSrc, 0, RTCPFeedbackTypesEnum.TMMBR, payload);
    }

    /// <summary>
    /// The payload is pid followed by blp, 2 bytes each.
    /// </summary>
    public static TalkRTCPFeedback CreateNACK(uint senderSrc, uint mediaSsrc, ushort pid, ushort blp)
    {
        var payload = new byte[4];
        if (BitConverter.IsLittleEndian)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(pid)), 0, payload, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(blp)), 0, payload, 2, 2);
        }
        else
        {
            Buffer.BlockCopy(BitConverter.GetBytes(pid), 0, payload, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(blp), 0, payload, 2, 2);
        }

        return new(senderSrc, mediaSsrc, RTCPFeedbackTypesEnum.NACK, payload);
    }

    /// <summary>
    /// Declared with new rather than override, so a caller holding the object as RTCPFeedback gets
    /// the base serialisation instead.
    /// </summary>
    public new byte[] GetBytes()
    {
        if (_payload == null)
        {
            return base.GetBytes();
        }
        else
        {
            // Header 4 bytes, two SSRCs 8, then the payload. A TMMBR gives 4 + 8 + 8 = 20 bytes
            // and a length field of 4; a NACK gives 16 bytes and 3.
            var output = new byte[4 + _payload.Length + 8];
            Header.SetLength((ushort)((output.Length / 4) - 1));
            Buffer.BlockCopy(Header.GetBytes(), 0, output, 0, 4);
            var offset = 4;
            if (BitConverter.IsLittleEndian)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(SenderSSRC)), 0, output, offset, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(MediaSSRC)), 0, output, offset + 4, 4);
            }
            else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(SenderSSRC), 0, output, offset, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(MediaSSRC), 0, output, offset + 4, 4);
            }

            Buffer.BlockCopy(_payload, 0, output, offset + 8, _payload.Length);
            return output;
        }
    }

    /// <summary>
    /// Null for instances made from bytes, which sends GetBytes down the base path.
    /// </summary>
    private byte[]? _payload;
    private RTCPHeader Header;
}
