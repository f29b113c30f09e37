/*
 * One SSRC line: its SSRC, msid and raw SDP text.
 */
namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public class SsrcLine
    {
        public string Ssrc { get; set; }

        public string Msid { get; set; }

        public string RawSdpLine { get; set; }
    }
}
