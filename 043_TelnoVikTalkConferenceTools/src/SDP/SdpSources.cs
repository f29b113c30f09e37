/*
 * Wraps SSRC lines; RawSdp joins their raw lines with no separator added.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Talk.ConferenceTools.SDP;

public class SdpSources
{
    public List<SsrcLine> Lines { get; set; }

    public string RawSdp => string.Join("", Lines.Select(x => x.RawSdpLine));
}
