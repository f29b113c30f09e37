/*
 * Adds RTCP feedback names to every video media format of an SDP, and reports whether any video
 * format lists one. Matching ignores case, and audio media is never touched. Enable skips a format
 * that already lists the name, so repeated calls add no duplicates.
 */
using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Extensions;

/// <summary>
/// RTCP feedback of the video formats (a=rtcp-fb, RFC 4585): advertise it in a local description and
/// check for it in a remote one.
/// </summary>
public static class SdpFeedbackExtensions
{
    /// <summary>
    /// These are the rtcp-fb parameter strings. "nack pli" is a separate entry from plain "nack",
    /// so enabling or finding one says nothing of the other.
    /// </summary>
    private const string Nack = "nack";
    private const string NackPli = "nack pli";
    private const string Tmmbr = "ccm tmmbr";
    private const string Remb = "goog-remb";

    public static void EnableNack(this SDP sdp) => Enable(sdp, Nack);
    public static void EnableNackPli(this SDP sdp) => Enable(sdp, NackPli);
    public static void EnableTmmbr(this SDP sdp) => Enable(sdp, Tmmbr);
    public static void EnableRemb(this SDP sdp) => Enable(sdp, Remb);

    public static bool IsNackSupported(this SDP sdp) => IsSupported(sdp, Nack);
    public static bool IsNackPliSupported(this SDP sdp) => IsSupported(sdp, NackPli);
    public static bool IsTmmbrSupported(this SDP sdp) => IsSupported(sdp, Tmmbr);
    public static bool IsRembSupported(this SDP sdp) => IsSupported(sdp, Remb);

    private static void Enable(SDP sdp, string feedback)
    {
        foreach (var format in VideoFormats(sdp))
            if (!format.SupportedRtcpFeedbackMessages.Contains(feedback, StringComparer.OrdinalIgnoreCase))
                format.SupportedRtcpFeedbackMessages.Add(feedback);
    }

    private static bool IsSupported(SDP sdp, string feedback) =>
        VideoFormats(sdp).Any(x => x.SupportedRtcpFeedbackMessages.Contains(feedback, StringComparer.OrdinalIgnoreCase));

    /// <summary>
    /// A null SDP gives an empty sequence: Enable then does nothing and IsSupported answers false.
    /// </summary>
    private static IEnumerable<SDPAudioVideoMediaFormat> VideoFormats(SDP? sdp) =>
        sdp?.Media.Where(x => x.Media == SDPMediaTypesEnum.video).SelectMany(x => x.MediaFormats.Values) ?? [];
}
