using System.Xml.Linq;
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.ConferenceTools.Tools;
using Xunit;

namespace Tests.TelnoVikTalkConferenceTools;

public class ConferenceJoinTests
{
    private static readonly XNamespace JingleNs = "urn:xmpp:jingle:1";
    private static readonly XNamespace RtpNs = "urn:xmpp:jingle:apps:rtp:1";

    [Fact]
    public async Task Connect_JoinsThroughXmppSignalling_AndAnswersTheJingleOfferWithSessionAccept()
    {
        await using var focus = new FocusStandIn();
        var conference = new Conference(ConferenceCertificateManagerFactory.Create(),
                                        new ConferenceParticipant { Key = "caller-1", FirstName = "Sip", LastName = "Caller" },
                                        "room1",
                                        focus.Url,
                                        ConferenceOptions.Default(),
                                        NullLogger.Instance);

        // Returns once the media session is accepted; throws on timeout.
        await conference.Connect(new AudioFormat(SDPWellKnownMediaFormatsEnum.PCMU), TimeSpan.FromSeconds(15));

        var accept = await focus.SessionAccept.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(FocusStandIn.Sid, (string)accept.Attribute("sid"));
        Assert.Equal(FocusStandIn.BoundJid, (string)accept.Attribute("responder"));
        var audio = accept.Elements(JingleNs + "content").Single(c => (string)c.Attribute("name") == "audio");
        // The answer keeps the offered codec the client supports (opus, payload type 111).
        var payloadTypes = audio.Element(RtpNs + "description")!.Elements(RtpNs + "payload-type").Select(p => (string)p.Attribute("id") + " " + (string)p.Attribute("name")).ToList();
        Assert.Equal(["111 opus"], payloadTypes);

        // The client joined the MUC room under its 8-character prefix.
        Assert.Contains(focus.Received, e => e.Name.LocalName == "presence" && (string)e.Attribute("to") == "room1@muc.meet.jitsi/a1b2c3d4");

        await conference.DisposeAsync();
    }
}
