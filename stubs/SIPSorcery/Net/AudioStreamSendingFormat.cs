// Stand-in for SIPSorcery (not served by any registry), added for part 043: the format an audio stream sends with,
// chosen by the same rule RTPSession.SendAudio applies (first remote format also offered locally, else the first local one).
using System;
using System.Linq;
using SIPSorcery.net.RTP;

namespace SIPSorcery.Net
{
    public static class AudioStreamSendingFormat
    {
        public static SDPAudioVideoMediaFormat GetSendingFormat(this AudioStream stream)
        {
            if (stream?.LocalTrack == null) throw new ApplicationException("The audio stream has no local track.");
            var local = stream.LocalTrack.Capabilities;
            var remote = stream.RemoteTrack?.Capabilities?
                .Where(r => local.Any(l => string.Equals(l.Name(), r.Name(), StringComparison.OrdinalIgnoreCase)))
                .ToList();
            return remote?.Count > 0 ? remote[0] : local.First();
        }
    }
}
