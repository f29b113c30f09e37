/*
 * Holds two arrays of SSRC strings, one for audio and one for video, each starting empty.
 */
namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public class MediaSsrc
    {
        public string[] AudioSsrcs { get; set; } = [];
        public string[] VideoSsrcs { get; set; } = [];
    }
}
