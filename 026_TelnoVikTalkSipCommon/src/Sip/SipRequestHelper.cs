/*
 * Holds a fixed media-control XML body whose picture_fast_update element asks the far encoder for
 * a key frame.
 */
using SIPSorcery.SIP;

namespace TelnoVik.Talk.Sip.Common.Sip;

public static class SipRequestHelper
{
    public const string RequestKeyFrameMediaControlXml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><media_control><vc_primitive><to_encoder><picture_fast_update/></to_encoder></vc_primitive></media_control>";
}
