/*
 * Classifies incoming RTP packets using the audio-level extension negotiated for the session.
 */
using TelnoVik.Talk.ConferenceTools.Conference.VAD;
using SIPSorcery.net.RTP;

namespace TelnoVik.Talk.ConferenceTools.Conference.VAD;

public class VADAnalyzer
{
    private readonly RTPHeaderExtension _rtpHeaderExtension;

    public VADAnalyzer(RTPHeaderExtension rtpHeaderExtension)
    {
        _rtpHeaderExtension = rtpHeaderExtension;
    }

    public bool IsSilence(SIPSorcery.Net.RTPPacket packet)
    {
        var audioLevel = packet.GetAudioLevel(_rtpHeaderExtension.Id);
        // True when the extension is missing, the level is 0 or the voice bit is clear. Only a set
        // voice bit with a nonzero level returns false.
        return audioLevel is null || audioLevel.IsSilence || !audioLevel.HasVoice;
    }
}
