/*
 * Decodes the one-byte audio level carried in an RTP header extension with the given id.
 */
using System.Linq;
using SIPSorcery.Net;

namespace TelnoVik.Talk.ConferenceTools.Conference.VAD;

public static class RTPPacketExtensions
{
    public static RTPPacketAudioLevel? GetAudioLevel(this RTPPacket packet, int extensionId)
    {
        // Returns null when the packet has no extension list or no extension with this id.
        var audioLevelIndication = packet.Header.GetHeaderExtensions()?.FirstOrDefault(x => x.Id == extensionId);
        if (audioLevelIndication == null)
        {
            return null;
        }

        // The high bit is the voice flag, and the low seven bits are flipped by 127 - x. Example:
        // 0x8A gives voice true, level 117. 0x7F gives voice false, level 0, silence.
        var hasVoice = (audioLevelIndication.Data[0] & 0b10000000) != 0;
        var audioLevel = 127 - (audioLevelIndication.Data[0] & 0b01111111);
        var isSilence = audioLevel == 0;
        return new RTPPacketAudioLevel(hasVoice, audioLevel, isSilence);
    }
}
