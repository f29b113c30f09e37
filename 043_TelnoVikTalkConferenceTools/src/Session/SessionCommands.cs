/*
 * Builds, without sending, the XMPP stanzas of a conference session's life: stream management,
 * service and feature discovery, the conference request, room presence, Jingle session-accept,
 * keepalive ping, leaving and closing the stream. Every method is static and stateless and returns
 * a new element for the caller to send. Presence, room-leave and session-accept take the occupant
 * resource from SessionHelper.GetPrefix applied to the sign-in JID, so the room JID and the source
 * names agree.
 */
using System.Xml.Linq;
using SharpXMPP.XMPP;
using SharpXMPP.XMPP.Client.Capabities;
using SharpXMPP.XMPP.Client.Elements;
using TelnoVik.Talk.ConferenceTools.Extensions;
using TelnoVik.Talk.ConferenceTools.SDP;

namespace TelnoVik.Talk.ConferenceTools.Session;

public static class SessionCommands
{
    public static XElement Enable()
    {
        // Enables stream management version 3 with resumption; the bool is written as the text
        // "true".
        var e = new XElement(XNamespace.Get("urn:xmpp:sm:3") + "enable");
        e.SetAttributeValue("resume", true);
        return e;
    }

    public static XMPPIq GetServices(JID jid)
    {
        // The iq is created with an empty id string and asks the target for external services.
        var xmppIq = new XMPPIq(XMPPIq.IqTypes.GET, "");
        var xElement = new XElement(XNamespace.Get("urn:xmpp:extdisco:2") + "services");
        xmppIq.Add(xElement);
        xmppIq.To = jid;
        return xmppIq;
    }

    public static XMPPIq GetQuery(JID signInJid, JID jid)
    {
        var xmppIq = new XMPPIq(XMPPIq.IqTypes.GET, "");
        // The from attribute is set only when a sign-in JID is given.
        if (signInJid != null)
            xmppIq.SetAttributeValue("from", signInJid);
        xmppIq.To = jid;

        var xElement = new XElement(XNamespace.Get("http://jabber.org/protocol/disco#info") + "query");
        xmppIq.Add(xElement);
        return xmppIq;
    }

    public static XMPPIq SetConference(JID roomJid, JID jid)
    {
        // The target is "focus." prefixed to the domain, e.g. "example.com" becomes
        // "focus.example.com".
        var xmppIq = new XMPPIq(XMPPIq.IqTypes.SET, "") { To = new JID($"focus.{jid}") };

        var elem = new XElement(XNamespace.Get("http://jitsi.org/protocol/focus") + "conference");
        elem.SetAttributeValue("machine-uid", "a48a994d78506769f9f87e4a1b39ab35");
        elem.SetAttributeValue("room", roomJid);

        // Two property children follow: rtcstatsEnabled written as "false", and visitors-version
        // as "1".
        var xElementPropertyRtcStats = new XElement("property");
        xElementPropertyRtcStats.SetAttributeValue("name", "rtcstatsEnabled");
        xElementPropertyRtcStats.SetAttributeValue("value", false);
        elem.Add(xElementPropertyRtcStats);

        var xElementPropertyVisitors = new XElement("property");
        xElementPropertyVisitors.SetAttributeValue("name", "visitors-version");
        xElementPropertyVisitors.SetAttributeValue("value", "1");
        elem.Add(xElementPropertyVisitors);

        xmppIq.Add(elem);

        return xmppIq;
    }

