using System.Xml.Linq;
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorceryMedia.Abstractions;
using TalkPlatformServer;
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.ConferenceTools.Talk;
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
        // The conference server of the Talk platform stand-in, over wss:// with its certificate trusted by the run.
        await using var platform = await TalkPlatform.StartAsync("--TalkPlatform:HttpPort=0", "--TalkPlatform:ConferencePort=0", "--Logging:LogLevel:Default=Warning");
        var endpoint = XmppUrlHelper.CreateXmppEndpointUrl(new Uri(platform.ConferenceUrl).Authority, "room1", "token1", null, null);
        var conference = new Conference(ConferenceCertificateManagerFactory.Create(),
                                        new ConferenceParticipant { Key = "caller-1", FirstName = "Sip", LastName = "Caller" },
                                        "room1",
                                        endpoint,
                                        ConferenceOptions.Default(),
                                        NullLogger.Instance);

        // Returns once the media session is accepted; throws on timeout.
        await conference.Connect(new AudioFormat(SDPWellKnownMediaFormatsEnum.PCMU), TimeSpan.FromSeconds(15));

        var session = Assert.Single(platform.Conferences);
        var accept = await session.SessionAccept.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(session.Sid, (string)accept.Attribute("sid"));
        Assert.Equal(session.BoundJid, (string)accept.Attribute("responder"));
        var audio = accept.Elements(JingleNs + "content").Single(c => (string)c.Attribute("name") == "audio");
        // The answer keeps the offered codec the client supports (opus, payload type 111).
        var payloadTypes = audio.Element(RtpNs + "description")!.Elements(RtpNs + "payload-type").Select(p => (string)p.Attribute("id") + " " + (string)p.Attribute("name")).ToList();
        Assert.Equal(["111 opus"], payloadTypes);

        // The client joined the MUC room under its 8-character prefix and counts the platform's speaker as a participant.
        Assert.Contains(session.Received, e => e.Name.LocalName == "presence" && (string)e.Attribute("to") == $"room1@muc.meet.jitsi/{session.BoundJid[..8]}");
        Assert.Contains(conference.GetParticipants(), p => p.Key == "talk-platform");

        await conference.DisposeAsync();
        await session.Ended.WaitAsync(TimeSpan.FromSeconds(5));
    }
}
