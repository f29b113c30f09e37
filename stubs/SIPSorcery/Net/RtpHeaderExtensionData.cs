// Stand-in for SIPSorcery (not served by any registry), added for part 043: the RFC 8285 header extension elements
// carried in an RTP header (one-byte form, profile 0xBEDE, and two-byte form, profile 0x100X).
using System.Collections.Generic;

namespace SIPSorcery.Net
{
    public class RTPHeaderExtensionData
    {
        public RTPHeaderExtensionData(int id, byte[] data)
        {
            Id = id;
            Data = data;
        }

        public int Id { get; }
        public byte[] Data { get; }
    }

    public static class RTPHeaderExtensionParsing
    {
        /// <summary>The extension elements of the header; empty when it carries none or an unknown profile.</summary>
        public static List<RTPHeaderExtensionData> GetHeaderExtensions(this RTPHeader header)
        {
            var result = new List<RTPHeaderExtensionData>();
            var payload = header.ExtensionPayload;
            if (header.HeaderExtensionFlag != 1 || payload == null) return result;

            var oneByte = header.ExtensionProfile == 0xBEDE;
            var twoByte = (header.ExtensionProfile & 0xFFF0) == 0x1000;
            if (!oneByte && !twoByte) return result;

            var i = 0;
            while (i < payload.Length)
            {
                if (payload[i] == 0) { i++; continue; } // padding
                int id, length;
                if (oneByte)
                {
                    id = payload[i] >> 4;
                    length = (payload[i] & 0x0F) + 1;
                    if (id == 15) break;
                    i += 1;
                }
                else
                {
                    if (i + 1 >= payload.Length) break;
                    id = payload[i];
                    length = payload[i + 1];
                    i += 2;
                }

                if (i + length > payload.Length) break;
                var data = new byte[length];
                System.Buffer.BlockCopy(payload, i, data, 0, length);
                result.Add(new RTPHeaderExtensionData(id, data));
                i += length;
            }

            return result;
        }
    }
}
