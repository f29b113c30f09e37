/*
 * Finds the negotiated RTP header extension that carries per-packet audio levels.
 */
using System.Collections.Generic;
using System.Linq;
using SIPSorcery.net.RTP;

namespace TelnoVik.Talk.ConferenceTools.Conference.VAD;

public static class HeaderExtensions
{
    // https://datatracker.ietf.org/doc/html/rfc6464
    // https://datatracker.ietf.org/doc/html/rfc8285 - RTP Header Extensions
    private const string AudioLevelIndicationUri = "urn:ietf:params:rtp-hdrext:ssrc-audio-level";

    /// <summary>
    /// Matches by URI. With no match, FirstOrDefault yields a default pair whose Value is null.
    /// </summary>
    public static RTPHeaderExtension? GetAudioLevelIndicationHeader(this Dictionary<int, RTPHeaderExtension> headers)
    {
        return headers.FirstOrDefault(x => x.Value.Uri == AudioLevelIndicationUri).Value;
    }
}
