/*
 * Wraps SSRC groups and rebuilds their SDP by joining each group's raw text with no separator.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public class SdpGroups
    {
        public List<SsrcGroup> Groups { get; set; }

        public string RawSdp => string.Join("",Groups.Select(x=>x.RawSdpSsrcGroup));
    }
}
