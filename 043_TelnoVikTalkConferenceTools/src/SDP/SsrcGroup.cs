/*
 * One SSRC group: its semantic, member SSRCs and raw SDP text.
 */
namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public class SsrcGroup
    {
        public string Semantic { get; set; }

        public string[] Ssrc { get; set; }

        public string RawSdpSsrcGroup { get; set; }
    }
}