    public static XElement Presence(JID roomJid, JID signInJid, CapabilitiesManager cm, SessionUserInfo sessionUserInfo, bool withoutAudioTrack)
    {
        var prefix = SessionHelper.GetPrefix(signInJid);
        var userInfoString = sessionUserInfo.UserInfo.ToJson();
        var resultRoomJid = $"{roomJid}/{prefix}";
        var presence = new XMPPPresence(cm) { To = new JID(resultRoomJid) };

        // Without an audio track the value is "{}"; otherwise it is JSON keyed by prefix plus
        // "-a0", e.g. prefix "abc" and Muted true give {"abc-a0":{"muted":true}}.
        string sourceInfo = withoutAudioTrack
            ? "{}"
            : "{\"" + prefix + "-a0\":{\"muted\":" + sessionUserInfo.Muted.ToString().ToLower() + "}}";

        var ns = XNamespace.Get("jabber:client");
        presence.Add(new XElement(XNamespace.Get("http://jabber.org/protocol/muc") + "x"));
        // SetElementValue with a null value adds no element, so absent fields are simply omitted;
        // SipNumber is also skipped when empty.
        presence.SetElementValue(ns + "stats-id", sessionUserInfo.StatsId);
        presence.SetElementValue(ns + "jitsi_participant_region", sessionUserInfo.Region);
        presence.SetElementValue(ns + "jitsi_participant_codecList", sessionUserInfo.CodecList);
        if (!string.IsNullOrEmpty(sessionUserInfo.SipNumber))
            presence.SetElementValue(ns + "jitsi_participant_sipgw", sessionUserInfo.SipNumber);

        // The nick is the first name only.
        presence.SetElementValue(XNamespace.Get("http://jabber.org/protocol/nick") + "nick", sessionUserInfo.UserInfo.FirstName);
        if (!sessionUserInfo.UserInfo.IsAnonymous)
        {
            // Crutch: имя и фамилия идут в userInfo
            presence.SetElementValue(ns + "jitsi_participant_user-info", userInfoString);
        }
        else
        {
            // Anonymous users send only their key as anonymousId instead of the full user info
            // JSON.
            var participantInfoString = "{\"anonymousId\":\"" + sessionUserInfo.UserInfo.Key + "\"}";
            presence.SetElementValue(ns + "jitsi_participant_participant-info", participantInfoString);
        }

        presence.SetElementValue(ns + "SourceInfo", sourceInfo);

        return presence;
    }

    public static XMPPIq SetSessionAccept(JID signInJid, JID roomJid, string sdp, XElement jingleInit, bool receiveVideo, bool sendLocalTracks)
    {
        // Every "transport-cc" in the answer SDP becomes "goog-remb" before conversion, so
        // feedback lines advertise REMB.
        var sdpCorrect = sdp.Replace("transport-cc", "goog-remb");

        var jidRoom = new JID($"{roomJid}/focus");
        var xmppSessionAccept = new XMPPIq(XMPPIq.IqTypes.SET, "")
        {
            To = jidRoom
        };
        // The sid is copied from the initiate Jingle; if that attribute is absent, reading Value
        // throws.
        var sid = jingleInit.Attribute("sid")!.Value;
        var jingle = XDocument.Parse($"<jingle action=\"session-accept\" initiator=\"{xmppSessionAccept.To}\" responder=\"{signInJid}\" sid=\"{sid}\" xmlns=\"urn:xmpp:jingle:1\"></jingle>").Root;
        // The converter fills the jingle element in place, which is then added to the iq.
        SDPConverter.FromSdpToJingle(sdpCorrect, jingle!, SessionHelper.GetPrefix(signInJid), receiveVideo, sendLocalTracks, null);

        xmppSessionAccept.Add(jingle);
        return xmppSessionAccept;
    }

    public static XMPPIq GetPing(JID to)
    {
        // A ping iq, used as keepalive or reachability check towards the given JID.
        var xmppIq = new XMPPIq(XMPPIq.IqTypes.GET, "");
        var xElement = new XElement(XNamespace.Get("urn:xmpp:ping") + "ping");
        xmppIq.Add(xElement);
        xmppIq.To = to;
        return xmppIq;
    }

    public static XElement PresenceRoomUnavailable(JID roomJid, JID signInJid)
    {
        var prefix = SessionHelper.GetPrefix(signInJid);
        var resultRoomJid = $"{roomJid}/{prefix}";
        // Leaves the room by sending unavailable presence to this user's occupant JID.
        var presenceXml = $"<presence to='{resultRoomJid}' type='unavailable' xmlns='jabber:client'/>";
        return XDocument.Parse(presenceXml).Root!;
    }


    public static XElement PresenceUnavailable()
    {
        // Unavailable presence with no target, addressed to the server as a whole.
        var presenceXml = "<presence type='unavailable' xmlns='jabber:client'/>";
        return XDocument.Parse(presenceXml).Root!;
    }

    public static XElement Close()
    {
        // The framing close element used to end an XMPP stream over WebSocket.
        var closeXml = "<close xmlns='urn:ietf:params:xml:ns:xmpp-framing'/>";
        return XDocument.Parse(closeXml).Root!;
    }

    public static XElement A(int h)
    {
        // Stream management acknowledgement carrying the handled-stanza count, e.g. A(5) gives <a
        // h='5' xmlns='urn:xmpp:sm:3'/>.
        var aXml = $"<a h='{h}' xmlns='urn:xmpp:sm:3'/>";
        return XDocument.Parse(aXml).Root!;
    }
}
