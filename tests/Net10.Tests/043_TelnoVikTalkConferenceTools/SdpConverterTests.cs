/*
 * Builds a Jingle session-initiate stanza with the platform server's own builder, converts its
 * jingle element to SDP text, and checks the lines an audio-only offer needs: origin, bundle
 * group, media line, codec map, ICE credentials, fingerprint, host candidate and SSRC.
 */
using System.Xml.Linq;
using TalkPlatformServer;
using TelnoVik.Talk.ConferenceTools.SDP;
using Xunit;

namespace Tests.TelnoVikTalkConferenceTools;

public class SdpConverterTests
{
    [Fact]
    public void InitJingleToSdp_TurnsTheAudioContentIntoAnAudioMediaSection()
    {
        var iq = XElement.Parse(ConferenceSession.SessionInitiate("room1@muc.meet.jitsi", "a1b2c3d4@meet.jitsi/x", "sid-1", 40000));
        var jingle = iq.Element(XNamespace.Get("urn:xmpp:jingle:1") + "jingle")!;

        // The second argument becomes the session id in the o= line, as the first assertion
        // checks.
        var sdp = SDPConverter.InitJingleToSdp(jingle, "123", out var sources);

        var lines = sdp.Split(Environment.NewLine);
        Assert.Contains("o=- 123 2 IN IP4 0.0.0.0", lines);
        Assert.Contains("a=group:BUNDLE audio", lines);
        Assert.Contains(lines, l => l.StartsWith("m=audio ") && l.EndsWith(" 111 0"));
        Assert.Contains("a=rtpmap:111 opus/48000/2", lines);
        Assert.Contains("a=ice-ufrag:ufrag1", lines);
        Assert.Contains(lines, l => l.StartsWith("a=fingerprint:sha-256 AA:BB:CC"));
        Assert.Contains(lines, l => l.StartsWith("a=candidate:1 1 udp 2130706431 127.0.0.1 40000 typ host"));
        Assert.Contains(lines, l => l.StartsWith("a=ssrc:1111 "));
    }
}
