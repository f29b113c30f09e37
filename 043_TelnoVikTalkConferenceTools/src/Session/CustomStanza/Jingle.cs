/*
 * Jingle element in the urn:xmpp:jingle:1 namespace. Action returns its action attribute, or null
 * when the attribute is absent.
 */
using System.Xml.Linq;
using SharpXMPP.XMPP;

namespace TelnoVik.Talk.ConferenceTools.Session.CustomStanza
{
    public class Jingle : Stanza
    {
        public Jingle() : base(XNamespace.Get("urn:xmpp:jingle:1") + "jingle")
        {

        }

        public string? Action => Attribute("action")?.Value;
    }
}
