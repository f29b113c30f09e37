/*
 * Pairs a list of SSRC lines with a list of SSRC groups.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.ConferenceTools.SDP;

public class SdpSourcesInfo
{
    public List<SsrcLine> SsrcLines { get; set; }

    public List<SsrcGroup> SsrcGroups { get; set; }
   
}
