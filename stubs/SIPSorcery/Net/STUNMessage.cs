// Stand-in for SIPSorcery (not served by any registry), added for part 043: STUN message header (RFC 5389) as seen on
// an RTP channel, so RTPChannel.OnStunMessageReceived can report the message type.
using System;

namespace SIPSorcery.Net
{
    public enum STUNMessageTypesEnum : ushort
    {
        BindingRequest = 0x0001,
        BindingSuccessResponse = 0x0101,
        BindingErrorResponse = 0x0111,
        BindingIndication = 0x0011,
    }

    public class STUNHeader
    {
        public const uint MAGIC_COOKIE = 0x2112A442;
        public const int STUN_HEADER_LENGTH = 20;

        public STUNMessageTypesEnum MessageType { get; set; }
        public ushort MessageLength { get; set; }
        public byte[] TransactionId { get; set; } = new byte[12];
    }

    public class STUNMessage
    {
        public STUNHeader Header { get; set; } = new STUNHeader();

        /// <summary>STUN and RTP share the socket: a STUN message starts with two zero bits and carries the magic cookie.</summary>
        public static bool IsStun(byte[] buffer) =>
            buffer != null && buffer.Length >= STUNHeader.STUN_HEADER_LENGTH && (buffer[0] & 0xC0) == 0 &&
            (uint)((buffer[4] << 24) | (buffer[5] << 16) | (buffer[6] << 8) | buffer[7]) == STUNHeader.MAGIC_COOKIE;

        public static STUNMessage ParseSTUNMessage(byte[] buffer, int bufferLength)
        {
            if (!IsStun(buffer) || bufferLength < STUNHeader.STUN_HEADER_LENGTH) return null;
            var message = new STUNMessage();
            message.Header.MessageType = (STUNMessageTypesEnum)((buffer[0] << 8) | buffer[1]);
            message.Header.MessageLength = (ushort)((buffer[2] << 8) | buffer[3]);
            Buffer.BlockCopy(buffer, 8, message.Header.TransactionId, 0, 12);
            return message;
        }
    }
}
