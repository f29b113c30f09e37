/*
 * A mutable record giving an RTP audio stream's codec, clock rate and channel count.
 */
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public record RTPPacketDescription
{
    public AudioCodecsEnum AudioCodec { get; set; }
    public int ClockRate { get; set; }
    public int Channels { get; set; }
}
